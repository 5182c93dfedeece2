/*
 * Drives a camera's pan, tilt, zoom, presets and auto-pan speed from three template parts: a
 * pan/tilt panel, a preset list and a speed slider. Commands go through PtzService to the
 * LiveCamera held in SelectedDevice. A waiting flag, set by each request and cleared on
 * PerformPtzActionCompleted, holds back further commands until a reply arrives, except StopAll.
 * Presses on the panel capture the mouse, so dragging keeps steering until release, which sends
 * StopAll. A click in the central square zooms; elsewhere, the offset from that square sets
 * direction and a speed of 0 to 100.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;

using Valnebex.Web.Silverlight.Core.Services.PTZ;
using Valnebex.Web.Silverlight.Core.Services.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.Utilities;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class PtzController : DeviceController
    {
        /// <summary>
        /// Size in pixels of the zoom square, which is always centered on the pan/tilt panel
        /// whatever the panel size.
        /// </summary>
        private const double _cZoomBarWidth = 40;
        private const double _cZoomBarHeight = 40;

        private Control _panTiltPanel;
        private ListBox _presetsListBox;
        private Slider _panSpeedSlider;

        /// <summary>
        /// Shared with OnPerformPtzCompleted; it is read and written only under lock(this).
        /// </summary>
        private bool _bIsWaitingForPtzReply = false;

        private bool _bPanTiltIsMouseDown = false;

        /// <summary>
        /// Filled with presets 1 to 99 by the constructor. Presets returns this same instance, so
        /// changes to it are visible to every reader.
        /// </summary>
        private ObservableCollection<Preset> _presetsList = new ObservableCollection<Preset>();

        public ObservableCollection<Preset> Presets
        {
            get { return _presetsList; }
        }

        /// <summary>
        /// Owner type for the registration that follows; it hides DeviceController's field of the
        /// same name.
        /// </summary>
        static Type s_thisType = typeof(PtzController);
        /// <summary>
        /// When true, choosing a preset sends SetPreset to store the current position under that
        /// number; when false, it sends MoveToPreset.
        /// </summary>
        public static readonly DependencyProperty IsSetPresetModeProperty =
            DependencyProperty.Register("IsSetPresetMode",
                typeof(bool), s_thisType,
                new PropertyMetadata(false));
        public bool IsSetPresetMode
        {
            get { return (bool)GetValue(IsSetPresetModeProperty); }
            set { SetValue(IsSetPresetModeProperty, value); }
        }

        public PtzController()
        {
            // Subscribed in the constructor, so the waiting flag is reset by replies even before a
            // template is applied.
            PtzService.PerformPtzActionCompleted += new EventHandler(OnPerformPtzCompleted);

            _presetsList.Clear();
            // Runs for i from 1 through 99 inclusive, so the list holds 99 presets numbered from
            // 1.
            for (ulong i = 1; i <= 99; i++)
            {
                _presetsList.Add(new Preset() { PresetNumber = i });
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The template must supply parts with these names and types. A missing part is null
            // and throws on the event subscription, and a part of the wrong type fails the cast.
            _panTiltPanel = (Control)GetTemplateChild("_panTiltPanel");
            _panTiltPanel.MouseLeftButtonDown += new MouseButtonEventHandler(OnPanTiltPanelMouseDown);
            _panTiltPanel.MouseMove += new MouseEventHandler(OnPanTiltPanelMouseMove);
            _panTiltPanel.MouseLeftButtonUp += new MouseButtonEventHandler(OnPanTiltPanelMouseUp);

            _presetsListBox = (ListBox)GetTemplateChild("_presetsListBox");
            _presetsListBox.MouseLeftButtonUp += new MouseButtonEventHandler(OnPresetMouseLeftButtonUp);

            _panSpeedSlider = (Slider)GetTemplateChild("_panSpeedSlider");
            // Slider marks mouse-up as handled, so a plain += handler would not run. Registering
            // with handledEventsToo set to true sends the speed after each release of the thumb.
            _panSpeedSlider.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(OnPanSpeedChanged), true);
        }

        /// <summary>
        /// Capturing the mouse keeps move and up events coming to the panel after the pointer
        /// leaves it. IsPositionValid then stops commands for points outside the panel.
        /// </summary>
        private void OnPanTiltPanelMouseDown(object sender, MouseButtonEventArgs e)
        {
            _bPanTiltIsMouseDown = true;
            _panTiltPanel.CaptureMouse();

            if (IsPositionValid(e.GetPosition(_panTiltPanel)))
            {
                PtzCommandEnum command;
                ulong nPram1, nParam2;
                GenerateCommandByMouseLocation(e.GetPosition(_panTiltPanel), out command, out nPram1, out nParam2);
                SendPtzAction(command, nPram1, nParam2);
            }
        }
        /// <summary>
        /// Every move during a press builds a new command. SendPtzAction discards those that arrive
        /// while a reply is pending, so the send rate follows the replies.
        /// </summary>
        private void OnPanTiltPanelMouseMove(object sender, MouseEventArgs e)
        {
            if (_bPanTiltIsMouseDown)
            {
                if (IsPositionValid(e.GetPosition(_panTiltPanel)))
                {
                    PtzCommandEnum command;
                    ulong nPram1, nParam2;
                    GenerateCommandByMouseLocation(e.GetPosition(_panTiltPanel), out command, out nPram1, out nParam2);
                    SendPtzAction(command, nPram1, nParam2);
                }
            }
        }

        /// <summary>
        /// Releasing ends the drag and capture, and the StopAll below is sent even if a reply is
        /// still pending.
        /// </summary>
        private void OnPanTiltPanelMouseUp(object sender, MouseButtonEventArgs e)
        {
            _bPanTiltIsMouseDown = false;
            _panTiltPanel.ReleaseMouseCapture();

            // stop ptz pan/tilt
            SendPtzAction(PtzCommandEnum.StopAll, 0, 0);
        }

        /// <summary>
        /// Example: a 400×300 panel gives a zoom square at (180,130) of size 40×40. For the point
        /// (90,50), X is left of 180 and gives pan-left speed 90/180×100 = 50. Y is above 130 and
        /// gives tilt-up speed 80/130×100 = 61.5, truncated to 61. The result is PanLeftTiltUp with
        /// parameters 50 and 61.
        /// </summary>
        private bool GenerateCommandByMouseLocation(Point ptMouse, out PtzCommandEnum command, out ulong nParam1, out ulong nParam2)
        {
            double dOriginParam1 = 0;
            double dOriginParam2 = 0;

            bool bScrollUp = false;
            bool bScrollDown = false;

            bool bTiltUp = false;
            bool bTiltDown = false;

            Double doubleVal = 0.0;
            Double dRange = 0;

            command = PtzCommandEnum.PtzReserved;
            nParam1 = 0;
            nParam2 = 0;

            Rect zoomArea = new Rect(_panTiltPanel.ActualWidth / 2 - _cZoomBarWidth / 2, _panTiltPanel.ActualHeight / 2 - _cZoomBarHeight / 2, _cZoomBarWidth, _cZoomBarHeight);

            // The left half of the square zooms in and the right half zooms out. This path sends
            // the zoom itself and returns with command still at PtzReserved.
            if (zoomArea.Contains(ptMouse))
            {
                // zoom in
                if (ptMouse.X < (zoomArea.Left + zoomArea.Width / 2))
                    SendPtzAction(PtzCommandEnum.ZoomIn, 0, 0);
                // zoom out
                else
                    SendPtzAction(PtzCommandEnum.ZoomOut, 0, 0);

                return true;
            }
            Rect Rc = new System.Windows.Rect(0, 0, _panTiltPanel.ActualWidth, _panTiltPanel.ActualHeight);

            // A corner point sets one horizontal and one vertical flag. A point in the band beside
            // or above the square sets only one flag.
            if (ptMouse.Y < zoomArea.Top)
                bTiltUp = true;

            if (ptMouse.Y > zoomArea.Bottom)
                bTiltDown = true;

            if (ptMouse.X < zoomArea.Left)
                bScrollUp = true;

            if (ptMouse.X > zoomArea.Right)
                bScrollDown = true;

            // Each speed is the distance past the square's edge as a percentage of the gap between
            // that edge and the panel edge, truncated by the UInt64 cast. It reaches 100 at the
            // panel edge.
            if (bScrollUp)
            {
                dRange = (zoomArea.Left - ptMouse.X);
                doubleVal = (dRange / (zoomArea.Left - 0)) * 100;
                dOriginParam1 = (UInt64)doubleVal;
            }

            if (bScrollDown)
            {
                dRange = (ptMouse.X - zoomArea.Right);
                doubleVal = (dRange / (_panTiltPanel.ActualWidth - zoomArea.Right)) * 100;
                dOriginParam1 = (UInt64)doubleVal;
            }
            if (bTiltUp)
            {
                dRange = (zoomArea.Top - ptMouse.Y);
                doubleVal = (dRange / (zoomArea.Top - 0)) * 100;
                dOriginParam2 = (UInt64)doubleVal;
            }

            if (bTiltDown)
            {
                dRange = (ptMouse.Y - zoomArea.Bottom);
                doubleVal = (dRange / (_panTiltPanel.ActualHeight - zoomArea.Bottom)) * 100;
                dOriginParam2 = (UInt64)doubleVal;
            }


            // Horizontal movement takes precedence. Diagonal commands carry pan speed in the first
            // parameter and tilt speed in the second.
            if (bScrollUp)
            {
                if (bTiltUp || bTiltDown)
                {
                    if (bTiltUp)
                        command = PtzCommandEnum.PanLeftTiltUp;
                    else
                        command = PtzCommandEnum.PanLeftTiltDown;

                    nParam1 = (UInt64)dOriginParam1;
                    nParam2 = (UInt64)dOriginParam2;
                }
                else
                {
                    command = PtzCommandEnum.PanLeft;
                    nParam1 = (UInt64)dOriginParam1;
                }

            }

            else if (bScrollDown)
            {
                if (bTiltUp || bTiltDown)
                {
                    if (bTiltUp)
                        command = PtzCommandEnum.PanRightTiltUp;
                    else
                        command = PtzCommandEnum.PanRightTiltDown;

                    nParam1 = (UInt64)dOriginParam1;
                    nParam2 = (UInt64)dOriginParam2;
                }
                else
                {
                    command = PtzCommandEnum.PanRight;
                    nParam1 = (UInt64)dOriginParam1;
                }

            }

            else if (bTiltUp)
            {
                command = PtzCommandEnum.TiltUp;
                nParam1 = (UInt64)dOriginParam2;
            }
            else if (bTiltDown)
            {
                command = PtzCommandEnum.TiltDown;
                nParam1 = (UInt64)dOriginParam2;
            }

            // Every path returns true, and both callers here ignore the result.
            return true;
        }

        /// <summary>
        /// The device is looked up inside the lock. Without a LiveCamera nothing is sent and the
        /// waiting flag stays unchanged.
        /// </summary>
        private void SendPtzAction(PtzCommandEnum command, ulong nParam1, ulong nParam2)
        {
            LiveCamera liveCamera;

            lock (this)
            {
                if (!_bIsWaitingForPtzReply || command == PtzCommandEnum.StopAll)
                {
                    liveCamera = (this.SelectedDevice as LiveCamera);
                    if (liveCamera == null)
                        return;
                    PtzService.RequestPerformPtzAction(liveCamera.ContextId, command, nParam1, nParam2);
                    _bIsWaitingForPtzReply = true;
                }
            }
        }
        /// <summary>
        /// Rect.Contains counts points on the edges as inside, so (ActualWidth, ActualHeight) is
        /// still valid.
        /// </summary>
        private bool IsPositionValid(Point ptMouse)
        {
            Rect Rc = new System.Windows.Rect(0, 0, _panTiltPanel.ActualWidth, _panTiltPanel.ActualHeight);

            if (Rc.Contains(ptMouse))
                return true;

            return false;
        }
        /// <summary>
        /// Called for any completion PtzService reports; clearing the flag lets the next command
        /// through.
        /// </summary>
        private void OnPerformPtzCompleted(object sender, EventArgs e)
        {
            lock (this)
            {
                _bIsWaitingForPtzReply = false;
            }
        }

        /// <summary>
        /// Acts on any left-button release over the list and reads the current selection. Clicking
        /// the preset that is already selected sends the command again.
        /// </summary>
        private void OnPresetMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Preset preset = _presetsListBox.SelectedItem as Preset;
            if (preset != null)
            {
                if (this.IsSetPresetMode)
                    SendPtzAction(PtzCommandEnum.SetPreset, preset.PresetNumber, 0);
                else
                    SendPtzAction(PtzCommandEnum.MoveToPreset, preset.PresetNumber, 0);
            }
        }

        /// <summary>
        /// The slider value is truncated to a whole number; 37.8 is sent as 37.
        /// </summary>
        private void OnPanSpeedChanged(object sender, MouseButtonEventArgs e)
        {
            SendPtzAction(PtzCommandEnum.AutoPanSpeed, (ulong)_panSpeedSlider.Value, 0);
        }
    }
}
