using System;
using System.Collections.Generic;
using System.Linq;
using ValnebexDotNet;
using Xunit;

namespace ArchivePlayer.Tests
{
    /// <summary>
    /// The authentication check of a device's frames, through CapAuthenticationChecker as CapCheckDbAuthentication
    /// starts it for each video device and reads its events.
    /// </summary>
    public class AuthenticationCheckTests
    {
        private class Check
        {
            public CapAuthenticationChecker Checker;
            public List<DateTime> Frames = new List<DateTime>();
            public MqsResult? Result;
        }

        private static Check Start(Archive a, string device)
        {
            Check check = new Check();
            check.Checker = new CapAuthenticationChecker(a.Recorder, a.Device(device), a.SiteIp, a.SiteType, a.SiteId, a.DbInfo);
            check.Checker.OnAuthenticationCheckCompleted += r => check.Result = r;
            check.Checker.OnFrameChecked += (n, t) => { lock (check.Frames) check.Frames.Add(t); };
            Assert.True(check.Checker.RequestCheckAuthentication());
            return check;
        }

        [Fact]
        public void EveryFrameAuthenticatedCompletes()
        {
            using (Archive a = Archive.Open(false))
            {
                Check check = Start(a, "Gate camera");
                Archive.Pump(() => check.Result != null);

                Assert.Equal(MqsResult.eCapMqsResultOk, check.Result);
                // All ten frames, in order, between the limits that the progress is measured against.
                Assert.Equal(Enumerable.Range(2, 10).Select(s => Archive.T0.AddSeconds(s)), check.Frames);
                Assert.Equal(Archive.T0.AddSeconds(2), check.Checker.StartTime);
                Assert.Equal(Archive.T0.AddSeconds(11), check.Checker.EndTime);
                // The hidden window the checker plays into is its whole 1024x768 client area.
                MqsWinRect rect = (MqsWinRect)Archive.Field(((CvnPlaybackGroup)Archive.Field(check.Checker, "m_PlaybackGroup")).GetPlaybackData(0), "Rect");
                Assert.Equal(new[] { 0, 0, 1024, 768 }, new[] { rect.left, rect.top, rect.right, rect.bottom });
                check.Checker.Dispose();
            }
        }

        [Fact]
        public void FramesWithoutFlagsOrWithAFailedCheckStopIt()
        {
            using (Archive a = Archive.Open(false))
            {
                Check hall = Start(a, "Hall camera");
                Archive.Pump(() => hall.Result != null);
                Assert.Equal(MqsResult.eCapMqsResultFlagsNotFound, hall.Result);
                Assert.Empty(hall.Frames);

                // The door camera's frame at 10:00:05 failed: the five before it are checked, then the check stops.
                Check door = Start(a, "Door camera");
                Archive.Pump(() => door.Result != null);
                Assert.Equal(MqsResult.eCapMqsResultNoFramesAuthenticated, door.Result);
                Assert.Equal(5, door.Frames.Count);
            }
        }

        [Fact]
        public void CancelStopsTheCheckEarly()
        {
            using (Archive a = Archive.Open(false))
            {
                Check yard = Start(a, "Yard camera");
                Archive.Pump(() => { lock (yard.Frames) return yard.Frames.Count > 0; });
                yard.Checker.RequestCancelCheck();
                Archive.Pump(() => yard.Result != null);

                // A cancelled check reports no fault; the dialog tells it apart by its own cancel flag.
                Assert.Equal(MqsResult.eCapMqsResultOk, yard.Result);
                Assert.True(yard.Frames.Count < 3601);
            }
        }
    }
}
