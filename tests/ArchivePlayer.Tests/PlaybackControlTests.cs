/*
 * Drives playback through the area's IPlaybackController and checks the outcome by the time
 * PlaybackTimeChanged reports and by the group's IsPlayingNow. The tests cover stepping and
 * seeking, playing and pausing, running to either end of the recording, and a camera added during
 * play. Every request's immediate result must be Success, and each outcome is awaited by pumping
 * the message loop.
 */
using System;
using System.Linq;
using ValnebexDotNet;
using Xunit;

namespace ArchivePlayer.Tests
{
    /// <summary>Playback control through IPlaybackController, as CapPlaybackController drives the video area.</summary>
    public class PlaybackControlTests
    {
        [Fact]
        public void StepSeekPlayAndPause()
        {
            using (Archive a = Archive.Open())
            {
                a.Add("Door camera");

                // The first step shows the frame the playback was opened at, the next ones move a frame each way.
                Assert.Equal(MqsResult.Success, a.Controller.RequestGetNextFrame());
                // Pumped, not asserted, since LastTime changes only when the reply is dispatched.
                Archive.Pump(() => a.LastTime == Archive.T0);
                Assert.Equal(MqsResult.Success, a.Controller.RequestGetNextFrame());
                Archive.Pump(() => a.LastTime == Archive.T0.AddSeconds(1));
                Assert.Equal(MqsResult.Success, a.Controller.RequestGetPreviousFrame());
                Archive.Pump(() => a.LastTime == Archive.T0);

                // The slider's time goes to the first frame at or after it.
                Assert.Equal(MqsResult.Success, a.Controller.RequestMovePlaybackToTime(Archive.T0.AddSeconds(7.5)));
                // Frames here are a second apart, so 7.5 s lands on the 8 s frame.
                Archive.Pump(() => a.LastTime == Archive.T0.AddSeconds(8));

                Assert.Equal(MqsResult.Success, a.Controller.RequestPlay(1, 400));
                a.Idle();
                Assert.True(a.Group.IsPlayingNow());
                // At least 10 s rather than equal, since a running play may pass any exact value
                // between checks.
                Archive.Pump(() => a.LastTime >= Archive.T0.AddSeconds(10));

                Assert.Equal(MqsResult.Success, a.Controller.RequestStopPlay());
                a.Idle();
                Assert.False(a.Group.IsPlayingNow());
                DateTime paused = a.LastTime;
                Archive.Pump(() => true);
                System.Threading.Thread.Sleep(600);
                Archive.Pump(() => true);
                Assert.Equal(paused, a.LastTime);
            }
        }

        [Fact]
        public void PlayingToTheEndStopsTheControllerBothWays()
        {
            using (Archive a = Archive.Open())
            {
                a.Add("Door camera");

                // Playing forward reaches the last frame at 19 s and raises PlaybacksStopped,
                // after which the group no longer plays.
                Assert.Equal(MqsResult.Success, a.Controller.RequestPlay(1, 0));
                Archive.Pump(() => a.Stopped);
                Assert.False(a.Group.IsPlayingNow());
                Archive.Pump(() => a.LastTime == Archive.T0.AddSeconds(19));

                // Reset by hand, since the handler only ever sets it.
                a.Stopped = false;
                Assert.Equal(MqsResult.Success, a.Controller.RequestPlay(-1, 10000));
                Archive.Pump(() => a.Stopped);
                Archive.Pump(() => a.LastTime == Archive.T0);
            }
        }

        [Fact]
        public void ADeviceAddedWhilePlayingJoinsThePlay()
        {
            using (Archive a = Archive.Open())
            {
                a.Add("Door camera");
                Assert.Equal(MqsResult.Success, a.Controller.RequestPlay(1, 100));
                a.Idle();

                // The group is stopped, the new playback activated, and the group started again at the same speed.
                a.Add("Gate camera");
                Assert.True(a.Group.IsPlayingNow());
                // Counts playbacks whose position status is anything but closed, so both must be
                // open.
                Assert.Equal(2, a.Group.GetPlaybackIDs().Count(id => a.Group.GetPlaybackData(id).CurrentDBPosition.status
                    != MqsDBPositionStatus.MQS_DB_POSITION_CLOSED));
                // Waits until playback 1's position reports playing, not just open.
                Archive.Pump(() => a.Group.GetPlaybackData(1).CurrentDBPosition.status == MqsDBPositionStatus.MQS_DB_POSITION_PLAYING);
            }
        }
    }
}
