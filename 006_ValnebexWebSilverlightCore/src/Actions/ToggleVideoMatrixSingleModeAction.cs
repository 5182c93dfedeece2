/*
 * Switches the nearest enclosing VideoMatrix between a single cell (Size 1) and its PreviousSize,
 * so repeated triggers alternate between the two layouts.
 */
using System.Windows;

using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Controls;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	public class ToggleVideoMatrixSingleModeAction : TriggerAction<FrameworkElement>
	{
		protected override void Invoke(object parameter)
		{
			VideoMatrix matrix = VisualHelpers.FindVideoMatrix(this.AssociatedObject);

			if (matrix == null)
				return;

			if (matrix.Size == 1)
			{
				matrix.Size = matrix.PreviousSize;
			}
			else
			{
				matrix.Size = 1;
			}
		}
	}
}
