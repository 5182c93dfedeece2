/*
 * Forces the content control to rebuild its visual tree from the same template.
 */
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Reloads the template for the fiven control
    /// </summary>
    public class ReloadTemplateAction : TriggerAction<ContentControl>
    {
        protected override void Invoke(object parameter)
        {
            var temp = AssociatedObject.Template;
            // Clearing first makes the reassignment a real change; setting the same template again
            // would not count as a change.
            AssociatedObject.Template = null;
            AssociatedObject.Template = temp;
        }
    }
}
