/*
 * Turns mouse presses and drags over a camera overlay into PTZ commands for the LivePtzCamera
 * found in DataContext. Press and drag positions are mapped through PtzUtility.GeneratePtzCommand,
 * and release or leaving the control sends StopAll. A waiting flag, set after each request and
 * cleared when PtzService raises PerformPtzActionCompleted, drops further commands while a reply
 * is pending. StopAll is sent regardless of that flag.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

using Valnebex.Web.Silverlight.Core.Services.PTZ;
using Valnebex.Web.Silverlight.Core.Utilities;
using Valnebex.Web.Silverlight.Core.Services.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class OverlayPtzController : Control
    {
        /// <summary>
        /// Fraction of the control size passed to the command generator as the zoom band. A 500×300
        /// overlay gives bands of 100 and 60.
        /// </summary>
        private static double PTZ_ZOOM_BAND = 0.2;

        public OverlayPtzController()
        {
            base.DefaultStyleKey = typeof(OverlayPtzController);
        }

        private bool _bIsMouseDown = false;
        private bool _bIsWaitingForPtzReply = false;

        /// <summary>
        /// The completion handler is attached here rather than in the constructor, so the waiting
        /// flag is cleared only after a template has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PtzService.PerformPtzActionCompleted += new EventHandler(OnPtzCommanePerformed);
        }

        /// <summary>
        /// A press both starts drag tracking and sends a command for the press point at once.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            _bIsMouseDown = true;

            GenerateAndSendPtzCommand(e.GetPosition(this));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_bIsMouseDown) return;

            GenerateAndSendPtzCommand(e.GetPosition(this));
        }

        /// <summary>
        /// StopAll goes out only if a press started on this control; the press flag is then
        /// cleared.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            LivePtzCamera liveCamera = this.DataContext as LivePtzCamera;

            base.OnMouseLeftButtonUp(e);

            if (liveCamera == null) return;
            if (_bIsMouseDown)
                SendPtzAction(liveCamera.ContextId, PtzCommandEnum.StopAll, 0, 0);

            _bIsMouseDown = false;
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving clears the press and sends StopAll, so a motion already sent is stopped
            // here.
            LivePtzCamera liveCamera = this.DataContext as LivePtzCamera;
            if (_bIsMouseDown && liveCamera != null)
                SendPtzAction(liveCamera.ContextId, PtzCommandEnum.StopAll, 0, 0);
            _bIsMouseDown = false;
        }

        /// <summary>
        /// Passes the control's actual size and zoom bands to the generator. Positions for which it
        /// returns false send nothing.
        /// </summary>
        private void GenerateAndSendPtzCommand(Point ptMousePosition)
        {
            ulong parameter1, parameter2;
            PtzCommandEnum command;

            LivePtzCamera liveCamera = this.DataContext as LivePtzCamera;

            if (liveCamera == null)
                return;

            if (PtzUtility.GeneratePtzCommand(ptMousePosition, ActualWidth, ActualHeight, ActualWidth * PTZ_ZOOM_BAND, ActualHeight * PTZ_ZOOM_BAND, out command, out parameter1, out parameter2))
            {
                SendPtzAction(liveCamera.ContextId, command, parameter1, parameter2);
            }
        }

        /// <summary>
        /// The check and the setting of the waiting flag happen together under the lock. StopAll
        /// bypasses the check, so a stop is sent even while a move reply is still pending.
        /// </summary>
        private void SendPtzAction(ulong nContextId, PtzCommandEnum ptzCommand, ulong nParam1, ulong nParam2)
        {

            lock (this)
            {
                if (!_bIsWaitingForPtzReply || ptzCommand == PtzCommandEnum.StopAll)
                {
                    PtzService.RequestPerformPtzAction(nContextId, ptzCommand, nParam1, nParam2);
                    _bIsWaitingForPtzReply = true;
                }
            }
        }

        /// <summary>
        /// Any completion raised by PtzService clears the flag, which lets the next movement
        /// command through.
        /// </summary>
        private void OnPtzCommanePerformed(object sender, EventArgs e)
        {
            lock (this)
            {
                _bIsWaitingForPtzReply = false;
            }
        }
    }
}
