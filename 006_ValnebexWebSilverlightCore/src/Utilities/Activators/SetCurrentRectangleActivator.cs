/*
 * Makes RequestedCurrentRectangle the current rectangle of the video matrix found by name under
 * the application's root visual.
 */
using System;
using System.Windows;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Controls;


namespace Valnebex.Web.Silverlight.Core.Utilities.Activators
{
    public class SetCurrentRectangleActivator : Activator
    {
        int _nRequestedCurrentRectangle;

        public int RequestedCurrentRectangle
        {
            get 
            {                
                return _nRequestedCurrentRectangle;
            }
            set { _nRequestedCurrentRectangle = value; }
        }

        public override void Activate()
        {
            VideoMatrix videoMatrix = VisualHelpers.FindElementByName(Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            if (videoMatrix != null)
                videoMatrix.SetCurrentRectangle(RequestedCurrentRectangle);
            // Success is reported even when no matrix named _videoMatrix is found and nothing
            // changes.
            RaiseActivated(true);
        }
    }
}
