/*
 * Pushes a named TextBox's text or PasswordBox's password into its binding source on demand. The
 * target is found by walking up from the element's parent, checking each ancestor's own Name and
 * then its FindName.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	public class UpdateBindingSourceAction : TriggerAction<FrameworkElement>
	{
		private string elementName;
		public string ElementName
		{
			get { return elementName; }
			set { elementName = value; }
		}

		protected override void Invoke(object parameter)
		{
			DependencyObject parent = VisualTreeHelper.GetParent(AssociatedObject);
			while (parent != null)
			{
				FrameworkElement ancestor = parent as FrameworkElement;
				if (ancestor != null)
				{
					if (ancestor.Name == ElementName)
					{
						UpdateBindingSource(ancestor);
						return;
					}
					object element = ancestor.FindName(ElementName);
					if (element != null)
					{
						ancestor = element as FrameworkElement;
						if (ancestor != null)
							UpdateBindingSource(ancestor);
						// The first FindName hit ends the search even if it is not a
						// FrameworkElement, and nothing is then updated.
						return;
					}
				}
				parent = VisualTreeHelper.GetParent(parent);
			}
		}


		private void UpdateBindingSource(FrameworkElement element)
		{
			BindingExpression exp = null;
			// Elements other than TextBox and PasswordBox are ignored, and only the Text or
			// Password binding is pushed.
			if (element is TextBox)
			{
				exp = element.GetBindingExpression(TextBox.TextProperty);
				exp.UpdateSource();
			}
			else if (element is PasswordBox)
			{
				exp = element.GetBindingExpression(PasswordBox.PasswordProperty);
				exp.UpdateSource();
			}
		}
	}
}
