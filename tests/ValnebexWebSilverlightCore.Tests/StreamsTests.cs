/*
 * Tests of the live, audio and playback paths against the in-process web server. Each test opens a
 * Plugin on its own port, usually gives the current view model a session the server knows, and
 * puts a VideoMatrix named "_videoMatrix" into LayoutRoot as the main view's template does.
 * Devices are started through trigger actions fired by VideoViews.Press or Plugin.Trigger, or by
 * calling the matrix directly. Results are waited for by pumping the dispatcher until device
 * properties, or the server's Streams and Acks tables, reach the expected state. Several tests end
 * by removing items and waiting for Streams to empty before Plugin.Dispose destroys the managers.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Valnebex.Web.Silverlight.Core.Actions;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services.PlaybackVideo;
using Valnebex.Web.Silverlight.Core.Streams;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
    /// <summary>The main view's parts that the video jobs use, built as its templates build them.</summary>
    internal static class VideoViews
    {
        /// <summary>A session of the data file's user, as a login leaves it to the current view model.</summary>
        public static void OpenSession(Plugin plugin)
        {
            // The server accepts stream requests only for ids in its Sessions map; a test that
            // skips this step gets refused, as the refusal test below relies on.
            plugin.Server.Sessions["session-video"] = "admin";
            Plugin.Current.SessionValnebexId = "session-video";
        }

        /// <summary>The matrix in the page (the main view's _videoMatrix).</summary>
        public static VideoMatrix MatrixInPage(Plugin plugin, int size)
        {
            // The name must match VideoMatrixName in the actions, which look the matrix up by that
            // name; Size is the tile count.
            var matrix = new VideoMatrix { Name = "_videoMatrix", Size = size };
            LayoutRoot(plugin).Children.Add(matrix);
            return matrix;
        }

        public static Grid LayoutRoot(Plugin plugin)
        {
            // LayoutRoot is found by name in the RootVisual that App builds at startup; the cast
            // throws if it is not a Grid.
            return (Grid)((FrameworkElement)plugin.App.RootVisual).FindName("LayoutRoot");
        }

        /// <summary>The tile of a device: its template's buttons sit in it.</summary>
        public static VideoMatrixItem TileOf(VideoMatrix matrix, object device)
        {
            // Matches by reference on Content, and Single throws unless exactly one tile holds the
            // device.
            return matrix.Children.OfType<VideoMatrixItem>().Single(t => t.Content == device);
        }

        /// <summary>The tile's template built with the media elements of its device's data template, then a
        /// layout pass, as the plug-in shows a tile.</summary>
        public static MediaElement[] ShowMediaElements(VideoMatrixItem tile, params string[] names)
        {
            // The names must be the ones the device's data template uses, such as "_mediaElement"
            // or "_audioElement"; the array keeps the order of the names passed in.
            var elements = names.Select(name => new MediaElement { Name = name }).ToArray();
            var root = new Grid();
            foreach (MediaElement element in elements)
                root.Children.Add(element);
            // The factory returns the same root every time, so the elements given back are the
            // ones the tile actually shows.
            tile.Template = new ControlTemplate { Factory = () => root };
            tile.ApplyTemplate();
            tile.UpdateLayout();
            return elements;
        }

        /// <summary>A press on the element that runs the action, as its trigger in the template does.</summary>
        public static void Press(FrameworkElement element, TriggerAction action)
        {
            // The trigger is attached only for this press and removed afterwards, so a later Press
            // on the same element (tiles are pressed several times) does not run earlier actions
            // again.
            var trigger = new EventTrigger { EventName = "MouseLeftButtonDown" };
            trigger.Actions.Add(action);
            Interaction.GetTriggers(element).Add(trigger);
            element.RaiseMouseLeftButtonDown(new MouseButtonEventArgs());
            Interaction.GetTriggers(element).Remove(trigger);
        }
    }

    public class StreamsTests
    {
        [Fact]
        public void LiveVideoFromTheTreeIntoTheMatrix()
        {
            using (var plugin = new Plugin(18150))
            {
                VideoViews.OpenSession(plugin);
                // Turned on so that Fps is filled in for the statistics check below, and turned
                // off at the end of the test.
                VideoSettings.Intance.DisplayStreamStatistics = true;
                var matrix = VideoViews.MatrixInPage(plugin, 4);
                var entrance = new LiveSimpleCamera { Name = "Entrance", Uri = "Kollector_1$Camera$1", SiteName = "Kollector_1", ConnectionState = ConnectionState.Connected };
                var parking = new LivePtzCamera { Name = "Parking", Uri = "Kollector_1$Ptz$2", SiteName = "Kollector_1", ConnectionState = ConnectionState.Connected };
                // These panels carry the cameras as their DataContext, as items of the live tree
                // do.
                var entranceItem = new StackPanel { DataContext = entrance };
                var parkingItem = new StackPanel { DataContext = parking };
                VideoViews.LayoutRoot(plugin).Children.Add(entranceItem);
                VideoViews.LayoutRoot(plugin).Children.Add(parkingItem);

                // The tree item starts its camera in the matrix; JPEG frames reach the image source.
                VideoViews.Press(entranceItem, new StartLiveVideoFromTreeAction { VideoMatrixName = "_videoMatrix" });
                // The matrix marks the camera active at once, before any frame has arrived.
                Assert.True(matrix.IsItemActive(entrance));
                Plugin.Pump(() => entrance.ImageSource is BitmapImage && entrance.ConnectionState == ConnectionState.Active);
                // FF D8 is the JPEG start-of-image marker, so the image was built from an encoded
                // JPEG frame.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, ((BitmapImage)entrance.ImageSource).EncodedBytes.Take(2));
                // Abs allows up to 10 s of difference either way between the frame time and the
                // local clock.
                Assert.True(Math.Abs((DateTime.Now - entrance.LastFrameTime.Value).TotalSeconds) < 10);

                // Frame statistics count, and the acks report the displayed frames of the stream's context.
                Plugin.Pump(() => Regex.IsMatch(entrance.Fps ?? "", @"Displayed: [1-9]"));
                // Single throws unless the server holds exactly one stream for this camera.
                string context = plugin.Server.Streams.Values.Single(s => s.DeviceUri == entrance.Uri).Context.ToString();
                // Passes only when the ack for this session reports this stream's context in slot
                // 1 with a parsed count other than "0".
                Plugin.Pump(() => plugin.Server.Acks.TryGetValue("session-video", out var ack)
                    && ack.TryGetValue("stream1_context", out var c) && c == context && ack["stream1_parsed"] != "0");

                // A second camera goes to the next free tile and becomes the current one.
                VideoViews.Press(parkingItem, new StartLiveVideoFromTreeAction { VideoMatrixName = "_videoMatrix" });
                // The new camera becomes the selection as soon as the action runs, before its
                // frames arrive.
                Assert.Same(parking, matrix.SelectedItem);
                Plugin.Pump(() => parking.ImageSource != null);

                // Single mode shows the current tile alone (the other stream is suspended), and back.
                VideoViews.Press(VideoViews.TileOf(matrix, parking), new ToggleVideoMatrixSingleModeAction());
                Assert.Equal(1, matrix.Size);
                // The entrance stream is closed on the server while the matrix still counts the
                // camera as active, which is what suspended means here.
                Plugin.Pump(() => !plugin.Server.Streams.Values.Any(s => s.DeviceUri == entrance.Uri));
                Assert.True(matrix.IsItemActive(entrance));
                VideoViews.Press(VideoViews.TileOf(matrix, parking), new ToggleVideoMatrixSingleModeAction());
                // The toggle restores the previous size of 4, and the entrance becoming Active
                // again shows that its stream was reopened.
                Assert.Equal(4, matrix.Size);
                Plugin.Pump(() => entrance.ConnectionState == ConnectionState.Active);

                // Reset of the display: frames go on.
                VideoViews.Press(VideoViews.TileOf(matrix, entrance), new ResetVideoDisplayAction());
                var shown = entrance.ImageSource;
                // Waits for a different ImageSource object, that is, a frame decoded after the
                // reset.
                Plugin.Pump(() => entrance.ImageSource != shown);

                // The tile's stop ends that stream on the server; stop all ends the rest.
                VideoViews.Press(VideoViews.TileOf(matrix, entrance), new StopLiveVideoAction());
                Assert.False(matrix.IsItemActive(entrance));
                // A stopped camera leaves the matrix at once, but it returns to Connected only
                // after its server stream has gone.
                Plugin.Pump(() => !plugin.Server.Streams.Values.Any(s => s.DeviceUri == entrance.Uri) && entrance.ConnectionState == ConnectionState.Connected);
                VideoViews.Press(entranceItem, new StopAllVideosAction { VideoMatrixName = "_videoMatrix" });
                // The stop-all action also ends parking, which was never stopped on its own.
                Assert.False(matrix.IsItemActive(parking));
                Plugin.Pump(() => plugin.Server.Streams.IsEmpty);
                VideoSettings.Intance.DisplayStreamStatistics = false;
            }
        }

        [Fact]
        public void LiveVideoWithoutFramesShowsStreamLossAfterThirtySeconds()
        {
            using (var plugin = new Plugin(18151))
            {
                VideoViews.OpenSession(plugin);
                var matrix = VideoViews.MatrixInPage(plugin, 1);
                // The data file's disconnected camera: its stream opens and sends nothing.
                var gate = new LiveSimpleCamera { Name = "Gate", Uri = "Transmitter_1$Camera$1", SiteName = "Transmitter_1" };
                matrix.AddItem(gate);
                // Active is reached without any frame, so the loss check below starts from an open
                // stream.
                Plugin.Pump(() => gate.ConnectionState == ConnectionState.Active);
                // 25 s is still under the 30 s in the test's name, so the camera must still count
                // as connected; the following pump allows up to 15 s more, which covers the 30 s
                // mark.
                Plugin.PumpFor(25000);
                Assert.True(gate.IsConnected);
                Plugin.Pump(() => !gate.IsConnected && gate.ConnectingMessage == LocalizationManager.Instance.LoadString("StreamLoss"), 15);
                // Guards against LoadString returning an empty string, which would make the
                // equality above meaningless.
                Assert.False(string.IsNullOrEmpty(gate.ConnectingMessage));
            }
        }

        [Fact]
        public void StreamTheServerRefusesLeavesTheCameraConnectedAndInactive()
        {
            using (var plugin = new Plugin(18154))
            {
                // No session: the stream request is refused.
                var matrix = VideoViews.MatrixInPage(plugin, 1);
                var entrance = new LiveSimpleCamera { Name = "Entrance", Uri = "Kollector_1$Camera$1", SiteName = "Kollector_1" };
                matrix.AddItem(entrance);
                // The camera stays Connected and gets no stream source, so it is never marked
                // Active.
                Plugin.Pump(() => entrance.ConnectionState == ConnectionState.Connected && StreamsManager.Instance.GetVideoStreamSource(entrance) == null);
                Assert.Null(entrance.ImageSource);
                // An empty table shows that the server never opened a stream for the refused
                // request.
                Assert.True(plugin.Server.Streams.IsEmpty);
            }
        }

        [Fact]
        public void LiveAudioSamplesReachTheTilesMediaElement()
        {
            using (var plugin = new Plugin(18153))
            {
                VideoViews.OpenSession(plugin);
                var matrix = VideoViews.MatrixInPage(plugin, 4);
                var lobby = new LiveMicrophone { Name = "Lobby", Uri = "Kollector_1$Microphone$3", SiteName = "Kollector_1", SampleRate = SampleRate.Rate8000 };
                matrix.AddItem(lobby);

                // The tile's media element (LiveAudioTemplate's) plays the microphone's source.
                MediaElement media = VideoViews.ShowMediaElements(VideoViews.TileOf(matrix, lobby), "_mediaElement")[0];
                Plugin.Pump(() => media.LastSample != null);
                var description = media.LastSample.MediaStreamDescription;
                Assert.Equal(System.Windows.Media.MediaStreamType.Audio, description.Type);
                // WAVEFORMATEX of 16-bit mono PCM at 8000 Hz.
                Assert.Equal("01000100401F0000803E0000020010000000", description.MediaAttributes[System.Windows.Media.MediaStreamAttributeKeys.CodecPrivateData]);
                // The server's parts are 100 ms of samples: 1600 bytes.
                Assert.Equal(1600, media.LastSample.Count);
                // Removing the tile ends the audio stream; the pump waits for the server to drop
                // it.
                matrix.RemoveAllItems();
                Plugin.Pump(() => plugin.Server.Streams.IsEmpty);
            }
        }

        [Fact]
        public void AMaskedCameraInTheMatrixGetsItsBlocks()
        {
            using (var plugin = new Plugin(18156))
            {
                VideoViews.OpenSession(plugin);
                var matrix = VideoViews.MatrixInPage(plugin, 4);
                var entrance = new LiveSimpleCamera { Name = "Entrance", Uri = "Kollector_1$Camera$1", SiteName = "Kollector_1" };
                matrix.AddItem(entrance);
                // Areas "0,0,4,2 20,17,2,1" of the server's masking: ten blocks for the tile's masker.
                Plugin.Pump(() => entrance.Masking != null);
                Assert.Equal(22, entrance.Masking.BlocksPerRow);
                // Counts set bits: Convert.ToString(b, 2) gives the byte in binary, so 0x0F gives
                // "1111" and adds 4. The areas 4×2 and 2×1 account for the ten blocks.
                Assert.Equal(10, entrance.Masking.BlockMapBytes.Sum(b => Convert.ToString(b, 2).Count(c => c == '1')));
                matrix.RemoveAllItems();
                Plugin.Pump(() => plugin.Server.Streams.IsEmpty);
            }
        }

        [Fact]
        public void PlaybackWithSoundGoesOnAtAnotherSpeed()
        {
            using (var plugin = new Plugin(18155))
            {
                VideoViews.OpenSession(plugin);
                var matrix = VideoViews.MatrixInPage(plugin, 4);
                var entrance = new LiveSimpleCamera { Name = "Entrance", Uri = "Kollector_1$Camera$1", SiteName = "Kollector_1" };
                var lobby = new LiveMicrophone { Name = "Lobby", Uri = "Kollector_1$Microphone$3", SiteName = "Kollector_1" };

                // The time selection with a microphone attached plays camera and microphone as a group.
                DateTime start = DateTime.Now.AddMinutes(-30);
                // The button carries the time selection as its DataContext, with both the source
                // camera and the attached microphone, and a Click trigger that runs
                // StartPlaybackAction.
                var play = Plugin.Trigger(new Button { DataContext = new PlaybackDeviceWaitingForTimeSelection { SourceDevice = entrance, AttachedMicrophone = lobby } }, "Click",
                    new StartPlaybackAction { VideoMatrixName = "_videoMatrix", StartDate = start.Date, StartTime = start });
                VideoViews.LayoutRoot(plugin).Children.Add(play);
                // RaiseClick runs the action synchronously, so the matrix's selection is already
                // the new PlaybackGroup on the next line; the cast throws if it is not one.
                play.RaiseClick();
                var group = (PlaybackGroup)matrix.SelectedItem;
                // The tile (PlaybackGroupVideoTemplate) plays the group's sound in its _audioElement.
                MediaElement sound = VideoViews.ShowMediaElements(VideoViews.TileOf(matrix, group), "_mediaElement", "_audioElement")[1];
                Plugin.Pump(() => group.Camera.ImageSource != null && group.LastFrameTime.HasValue
                    && plugin.Server.Streams.Values.Count(s => s.IsPlayback) == 2 && sound.LastSample != null);
                DateTime first = group.LastFrameTime.Value;
                // Frame times must move on by more than 4 s from the first one, so playback is
                // really progressing.
                Plugin.Pump(() => group.LastFrameTime > first.AddSeconds(4));

                // x5: both streams of the group go on at that speed from the camera's time, and frames keep coming.
                group.PlaybackSpeed = PlaybackSpeedEnum.Forward5;
                Plugin.Pump(() => group.PlaybackSpeed == PlaybackSpeedEnum.Forward5);
                // True means the request was accepted. The server check below shows that it
                // reached both of the group's streams.
                Assert.True(StreamsManager.Instance.RequestChangePlaybackSpeed(group, PlaybackSpeedUtil.PlaybackSpeedEnumToPlayStep(PlaybackSpeedEnum.Forward5), 100));
                Plugin.Pump(() => plugin.Server.Streams.Values.All(s => s.Rate == 5));
                DateTime[] positions = plugin.Server.Streams.Values.Select(s => s.Position).ToArray();
                // Indexes 0 and 1 rely on exactly two streams being open; their positions within 2
                // s of each other show that both went on from the same time.
                Assert.InRange((positions[0] - positions[1]).Duration().TotalSeconds, 0, 2);
                DateTime? before = group.LastFrameTime;
                // Frames keep coming after the speed change: the last frame time moves on by more
                // than 2 s.
                Plugin.Pump(() => group.LastFrameTime > before.Value.AddSeconds(2));
                matrix.RemoveAllItems();
                Plugin.Pump(() => plugin.Server.Streams.IsEmpty);
            }
        }

        [Fact]
        public void PlaybackFromADateWithSpeedPauseQuickPlaybackAndEndOfFile()
        {
            using (var plugin = new Plugin(18152))
            {
                VideoViews.OpenSession(plugin);
                var matrix = VideoViews.MatrixInPage(plugin, 4);
                var entrance = new LiveSimpleCamera { Name = "Entrance", Uri = "Kollector_1$Camera$1", SiteName = "Kollector_1" };

                // The time selection's Play button: the camera an hour back, from the chosen date and time.
                DateTime start = DateTime.Now.AddHours(-1);
                var play = Plugin.Trigger(new Button { DataContext = new PlaybackDeviceWaitingForTimeSelection { SourceDevice = entrance } }, "Click",
                    new StartPlaybackAction { VideoMatrixName = "_videoMatrix", StartDate = start.Date, StartTime = start });
                VideoViews.LayoutRoot(plugin).Children.Add(play);
                play.RaiseClick();
                var camera = (PlaybackCamera)matrix.SelectedItem;
                Assert.Equal(entrance.Uri, camera.Uri);
                Plugin.Pump(() => camera.ImageSource != null);
                var stream = plugin.Server.Streams.Values.Single(s => s.IsPlayback);
                // Server positions are in UTC, so the local start is converted. The window allows
                // 1 s before and up to 30 s after the chosen time, for frames played before the
                // check.
                Assert.InRange(stream.Position, start.ToUniversalTime().AddSeconds(-1), start.ToUniversalTime().AddSeconds(30));

                // Speed x5 forward and pause, as the playback controller asks through the stream.
                bool played = false, paused = false;
                // These are static events: the handlers are removed in the finally block so they
                // stay attached to no later test, even if an assertion fails.
                PlaybackVideoService.PlayCompletedEventHandler onPlay = (ok, ctx, step, speed) => played = ok;
                PlaybackVideoService.PauseCompletedEventHandler onPause = (ok, ctx) => paused = ok;
                PlaybackVideoService.PlayCompleted += onPlay;
                PlaybackVideoService.PauseCompleted += onPause;
                try
                {
                    camera.PlaybackSpeed = PlaybackSpeedEnum.Forward5;
                    Assert.True(StreamsManager.Instance.RequestChangePlaybackSpeed(camera, PlaybackSpeedUtil.PlaybackSpeedEnumToPlayStep(PlaybackSpeedEnum.Forward5), 100));
                    Plugin.Pump(() => played);
                    Assert.Equal(5, stream.Rate);

                    // The flag is set before the request, in the same order as the playback
                    // controller.
                    camera.IsPaused = true;
                    Assert.True(StreamsManager.Instance.RequestPausePlayback(camera));
                    Plugin.Pump(() => paused && camera.IsPaused);
                    Assert.True(stream.Paused);
                    var still = camera.ImageSource;
                    Plugin.PumpFor(500);
                    // The same ImageSource object after 500 ms shows that no new frame was
                    // displayed while paused.
                    Assert.Same(still, camera.ImageSource);
                }
                finally
                {
                    PlaybackVideoService.PlayCompleted -= onPlay;
                    PlaybackVideoService.PauseCompleted -= onPause;
                }

                // Quick playback 10 s back from the live camera's menu opens beside it.
                var menu = new QuickPlaybackMenu { DataContext = entrance };
                ((MenuItem)menu.Items[2]).RaiseClick();
                var quick = (PlaybackCamera)matrix.SelectedItem;
                // Quick playback creates a new PlaybackCamera rather than reusing the one already
                // playing.
                Assert.NotSame(camera, quick);
                // 10 s back, with the range 9 to 12 leaving room for the time the request takes.
                Assert.InRange((DateTime.Now - quick.InitTime).TotalSeconds, 9, 12);
                Plugin.Pump(() => quick.ImageSource != null);

                // A recording of three seconds: played to its end, the camera pauses and its stream ends.
                var parking = new LivePtzCamera { Name = "Parking", Uri = "Kollector_1$Ptz$2", SiteName = "Kollector_1" };
                // A fixed UTC instant converted to local time, like the other start times, which
                // come from DateTime.Now.
                DateTime recorded = new DateTime(2026, 11, 2, 10, 0, 0, DateTimeKind.Utc).ToLocalTime();
                var playRecording = Plugin.Trigger(new Button { DataContext = new PlaybackDeviceWaitingForTimeSelection { SourceDevice = parking } }, "Click",
                    new StartPlaybackAction { VideoMatrixName = "_videoMatrix", StartDate = recorded.Date, StartTime = recorded });
                VideoViews.LayoutRoot(plugin).Children.Add(playRecording);
                playRecording.RaiseClick();
                var recording = (PlaybackCamera)matrix.SelectedItem;
                Plugin.Pump(() => recording.ImageSource != null);
                // Reaching the end of the recording pauses the camera and drops its stream source;
                // the next assertion checks that the server closed the stream too.
                Plugin.Pump(() => recording.IsPaused && StreamsManager.Instance.GetVideoStreamSource(recording) == null);
                Assert.DoesNotContain(plugin.Server.Streams.Values, s => s.DeviceUri == parking.Uri);
            }
        }
    }
}
