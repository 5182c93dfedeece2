using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ValnebexDotNet;
using Xunit;

namespace ArchivePlayer.Tests
{
    /// <summary>Choosing the devices to play in the video area, and its layouts, selection, maximizing and zoom.</summary>
    public class ChooseDevicesTests
    {
        [Fact]
        public void CheckedDevicesGetAWindowEachAndUncheckedOnesLoseIt()
        {
            using (Archive a = Archive.Open())
            {
                a.Add("Door camera");
                a.Add("Door microphone");
                a.Add("Gate camera");

                Assert.Equal(new[] { "Entrance - Door camera", "Parking - Gate camera" }, a.Windows.Select(Archive.Caption));
                Assert.Equal(3, a.Layout.Count);
                Assert.Equal(new uint[] { 0, 1, 2 }, a.Group.GetPlaybackIDs());
                // The limits span both cameras' and the microphone's recordings.
                Assert.Equal(Archive.T0, a.Limits.time1);
                Assert.Equal(Archive.T0.AddSeconds(19), a.Limits.time2);

                // CapDevicesList hands in the device of the unchecked box; an equal device info finds its playback.
                CapDeviceInfo door = a.Device("Door camera");
                Assert.Equal(MqsResult.Success, a.Controller.RemovePlaybackDevice(
                    new CapDeviceInfo { DeviceAddress = door.DeviceAddress, SiteAddress = door.SiteAddress }));
                a.Idle();

                Assert.Equal(new[] { "Parking - Gate camera" }, a.Windows.Select(Archive.Caption));
                Assert.Equal(new[] { "Door microphone", "Gate camera" }, a.Layout.Select(d => d.DeviceAddress.name).OrderBy(n => n));
                Assert.Equal(MqsResult.MQS_RESULT_FAILURE, a.Controller.RemovePlaybackDevice(door));
                // The freed rectangle is taken by the next camera.
                a.Add("Hall camera");
                Assert.Equal(0, a.Windows.Single(w => Archive.Caption(w) == "Parking - Hall camera").Rectangle);
            }
        }

        [Fact]
        public void ADeviceTheArchiveDoesNotHoldIsRefusedAndLeavesNoWindow()
        {
            using (Archive a = Archive.Open())
            {
                CapDeviceInfo door = a.Device("Door camera");
                CapDeviceInfo unknown = new CapDeviceInfo
                {
                    DeviceAddress = new DeviceIdentity(new MqsDeviceAddress(9, MqsDeviceType.MqsDeviceCamera,
                        door.DeviceAddress.deviceAddress.siteType, door.DeviceAddress.deviceAddress.siteID), "Lost camera"),
                    SiteAddress = door.SiteAddress
                };

                // CapDevicesList unchecks the box again on this result.
                Assert.Equal(MqsResult.MQS_RESULT_FAILURE, a.Controller.AddPlaybackDevice(unknown, a.SiteIp, a.SiteType, a.SiteId, a.DbInfo));
                Assert.Empty(a.Windows);
                a.Add("Door camera");
                Assert.Equal(0, a.Windows.Single().Rectangle);
            }
        }

        [Fact]
        public void TerminatingDeactivatesEverythingThenCallsBackAndRefusesMore()
        {
            using (Archive a = Archive.Open())
            {
                a.Add("Door camera");
                a.Add("Door microphone");
                a.Controller.RequestPlay(1, 100);
                a.Idle();

                // As CapMain's close does: a reply will come once the bookmark sets and the playbacks are deactivated.
                MqsResult? result = null;
                Assert.Equal(MqsResult.E_NoError, a.Area.RequestTerminate(r => result = r));
                Assert.Empty(a.Windows);
                Archive.Pump(() => result != null);
                Assert.Equal(MqsResult.E_NoError, result);
                Assert.Null(a.Group);
                Assert.Equal(MqsResult.MQS_RESULT_ALREADY_TERMINATING, a.Controller.AddPlaybackDevice(a.Device("Gate camera"), a.SiteIp, a.SiteType, a.SiteId, a.DbInfo));
                Assert.Equal(MqsResult.MQS_RESULT_TERMINATION_IN_PROGRESS, a.Area.RequestTerminate(r => { }));
            }
        }

        [Fact]
        public void AutomaticStartPicksTheLayoutForTheCameras()
        {
            using (Archive a = Archive.Open())
            {
                a.Controller.AddPlaybackDevices(a.Devices, a.SiteIp, a.SiteType, a.SiteId, a.DbInfo);
                a.Idle();

                // Four cameras and a microphone: four rectangles, one window per camera, all five playing.
                Assert.Equal(4u, a.Area.NumberOfRectangles);
                Assert.Equal(4, a.Windows.Count);
                Assert.Equal(5, a.Layout.Count);
            }
        }

        [Fact]
        public void LayoutsShowTheWindowsThatFitAndBringBackTheOthers()
        {
            using (Archive a = Archive.Open())
            {
                a.Add("Door camera");
                a.Add("Gate camera");
                CapVideoWindow door = a.Windows[0], gate = a.Windows[1];

                a.Area.NumberOfRectangles = 6;
                a.Idle();
                // The first of six rectangles is twice as wide and high as the others.
                Assert.True(door.Width > 1.8 * gate.Width && door.Height > 1.8 * gate.Height);

                a.Area.NumberOfRectangles = 1;
                a.Idle();
                // Only the selected (first) window is left, over the whole area; the other leaves the group.
                Assert.True(door.Visible);
                Assert.False(gate.Visible);
                Assert.Equal(new uint[] { 0 }, a.Group.GetPlaybackIDs());
                Assert.Equal(a.Area.ClientSize.Width - 8 - 8, door.Width);

                foreach (uint n in new uint[] { 9, 16, 4 })
                {
                    a.Area.NumberOfRectangles = n;
                    a.Idle();
                    Assert.True(door.Visible && gate.Visible);
                    Assert.Equal(2, a.Group.GetPlaybackIDs().Count);
                    Assert.Equal(2, a.Layout.Count);
                }

                // A device added while the gate's window is hidden gets an ID of its own, so the gate comes back.
                a.Area.NumberOfRectangles = 1;
                a.Idle();
                a.Add("Door microphone");
                a.Area.NumberOfRectangles = 4;
                a.Idle();
                Assert.True(gate.Visible);
                Assert.Equal(new uint[] { 0, 1, 2 }, a.Group.GetPlaybackIDs().OrderBy(n => n));
            }
        }

        [Fact]
        public void ClickSelectsDoubleClickMaximizesAndRestoresWheelZooms()
        {
            using (Archive a = Archive.Open())
            {
                a.Add("Door camera");
                a.Add("Gate camera");
                CapVideoWindow door = a.Windows[0], gate = a.Windows[1];
                Point inside = new Point(10, 10);

                Archive.Mouse(gate, "OnMouseClick", MouseButtons.Left, inside);
                Assert.Equal(1, Archive.Field(a.Area, "m_nSelectedRect"));

                Archive.Mouse(gate, "OnMouseDoubleClick", MouseButtons.Left, inside);
                a.Idle();
                Assert.Equal(1u, a.Area.NumberOfRectangles);
                Assert.True(gate.Visible);
                Assert.False(door.Visible);

                Archive.Mouse(gate, "OnMouseDoubleClick", MouseButtons.Left, inside);
                a.Idle();
                Assert.Equal(4u, a.Area.NumberOfRectangles);
                Assert.True(door.Visible && gate.Visible);
                Assert.Equal(1, Archive.Field(a.Area, "m_nSelectedRect"));

                // The wheel zooms the selected window's playback by 5 percent a notch, either way.
                Archive.Mouse(a.Area, "OnMouseWheel", MouseButtons.None, inside, 120);
                Archive.Mouse(a.Area, "OnMouseWheel", MouseButtons.None, inside, 120);
                Archive.Mouse(a.Area, "OnMouseWheel", MouseButtons.None, inside, -120);
                Assert.Equal(105, Archive.Field(a.Group.GetPlaybackData(1), "Zoom"));
                Assert.Equal(100, Archive.Field(a.Group.GetPlaybackData(0), "Zoom"));
            }
        }
    }
}
