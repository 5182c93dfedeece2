/*
 * Removes the button's DataContext item from the nearest VideoMatrix found by walking up the
 * visual tree from the button, and does nothing when there is none.
 */
using System.Windows;
using System.Windows.Controls;

using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Controls;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	public class StopPlaybackAction : TriggerAction<Button>
	{
		protected override void Invoke(object parameter)
		{
			VideoMatrix matrix = null;
			matrix = VisualHelpers.FindVideoMatrix(AssociatedObject);

			if (matrix != null)
				matrix.RemoveItem(AssociatedObject.DataContext);
		}
	}
}
