/*
 * Removes the element's DataContext item from the nearest VideoMatrix at or above the element in
 * the visual tree, and does nothing if there is none.
 */
using System.Windows;

using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Controls;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	public class StopLiveVideoAction : TriggerAction<FrameworkElement>
	{
		protected override void Invoke(object parameter)
		{
			VideoMatrix matrix = VisualHelpers.FindVideoMatrix(AssociatedObject);
			if (matrix != null)
				matrix.RemoveItem(AssociatedObject.DataContext);
		}
	}
}
