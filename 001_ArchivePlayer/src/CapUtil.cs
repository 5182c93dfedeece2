/*
 * Walks up the visual tree recursively from an element and returns its nearest Window ancestor, or
 * null if the root is reached first. The starting element itself is never tested.
 */
using System.Windows;
using System.Windows.Media;

namespace ArchivePlayer
{
    public class CapUtil
    {
        public static Window FindParentWindow(DependencyObject child)
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            if (parentObject == null) return null;

            Window parent = parentObject as Window;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return FindParentWindow(parentObject);
            }
        }
    }
}
