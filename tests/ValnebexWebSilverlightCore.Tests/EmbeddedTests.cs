using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Data;
using Valnebex.Web.Silverlight.Client;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Events;
using Valnebex.Web.Silverlight.Core.Services.Ack;
using Valnebex.Web.Silverlight.Core.Streams;
using ValnebexWebServer;
using Xunit;

namespace ValnebexWebSilverlightCore.Tests
{
    public class EmbeddedTests
    {
        [Fact]
        public void EmbeddedModeFromInitParamsAndTheHostPagesCalls()
        {
            Plugin.Dispatcher.DoEvents();
            var server = new WebServer(18170, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "webserver-data.xml"));
            server.Start();
            try
            {
                // The host page's object tag: the xap, and InitParams for the small view.
                Application.PluginHost.Source = new Uri(server.Prefix + "ClientBin/VNWeb.Client.xap");
                var app = new App();
                DateTime recorded = new DateTime(2026, 11, 2, 10, 0, 0, DateTimeKind.Utc).ToLocalTime();
                app.RaiseStartup(new Dictionary<string, string>
                {
                    { "ServerAddress", server.Prefix.TrimEnd('/') },
                    { "UserName", "admin" },
                    { "Password", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin")) },
                    { "LiveDevice0", "Kollector_1;Entrance" },
                    { "LiveDevice1", "Kollector_1;Parking;5" },
                    // A device the site does not have: reported, and the entries after it still run.
                    { "PlaybackDevice2", "Kollector_1;Nowhere;" + recorded.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "PlaybackSourceDevice3", "Kollector_1;Entrance;" + DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss") + ";Kollector_1" },
                    { "PlaybackDevice4", "Kollector_1;Parking;" + recorded.ToString("yyyy-MM-dd HH:mm:ss") },
                    { "Mode", "4" }
                });
                var small = Assert.IsType<SmallMainViewModel>(HtmlPage.GetScriptableObject("SmallMainViewModel"));
                Assert.Same(small, ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel);

                // The small view's template: the matrix, its size bound to the video settings.
                var matrix = new VideoMatrix { Name = "_videoMatrix" };
                matrix.SetBinding(VideoMatrix.SizeProperty, new Binding("VideoSize") { Source = VideoSettings.Intance, Mode = BindingMode.TwoWay });
                ((System.Windows.Controls.Grid)((FrameworkElement)app.RootVisual).FindName("LayoutRoot")).Children.Add(matrix);
                // Five entries: the size grows from the Mode to the next one that fits them.
                Assert.Equal(6, matrix.Size);

                // Login, then the live devices by number and the playback device.
                var entrance = new LiveSimpleCamera { Uri = "Kollector_1$Camera$1" };
                var parking = new LivePtzCamera { Uri = "Kollector_1$Ptz$2" };
                Plugin.Pump(() => matrix.FindMatchingItem(entrance) is LiveSimpleCamera live && live.ImageSource != null
                    && matrix.FindMatchingItem(parking) is LivePtzCamera ptz && ptz.ImageSource != null
                    && matrix.FindMatchingItem(new PlaybackCamera { Uri = "Kollector_1$Ptz$2" }) != null, 30);
                Assert.True(server.Sessions.ContainsKey(small.GetValnebexId()));
                // The source entry's playback goes to a free tile beside the live camera it shows.
                Plugin.Pump(() => matrix.FindMatchingItem(new PlaybackCamera { Uri = "Kollector_1$Camera$1" }) is PlaybackCamera source && source.ImageSource != null);
                Assert.NotNull(matrix.FindMatchingItem(entrance));
                var parkingLive = (LivePtzCamera)matrix.FindMatchingItem(parking);
                // The third part of LiveDevice1 moved the PTZ camera to its preset.
                Plugin.Pump(() => server.PtzCommands.Any(c => c[0] == parkingLive.ContextId && c[1] == (ulong)PtzCommandEnum.MoveToPreset && c[2] == 5));

                // A mode change from the page reaches the matrix; a size it does not offer does not.
                small.ChangeMode(9);
                Assert.Equal(9, matrix.Size);
                small.ChangeMode(5);
                Assert.Equal(9, matrix.Size);

                // A PTZ command by the camera's uri.
                small.PerformPtzCommand("Kollector_1$Ptz$2", "PanLeft", 10, 0);
                Plugin.Pump(() => server.PtzCommands.Any(c => c[0] == parkingLive.ContextId && c[1] == (ulong)PtzCommandEnum.PanLeft && c[2] == 10));

                // The page polls the alarms: the data file's alarm, as 9 fields.
                string[] alarm = null;
                Plugin.Pump(() => (alarm = small.GetAlarm()) != null);
                Assert.Equal(9, alarm.Length);
                Assert.Equal("Kollector_1", alarm[2]);
                Assert.Equal("Entrance", alarm[3]);
                Assert.Equal("Kollector_1$Camera$1", alarm[5]);
                Assert.Null(small.GetAlarm());

                // Stop everything from the page.
                small.StopAllStreams();
                Assert.Null(matrix.FindMatchingItem(entrance));
                Plugin.Pump(() => server.Streams.IsEmpty);
            }
            finally
            {
                VideoSettings.Intance.VideoSize = 1;
                EventsManager.Destroy();
                StreamsManager.Destroy();
                StreamsAckManagementService.Destroy();
                Plugin.PumpFor(100);
                server.Dispose();
            }
        }
    }
}
