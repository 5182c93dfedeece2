// Stand-in for Silverlight's System.Windows.Controls (runtime, SDK and Toolkit controls that 004/006 use):
// content and children keep the element tree; nothing is templated, measured or rendered.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Data;
using System.Windows.Media;

namespace System.Windows.Controls
{
	/// <summary>
	/// Keeps only the element tree: content, children, headers and templates attach and detach
	/// elements through AddVisualChild and RemoveVisualChild, and nothing is measured or rendered.
	/// ApplyTemplate here adds the template's tree again on each call and returns true, whereas
	/// Silverlight builds it once and returns false on later calls.
	/// </summary>
	public class Control : FrameworkElement
	{
		public ControlTemplate Template { get; set; }

		/// <summary>Builds the template's element tree (its factory) under the control, as the plug-in's layout does.</summary>
		public bool ApplyTemplate()
		{
			if (Template == null)
				return false;
			AddVisualChild(Template.LoadContent() as UIElement);
			OnApplyTemplate();
			return true;
		}
	}

	public sealed class ControlTemplate : FrameworkTemplate
	{
		public Type TargetType { get; set; }
	}

	public class UserControl : Control
	{
		private UIElement m_Content;

		public UIElement Content
		{
			get { return m_Content; }
			set
			{
				RemoveVisualChild(m_Content);
				m_Content = value;
				AddVisualChild(value);
			}
		}
	}

	public class ContentControl : Control
	{
		public static readonly DependencyProperty ContentProperty =
			DependencyProperty.Register("Content", typeof(object), typeof(ContentControl), new PropertyMetadata(null));

		public object Content
		{
			get { return GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public DataTemplate ContentTemplate { get; set; }

		internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
		{
			if (dp == ContentProperty)
			{
				RemoveVisualChild(oldValue as UIElement);
				AddVisualChild(newValue as UIElement);
			}
		}
	}

	public class ContentPresenter : FrameworkElement
	{
		public static readonly DependencyProperty ContentProperty =
			DependencyProperty.Register("Content", typeof(object), typeof(ContentPresenter), new PropertyMetadata(null));

		public object Content
		{
			get { return GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public DataTemplate ContentTemplate { get; set; }

		internal override void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
		{
			if (dp == ContentProperty)
			{
				RemoveVisualChild(oldValue as UIElement);
				AddVisualChild(newValue as UIElement);
			}
		}
	}

	public sealed class UIElementCollection : Collection<UIElement>
	{
		private readonly UIElement m_Owner;

		internal UIElementCollection(UIElement owner)
		{
			m_Owner = owner;
		}

		protected override void InsertItem(int index, UIElement item)
		{
			base.InsertItem(index, item);
			m_Owner.AddVisualChild(item);
		}

		protected override void RemoveItem(int index)
		{
			m_Owner.RemoveVisualChild(this[index]);
			base.RemoveItem(index);
		}

		protected override void SetItem(int index, UIElement item)
		{
			m_Owner.RemoveVisualChild(this[index]);
			base.SetItem(index, item);
			m_Owner.AddVisualChild(item);
		}

		protected override void ClearItems()
		{
			foreach (UIElement child in this)
				m_Owner.RemoveVisualChild(child);
			base.ClearItems();
		}
	}

	public abstract class Panel : FrameworkElement
	{
		protected Panel()
		{
			Children = new UIElementCollection(this);
		}

		public UIElementCollection Children { get; }
	}

	public class Grid : Panel
	{
		public static readonly DependencyProperty RowProperty =
			DependencyProperty.RegisterAttached("Row", typeof(int), typeof(Grid), new PropertyMetadata(0));
		public static readonly DependencyProperty ColumnProperty =
			DependencyProperty.RegisterAttached("Column", typeof(int), typeof(Grid), new PropertyMetadata(0));

		public RowDefinitionCollection RowDefinitions { get; } = new RowDefinitionCollection();
		public ColumnDefinitionCollection ColumnDefinitions { get; } = new ColumnDefinitionCollection();

		public static void SetRow(FrameworkElement element, int value) { element.SetValue(RowProperty, value); }
		public static int GetRow(FrameworkElement element) { return (int)element.GetValue(RowProperty); }
		public static void SetColumn(FrameworkElement element, int value) { element.SetValue(ColumnProperty, value); }
		public static int GetColumn(FrameworkElement element) { return (int)element.GetValue(ColumnProperty); }
	}

	public class StackPanel : Panel
	{
	}

	/// <summary>Star-sized: the rows or columns share the grid evenly.</summary>
	public sealed class RowDefinition : DependencyObject
	{
	}

	public sealed class ColumnDefinition : DependencyObject
	{
	}

	public sealed class RowDefinitionCollection : Collection<RowDefinition> { }
	public sealed class ColumnDefinitionCollection : Collection<ColumnDefinition> { }

	public class TextBox : Control
	{
		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty));

		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
	}

	public sealed class PasswordBox : Control
	{
		public static readonly DependencyProperty PasswordProperty =
			DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata(string.Empty));

		public string Password
		{
			get { return (string)GetValue(PasswordProperty); }
			set { SetValue(PasswordProperty, value); }
		}
	}

	public class Button : Primitives.ButtonBase
	{
	}

	public class HyperlinkButton : Primitives.ButtonBase
	{
	}

	public class CheckBox : Primitives.ToggleButton
	{
	}

	public class Slider : Primitives.RangeBase
	{
	}

	public class ItemCollection : ObservableCollection<object>
	{
	}

	public class ItemsControl : Control
	{
		public ItemCollection Items { get; } = new ItemCollection();
		public DataTemplate ItemTemplate { get; set; }
		public string DisplayMemberPath { get; set; }

		/// <summary>
		/// No method here calls these overrides, so adding to Items creates no containers, unlike
		/// Silverlight, which wraps each item through them.
		/// </summary>
		protected virtual DependencyObject GetContainerForItemOverride() { return new ContentPresenter(); }
		protected virtual bool IsItemItsOwnContainerOverride(object item) { return item is UIElement; }
		protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item) { }
		protected virtual void ClearContainerForItemOverride(DependencyObject element, object item) { }
	}

	public sealed class ItemsPresenter : FrameworkElement
	{
	}

	public class HeaderedItemsControl : ItemsControl
	{
		private object m_Header;

		/// <summary>An element given as the header is placed in the tree (the template presents it).</summary>
		public object Header
		{
			get { return m_Header; }
			set
			{
				RemoveVisualChild(m_Header as UIElement);
				m_Header = value;
				AddVisualChild(value as UIElement);
			}
		}
	}

	public class TreeViewItem : HeaderedItemsControl
	{
		public static readonly DependencyProperty IsExpandedProperty =
			DependencyProperty.Register("IsExpanded", typeof(bool), typeof(TreeViewItem), new PropertyMetadata(false));

		public bool IsExpanded
		{
			get { return (bool)GetValue(IsExpandedProperty); }
			set { SetValue(IsExpandedProperty, value); }
		}
	}

	public class ListBox : Primitives.Selector
	{
	}

	public class ListBoxItem : ContentControl
	{
	}

	public class ContextMenu : ItemsControl
	{
		public double HorizontalOffset { get; set; }
		public double VerticalOffset { get; set; }
		/// <summary>
		/// Setting IsOpen shows nothing here, unlike the Toolkit's ContextMenu, which opens its
		/// popup.
		/// </summary>
		public bool IsOpen { get; set; }
	}

	public class MenuItem : HeaderedItemsControl
	{
		public event RoutedEventHandler Click;

		/// <summary>Host side: a click on the item.</summary>
		public void RaiseClick()
		{
			if (Click != null)
				Click(this, new RoutedEventArgs { OriginalSource = this });
		}
	}

	public class Separator : Control
	{
	}

	/// <summary>The browser's save dialog: the host answers it through Chooser (null = cancelled).</summary>
	public sealed class SaveFileDialog
	{
		/// <summary>Stand-in only: picks the file path that the user would choose.</summary>
		public static Func<SaveFileDialog, string> Chooser { get; set; }

		private string m_Path;

		public string Filter { get; set; }

		/// <summary>
		/// The host's Chooser decides the answer here, whereas Silverlight throws unless the call
		/// comes from a user-initiated event.
		/// </summary>
		public bool? ShowDialog()
		{
			m_Path = Chooser != null ? Chooser(this) : null;
			return m_Path != null;
		}

		/// <summary>
		/// With no file chosen, File.Create gets null and throws ArgumentNullException, where
		/// Silverlight throws InvalidOperationException.
		/// </summary>
		public Stream OpenFile()
		{
			return File.Create(m_Path);
		}
	}

	public sealed class DataGridCell : ContentControl
	{
	}

	public abstract class DataGridColumn : DependencyObject
	{
		public object Header { get; set; }
		public Visibility Visibility { get; set; }

		protected abstract FrameworkElement GenerateElement(DataGridCell cell, object dataItem);
		protected abstract FrameworkElement GenerateEditingElement(DataGridCell cell, object dataItem);
		protected abstract object PrepareCellForEdit(FrameworkElement editingElement, RoutedEventArgs editingEventArgs);
		protected virtual void CancelCellEdit(FrameworkElement editingElement, object uneditedValue) { }
	}

	public abstract class DataGridBoundColumn : DataGridColumn
	{
		public Binding Binding { get; set; }
	}
}

namespace System.Windows.Controls.Primitives
{
	public abstract class ButtonBase : ContentControl
	{
		public event RoutedEventHandler Click;

		/// <summary>Host side: a click on the button.</summary>
		public void RaiseClick()
		{
			OnClick();
		}

		protected virtual void OnClick()
		{
			if (Click != null)
				Click(this, new RoutedEventArgs { OriginalSource = this });
		}
	}

	/// <summary>
	/// ToggleButton does not override OnClick, so RaiseClick leaves IsChecked unchanged, unlike
	/// Silverlight, where a click toggles it.
	/// </summary>
	public class ToggleButton : ButtonBase
	{
		public static readonly DependencyProperty IsCheckedProperty =
			DependencyProperty.Register("IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false));

		public bool? IsChecked
		{
			get { return (bool?)GetValue(IsCheckedProperty); }
			set { SetValue(IsCheckedProperty, value); }
		}
	}

	/// <summary>
	/// Value is not coerced to a Minimum or Maximum here, unlike Silverlight's RangeBase.
	/// </summary>
	public abstract class RangeBase : Control
	{
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(double), typeof(RangeBase), new PropertyMetadata(0.0));

		public double Value
		{
			get { return (double)GetValue(ValueProperty); }
			set { SetValue(ValueProperty, value); }
		}
	}

	public abstract class Selector : ItemsControl
	{
		public object SelectedItem { get; set; }
	}
}
