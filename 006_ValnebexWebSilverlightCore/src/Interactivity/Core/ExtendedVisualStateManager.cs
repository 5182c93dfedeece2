using System.Windows;
using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Interactivity.Core
{
    /// <summary>
    /// Moves an element to a visual state: the nearest control at or above it whose template
    /// holds the state groups.
    /// </summary>
    public class ExtendedVisualStateManager : VisualStateManager
    {
        public static bool GoToElementState(FrameworkElement stateGroupsRoot, string stateName, bool useTransitions)
        {
            DependencyObject element = stateGroupsRoot;
            while (element != null && !(element is Control))
                element = System.Windows.Media.VisualTreeHelper.GetParent(element);
            return element != null && GoToState((Control)element, stateName, useTransitions);
        }
    }
}
