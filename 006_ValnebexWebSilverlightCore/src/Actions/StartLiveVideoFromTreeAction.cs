using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Action to start or stop viewing a live camera from the Tree.
    /// It receives the control name where the VideoMatrix must be located
    /// </summary>
    public class StartLiveVideoFromTreeAction : TriggerAction<Panel>
    {
        private static global::System.Type s_thisType = typeof (StartLiveVideoFromTreeAction);

        /// <summary>
        /// Registered as "VideoMatrixControllerName", while the wrapper property is named
        /// VideoMatrixName.
        /// </summary>
        public static readonly DependencyProperty VideoMatrixControllerNameProperty =
            DependencyProperty.Register(
                "VideoMatrixControllerName", typeof (string), s_thisType,
                null);

        /// <summary>
        /// Specify the control name where the VideoMatrix must be located.
        /// </summary>
        public string VideoMatrixName
        {
            get { return (string) GetValue(VideoMatrixControllerNameProperty); }
            set { SetValue(VideoMatrixControllerNameProperty, value); }
        }

        /// <summary>
        /// Starts or stop viewing the selected live camera.
        /// </summary>
        /// <param name="parameter"></param>
        protected override void Invoke(object parameter)
        {
             VideoMatrix videoMatrix = null;
            //Find the Video Matrix
            DependencyObject ancestor = VisualTreeHelper.GetParent(AssociatedObject);
            // Walks up from the parent; FindName searches each element's name scope, so the
            // nearest scope holding the name wins.
            while (ancestor != null)
            {
                FrameworkElement contentControl = ancestor as FrameworkElement;
                //If found, let get it
                if (contentControl != null)
                {
                    var foundName = contentControl.FindName(VideoMatrixName);
                    if (foundName != null)
                    {
                        // Stops at the first match even if it is not a VideoMatrix, which leaves
                        // videoMatrix null.
                        videoMatrix = foundName as VideoMatrix;
                        break;
                    }
                }
                ancestor = VisualTreeHelper.GetParent(ancestor);
            }

            // Without a matrix the action does nothing.
            if (videoMatrix != null)
            {
                // Toggles the bound item: removed when already shown, added otherwise.
                if (videoMatrix.IsItemActive(AssociatedObject.DataContext))
                    videoMatrix.RemoveItem(AssociatedObject.DataContext);
                else
                    videoMatrix.AddItem(AssociatedObject.DataContext);
            }
        }
    }
}
