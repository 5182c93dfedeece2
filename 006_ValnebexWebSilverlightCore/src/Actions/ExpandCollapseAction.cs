/*
 * Toggles the expanded state of the tree view item that contains the panel this action is attached
 * to.
 */
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Expands a tree view item
    /// </summary>
    public class ExpandCollapseAction : TriggerAction<Panel>
    {
        protected override void Invoke(object parameter)
        {
            TreeViewItem ancestor = AssociatedObject.FindAncestor<TreeViewItem>();
            // Nothing happens when the panel has no TreeViewItem ancestor.
            if (ancestor != null)
            {
                ancestor.IsExpanded = !ancestor.IsExpanded;
            }
        }
    }
}
