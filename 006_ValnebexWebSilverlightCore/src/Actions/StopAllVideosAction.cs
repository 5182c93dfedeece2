/*
 * Clears every item from a named video matrix. Starting at the element's parent, it climbs the
 * visual tree and asks each FrameworkElement ancestor's FindName for VideoMatrixName, stopping at
 * the first match.
 */
using System.Windows;
using System.Windows.Media;

using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Controls;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	public class StopAllVideosAction : TriggerAction<FrameworkElement>
	{
		private static global::System.Type s_thisType = typeof(StopAllVideosAction);

		/// <summary>
		/// Registered as VideoMatrixControllerName, but read and written through the
		/// VideoMatrixName wrapper below.
		/// </summary>
		public static readonly DependencyProperty VideoMatrixControllerNameProperty = DependencyProperty.Register("VideoMatrixControllerName", typeof(string), s_thisType, null);

		public string VideoMatrixName
		{
			get
			{
				return (string)GetValue(StopAllVideosAction.VideoMatrixControllerNameProperty);
			}

			set
			{
				SetValue(StopAllVideosAction.VideoMatrixControllerNameProperty, value);
			}
		}

		protected override void Invoke(object parameter)
		{
			VideoMatrix matrix = null;
			DependencyObject parent = VisualTreeHelper.GetParent(AssociatedObject);
			while (parent != null)
			{
				FrameworkElement ancestor = parent as FrameworkElement;
				if (ancestor != null)
				{
					object matrixControl = ancestor.FindName(VideoMatrixName);
					if (matrixControl != null)
					{
						// The first name match ends the search even if it is not a VideoMatrix;
						// matrix then stays null and nothing is removed.
						matrix = matrixControl as VideoMatrix;
						break;
					}
				}
				parent = VisualTreeHelper.GetParent(parent);
			}

			if (matrix != null)
				matrix.RemoveAllItems();
		}
	}
}
