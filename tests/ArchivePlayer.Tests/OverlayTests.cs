/*
 * Checks what each video window draws over its video by reading the overlay's private state
 * through the harness, not pixels. One test steps and seeks two cameras, checks each window's
 * authentication icon and time stamp, then toggles ShowAuthentication. Another plays the yard
 * camera both ways at two speeds and watches the speed icon. The last loads bookmark settings from
 * the assistant site and checks that a bookmark image appears after its time and not before.
 */
using System.Drawing;
using System.Linq;
using ApiWinFormsBase;
using ValnebexDotNet;
using Xunit;

namespace ArchivePlayer.Tests
{
    /// <summary>What each video window shows over its video: speed icon, time stamp, authentication mark, bookmark text.</summary>
    public class OverlayTests
    {
        [Fact]
        public void TimeStampAndAuthenticationMarkFollowTheFrameAndTheMarkCanBeHidden()
        {
            using (Archive a = Archive.Open())
            {
                // CapMain sets the mark on (the config's default) when it creates the video area.
                a.Area.ShowAuthentication = true;
                a.Add("Door camera");
                a.Add("Hall camera");
                CapVideoWindow door = a.Windows[0], hall = a.Windows[1];
                // Right after adding, with no frame fetched yet, only the Pause icon shows.
                Assert.Equal(new[] { "Pause" }, Archive.Icons(door));

                a.Controller.RequestGetNextFrame();
                // Replies reach the two windows independently, so each window's icon is awaited on
                // its own.
                Archive.Pump(() => Archive.Icons(hall).Contains("Authentication_NA"));
                Archive.Pump(() => Archive.Icons(door).Contains("Authentication_OK"));
                // EndsWith ignores whatever the label shows before the time.
                Assert.EndsWith("10:00:00.000", Archive.TimeStamp(door));

                // The frame at 10:00:05 failed its check.
                a.Controller.RequestMovePlaybackToTime(Archive.T0.AddSeconds(5));
                Archive.Pump(() => Archive.Icons(door).Contains("Authentication_Error"));
                Assert.EndsWith("10:00:05.000", Archive.TimeStamp(door));
                // Exactly one authentication icon at a time: the error icon replaced the earlier
                // one.
                Assert.Single(Archive.Icons(door), i => i.StartsWith("Authentication"));

                // Hiding and showing take effect at once on every window, without pumping, and
                // showing again restores the icon of the frame already shown.
                a.Area.ShowAuthentication = false;
                Assert.DoesNotContain(Archive.Icons(door), i => i.StartsWith("Authentication"));
                Assert.DoesNotContain(Archive.Icons(hall), i => i.StartsWith("Authentication"));
                a.Area.ShowAuthentication = true;
                Assert.Contains("Authentication_Error", Archive.Icons(door));
            }
        }

        [Fact]
        public void SpeedIconFollowsThePlay()
        {
            using (Archive a = Archive.Open())
            {
                a.Add("Yard camera");
                CapVideoWindow yard = a.Windows[0];
                a.Controller.RequestMovePlaybackToTime(Archive.T0.AddMinutes(-30));
                a.Idle();

                // Each entry pairs a step direction and speed with the icon expected: step 1 at
                // 100 gives Forward and at 400 FastForward; step -1 gives Rewind at 100 and
                // FastRewind at 800.
                foreach (var play in new[] { new { Step = 1, Speed = 100u, Icon = "Forward" }, new { Step = 1, Speed = 400u, Icon = "FastForward" },
                                             new { Step = -1, Speed = 100u, Icon = "Rewind" }, new { Step = -1, Speed = 800u, Icon = "FastRewind" } })
                {
                    a.Controller.RequestPlay(play.Step, play.Speed);
                    Archive.Pump(() => Archive.Icons(yard).Contains(play.Icon));
                    // Each play is stopped and the Pause icon awaited, then Idle, so the next
                    // RequestPlay starts from a settled area.
                    a.Controller.RequestStopPlay();
                    Archive.Pump(() => Archive.Icons(yard).Contains("Pause"));
                    a.Idle();
                }
            }
        }

        [Fact]
        public void BookmarkTextIsShownFromItsTimeOn()
        {
            using (Archive a = Archive.Open())
            {
                // As CapMain gets the bookmark settings from the assistant site and hands them to the video area.
                CvnSettings settings = new CvnSettings(a.Recorder, MqsStatusEventFlags.SfNewBookmark, true);
                // Site key data must be set before activation; the XML then arrives through a
                // callback, so the test pumps until it is set.
                settings.SetSiteKeyData(a.SiteType, a.SiteId, a.SiteIp);
                Assert.Equal(MqsResult.E_NoError, Archive.Await<MqsResult>(cb => settings.RequestActivate(cb)));
                string xml = null;
                Assert.True(settings.RequestGetBookmarkSettings(true, (r, s) => xml = s));
                Archive.Pump(() => xml != null);
                a.Area.BookmarkSettingsXml = xml;
                a.Area.DisplayBookmarkText = CqwBookmarkUtil.IsDisplayTextDefinedInSettings(xml);
                a.Area.DisplayBookmarkTextBorder = CqwBookmarkUtil.IsBorderAroundTextDefinedInSettings(xml);

                a.Add("Door camera");
                CapVideoWindow door = a.Windows[0];
                // At the opening position no bookmark applies.
                Assert.Equal(0, Archive.PositionalImages(door));

                a.Controller.RequestMovePlaybackToTime(Archive.T0.AddSeconds(12));
                // One image appears at 12 s and is gone again at 3 s, so the bookmark's time lies
                // between them.
                Archive.Pump(() => Archive.PositionalImages(door) == 1);
                // "Door opened", at 5% / 80% of the window less its 32 pixel icon strip.
                object image = ((System.Collections.IList)Archive.Field(Archive.IconsOf(door), "m_PositionalImages"))[0];
                Rectangle rect = (Rectangle)Archive.Field(image, "rect");
                // The left edge is 5% of the width, truncated: for example, a 404-pixel window
                // gives 20.2, so 20.
                Assert.Equal((int)(door.Width * 0.05), rect.X);
                Assert.True(rect.Bottom <= door.Height - 32);

                a.Controller.RequestMovePlaybackToTime(Archive.T0.AddSeconds(3));
                Archive.Pump(() => Archive.PositionalImages(door) == 0);
            }
        }
    }
}
