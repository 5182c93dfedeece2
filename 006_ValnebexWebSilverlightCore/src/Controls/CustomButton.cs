/*
 * Button that resets Handled to false after its own left-button down and up handling, so these
 * events keep routing to ancestor handlers.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class CustomButton : Button
    {

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            e.Handled = false;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            e.Handled = false;
        }
    }
}
