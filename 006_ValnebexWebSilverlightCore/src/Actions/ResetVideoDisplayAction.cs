using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Streams;
using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Resets the video display for the given data context.
    /// </summary>
    public class ResetVideoDisplayAction : TriggerAction<FrameworkElement>
    {

        protected override void Invoke(object parameter)
        {
            // The data context selects which display to reset and is passed on as it is, even if
            // null.
            StreamsManager.Instance.ResetVideoDisplay(AssociatedObject.DataContext);            
        }
    }
}
