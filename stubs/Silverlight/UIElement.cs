// Stand-in for Silverlight's element tree (UIElement, FrameworkElement): parent links, names, the
// inherited DataContext, bindings and the element events; nothing is measured or rendered.
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
	public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
	public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

	public class RoutedEventArgs : EventArgs
	{
		public object OriginalSource { get; set; }
	}

	public sealed class RoutedEvent
	{
	}

	public sealed class SizeChangedEventArgs : RoutedEventArgs
	{
		public SizeChangedEventArgs(Size previousSize, Size newSize)
		{
			PreviousSize = previousSize;
			NewSize = newSize;
		}

		public Size PreviousSize { get; }
		public Size NewSize { get; }
	}

	public enum Visibility { Visible, Collapsed }
	public enum HorizontalAlignment { Left, Center, Right, Stretch }
	public enum VerticalAlignment { Top, Center, Bottom, Stretch }

	public abstract class UIElement : DependencyObject
	{
		internal DependencyObject m_Parent;
		internal readonly List<UIElement> m_Children = new List<UIElement>();

		internal void AddVisualChild(UIElement child)
		{
			if (child == null)
				return;
			child.m_Parent = this;
			m_Children.Add(child);
		}

		internal void RemoveVisualChild(UIElement child)
		{
			if (child != null && m_Children.Remove(child))
				child.m_Parent = null;
		}

		public bool IsEnabled { get; set; } = true;
		public Visibility Visibility { get; set; }
		public Transform RenderTransform { get; set; }
		public bool IsMouseCaptured { get; private set; }

		public bool CaptureMouse()
		{
			// Capture always succeeds here; Silverlight can refuse it and return false.
			IsMouseCaptured = true;
			return true;
		}

		public void ReleaseMouseCapture()
		{
			if (!IsMouseCaptured)
				return;
			IsMouseCaptured = false;
			if (LostMouseCapture != null)
				LostMouseCapture(this, new MouseEventArgs());
		}

		public event EventHandler LayoutUpdated;
		public event MouseEventHandler MouseEnter;
		public event MouseEventHandler MouseLeave;
		public event MouseEventHandler MouseMove;
		public event MouseEventHandler LostMouseCapture;
		public event MouseButtonEventHandler MouseLeftButtonDown;
		public event MouseButtonEventHandler MouseLeftButtonUp;
		public event MouseButtonEventHandler MouseRightButtonDown;
		public event MouseButtonEventHandler MouseRightButtonUp;
		public event KeyEventHandler KeyDown;

		public static readonly RoutedEvent MouseLeftButtonUpEvent = new RoutedEvent();

		/// <summary>A handler of a routed event; events are not routed here, so every handler is called.</summary>
		public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
		{
			// Only MouseLeftButtonUpEvent is honored and handledEventsToo is ignored; a handler
			// for any other routed event is silently dropped, whereas Silverlight attaches it.
			if (routedEvent == MouseLeftButtonUpEvent)
				MouseLeftButtonUp += (MouseButtonEventHandler)handler;
		}

		/// <summary>A layout pass: raises LayoutUpdated.</summary>
		public void UpdateLayout()
		{
			if (LayoutUpdated != null)
				LayoutUpdated(this, EventArgs.Empty);
		}

		/// <summary>Host side: a press of the left mouse button on the element.</summary>
		public void RaiseMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			if (MouseLeftButtonDown != null)
				MouseLeftButtonDown(this, e);
		}

		/// <summary>
		/// Nothing in this stub calls these overrides, and RaiseMouseLeftButtonDown raises only the
		/// event; in Silverlight the input system invokes them.
		/// </summary>
		protected virtual void OnKeyDown(KeyEventArgs e) { }
		protected virtual void OnMouseEnter(MouseEventArgs e) { }
		protected virtual void OnMouseLeave(MouseEventArgs e) { }
		protected virtual void OnMouseMove(MouseEventArgs e) { }
		protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e) { }
		protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }
	}

	public class FrameworkElement : UIElement
	{
		public static readonly DependencyProperty DataContextProperty =
			DependencyProperty.Register("DataContext", typeof(object), typeof(FrameworkElement), new PropertyMetadata(null));

		private bool m_HasDataContext;

		/// <summary>Inherited from the parent unless set on this element.</summary>
		public object DataContext
		{
			get
			{
				if (m_HasDataContext)
					return GetValue(DataContextProperty);
				FrameworkElement parent = m_Parent as FrameworkElement;
				return parent != null ? parent.DataContext : null;
			}
			set
			{
				m_HasDataContext = true;
				// Setting DataContext here does not refresh bindings on this element or its
				// descendants; Silverlight re-evaluates bindings that use the changed DataContext.
				SetValue(DataContextProperty, value);
			}
		}

		public string Name { get; set; }
		public object Tag { get; set; }
		public Style Style { get; set; }
		public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
		public double Width { get; set; } = double.NaN;
		public double Height { get; set; } = double.NaN;
		public double MinWidth { get; set; }
		public double MinHeight { get; set; }
		public Thickness Margin { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;
		public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;
		public DependencyObject Parent { get { return m_Parent; } }
		protected object DefaultStyleKey { get; set; }

		/// <summary>Without layout, the actual size is the set size (0 when unset).</summary>
		public double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
		public double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }

		public event RoutedEventHandler Loaded;
		public event SizeChangedEventHandler SizeChanged;

		/// <summary>Finds a named element in this element's subtree.</summary>
		public object FindName(string name)
		{
			// Only descendants are searched, depth first, so the element's own Name never matches;
			// Silverlight resolves names through the XAML namescope.
			foreach (UIElement child in m_Children)
			{
				FrameworkElement fe = child as FrameworkElement;
				if (fe == null)
					continue;
				if (fe.Name == name)
					return fe;
				object found = fe.FindName(name);
				if (found != null)
					return found;
			}
			return null;
		}

		public BindingExpression SetBinding(DependencyProperty dp, Binding binding)
		{
			return BindingOperations.SetBinding(this, dp, binding);
		}

		public BindingExpression GetBindingExpression(DependencyProperty dp)
		{
			BindingExpression expression;
			return m_Bindings.TryGetValue(dp, out expression) ? expression : null;
		}

		public virtual void OnApplyTemplate() { }

		protected DependencyObject GetTemplateChild(string childName)
		{
			return FindName(childName) as DependencyObject;
		}

		/// <summary>Host side: raises Loaded (the plug-in does when the element enters the live tree).</summary>
		public void RaiseLoaded()
		{
			if (Loaded != null)
				Loaded(this, new RoutedEventArgs { OriginalSource = this });
		}

		/// <summary>Host side: changes the size and raises SizeChanged (the plug-in's layout does).</summary>
		public void Resize(double width, double height)
		{
			var old = new Size(ActualWidth, ActualHeight);
			Width = width;
			Height = height;
			// SizeChanged is raised even when the size is the same; Silverlight raises it only on
			// an actual change.
			if (SizeChanged != null)
				SizeChanged(this, new SizeChangedEventArgs(old, new Size(width, height)));
		}
	}
}
