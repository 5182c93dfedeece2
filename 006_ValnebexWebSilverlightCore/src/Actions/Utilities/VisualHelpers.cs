/*
 * Static visual-tree searches that return null when nothing matches. Two walk upward from an
 * element to find a VideoMatrix, by type or by name. Three walk downward, depth-first, through the
 * children to find a VideoMatrix, a named Control or a named FrameworkElement, and stop at the
 * first hit.
 */
using System.Windows;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.Controls;
using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Actions.Utilities
{
	public class VisualHelpers
	{
		/// <summary>
		/// Tests the element itself first, then recurses on its visual parent; the walk ends with
		/// null when a parent is missing or is not a FrameworkElement.
		/// </summary>
		public static VideoMatrix FindVideoMatrix(FrameworkElement element)
		{
			if (element is VideoMatrix)
				return element as VideoMatrix;
			element = VisualTreeHelper.GetParent(element) as FrameworkElement;
			if (element == null)
				return null;

			return FindVideoMatrix(element);
		}

		public static VideoMatrix FindVideoMatrix(FrameworkElement element, string sVideoMatrixName)
		{
			// A name match on the element itself returns it through an as-cast, which gives null
			// for a non-VideoMatrix, and the search stops there.
			if (element.Name == sVideoMatrixName)
				return element as VideoMatrix;
			element = VisualTreeHelper.GetParent(element) as FrameworkElement;
			if (element == null)
				return null;
			// FindName on each ancestor can find an element registered in that ancestor's
			// namescope, not only the ancestors themselves.
			object matrix = element.FindName(sVideoMatrixName);
			if (matrix != null)
				return matrix as VideoMatrix;

			return FindVideoMatrix(element, sVideoMatrixName);
		}

		public static VideoMatrix ScanForVideoMatrix(UIElement element)
		{
			if (element == null)
				return null;
			int childrenCount = VisualTreeHelper.GetChildrenCount(element);
			for (int childIndex = 0; childIndex < childrenCount; ++childIndex)
			{
				UIElement child = VisualTreeHelper.GetChild(element,
						childIndex) as UIElement;

				if (child == null)
				{
				}
				else
				{
					if (child is VideoMatrix)
						return child as VideoMatrix;

					// Depth-first: a child's whole subtree is searched before the next sibling is
					// tried.
					VideoMatrix res = ScanForVideoMatrix(child);

					if (res != null)
						return res;
				}
			}

			return null;

		}

		public static Control FindControlByName(FrameworkElement element, string name)
		{
			if (element == null)
				return null;
			// At each level the namescope lookup is tried before descending into the children.
			Control target =
					element.FindName(name) as Control;
			if (target != null)
				return target;

			int childrenCount = VisualTreeHelper.GetChildrenCount(element);
			for (int childIndex = 0; childIndex < childrenCount; ++childIndex)
			{
				FrameworkElement child = VisualTreeHelper.GetChild(element,
						childIndex) as FrameworkElement;

				if (child == null)
				{
				}
				else
				{
					target = FindControlByName(child, name);

					if (target != null)
						return target;
				}
			}
			return null;
		}
	
	
		public static FrameworkElement FindElementByName(FrameworkElement element, string name)
		{
			if (element == null)
				return null;
			if (element.Name == name)
				return element;
			FrameworkElement target =
					element.FindName(name) as FrameworkElement;
			if (target != null)
				return target;

			int childrenCount = VisualTreeHelper.GetChildrenCount(element);
			for (int childIndex = 0; childIndex < childrenCount; ++childIndex)
			{
				FrameworkElement child = VisualTreeHelper.GetChild(element,
						childIndex) as FrameworkElement;

				if (child == null)
				{
				}
				else
				{
					target = FindElementByName(child, name);

					if (target != null)
						return target;
				}
			}

			return null;
		}
	}
}
