/*
 * Sends one PTZ command, with two numeric parameters, to the PTZ camera management service for the
 * camera bound to PtzCamera.
 */
using System.Windows;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.PtzCameraManagement;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Performs a PTZ action in the linked PTZ camera.
    /// </summary>
    public class PerformPtzAction : TriggerAction<FrameworkElement>
    {
        private static global::System.Type s_thisType = typeof (PerformPtzAction);

        /// <summary>
        /// PtzCamera is a dependency property so it can be data-bound; it is typed object and is
        /// checked as a LivePtzCamera only when the action runs.
        /// </summary>
        public static readonly DependencyProperty PtzCameraProperty =
            DependencyProperty.Register(
                "PtzCamera", typeof (object), s_thisType,
                null);

        public PtzCommandEnum PtzCommand { get; set; }
        public int Param1 { get; set; }
        public int Param2 { get; set; }
        public object PtzCamera
        {
            get { return GetValue(PtzCameraProperty); }
            set { SetValue(PtzCameraProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            LivePtzCamera camera = PtzCamera as LivePtzCamera;
            if (camera == null)
            {
                return;
            }
            // Param1 and Param2 are cast to ulong in the default unchecked context, so a value of
            // -1 becomes 18446744073709551615.
            PtzCameraManagementService.Instance.RequestPerformPtzAction(camera.ContextId, PtzCommand, (ulong)Param1, (ulong)Param2);
        }
    }
}
