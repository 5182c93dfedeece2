// Stand-in for Silverlight's System.Windows value types, resources, templates and styles.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace System.Windows
{
	public struct Point
	{
		public Point(double x, double y) { X = x; Y = y; }
		public double X { get; set; }
		public double Y { get; set; }
	}

	public struct Size
	{
		public Size(double width, double height) { Width = width; Height = height; }
		public double Width { get; set; }
		public double Height { get; set; }
	}

	public struct Thickness
	{
		public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }
		public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public double Left { get; set; }
		public double Top { get; set; }
		public double Right { get; set; }
		public double Bottom { get; set; }
	}

	public struct Rect
	{
		public Rect(double x, double y, double width, double height)
		{
			if (width < 0 || height < 0)
				throw new ArgumentException("width and height must not be negative");
			X = x; Y = y; Width = width; Height = height;
		}

		public Rect(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height) { }

		public double X { get; set; }
		public double Y { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
		public double Left { get { return X; } }
		public double Top { get { return Y; } }
		public double Right { get { return X + Width; } }
		public double Bottom { get { return Y + Height; } }
		/// <summary>
		/// A zero-size rect counts as empty here; in Silverlight only Rect.Empty, with negative
		/// width and height, is empty, and a 0×0 rect is not.
		/// </summary>
		public bool IsEmpty { get { return Width == 0 && Height == 0; } }

		public bool Contains(Point point)
		{
			return point.X >= X && point.X <= X + Width && point.Y >= Y && point.Y <= Y + Height;
		}
	}

	public class ResourceDictionary : DependencyObject, IEnumerable
	{
		private readonly Dictionary<object, object> m_Items = new Dictionary<object, object>();

		public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();

		public object this[object key]
		{
			get
			{
				object value;
				if (m_Items.TryGetValue(key, out value))
					return value;
				// Merged dictionaries are searched in the order they were added and only one level
				// deep; Silverlight searches them from the last added to the first.
				foreach (ResourceDictionary merged in MergedDictionaries)
					if (merged.Contains(key))
						return merged[key];
				return null;
			}
			set { m_Items[key] = value; }
		}

		public void Add(object key, object value) { m_Items.Add(key, value); }
		public bool Contains(object key) { return m_Items.ContainsKey(key); }
		public bool Remove(object key) { return m_Items.Remove(key); }
		public int Count { get { return m_Items.Count; } }
		public IEnumerator GetEnumerator() { return m_Items.GetEnumerator(); }
	}

	/// <summary>A template builds its content with a factory (no XAML is loaded here).</summary>
	public abstract class FrameworkTemplate : DependencyObject
	{
		public Func<DependencyObject> Factory { get; set; }

		public DependencyObject LoadContent()
		{
			return Factory != null ? Factory() : null;
		}
	}

	public class DataTemplate : FrameworkTemplate
	{
	}

	public sealed class Style : DependencyObject
	{
		public Style() { }
		public Style(Type targetType) { TargetType = targetType; }
		public Type TargetType { get; set; }
	}

	public class VisualStateManager : DependencyObject
	{
		private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Controls.Control, string> s_States =
			new System.Runtime.CompilerServices.ConditionalWeakTable<Controls.Control, string>();

		/// <summary>Without XAML there are no storyboards: the state is only recorded.</summary>
		public static bool GoToState(Controls.Control control, string stateName, bool useTransitions)
		{
			s_States.Remove(control);
			s_States.Add(control, stateName);
			return true;
		}

		/// <summary>Stand-in only: the last state a control went to, or null.</summary>
		public static string GetCurrentState(Controls.Control control)
		{
			string state;
			return s_States.TryGetValue(control, out state) ? state : null;
		}
	}
}

namespace System.ComponentModel
{
	public sealed class DesignerProperties
	{
		/// <summary>Never in a designer here.</summary>
		public static bool IsInDesignTool { get { return false; } }
	}
}

namespace System.Windows.Ink
{
	internal class InkNamespace { }
}

namespace System.Windows.Media.Animation
{
	internal class AnimationNamespace { }
}

namespace System.Windows.Interactivity
{
	internal class InteractivityNamespace { }
}
