// Stand-in for Silverlight's System.Windows.Data: a binding reads its path from the source (Source, or
// the target's DataContext) when set, follows INotifyPropertyChanged, and UpdateSource writes back.
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace System.Windows.Data
{
	public interface IValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	public enum BindingMode { OneWay, OneTime, TwoWay }

	public class PropertyPath
	{
		public PropertyPath(string path) { Path = path; }
		public string Path { get; }
	}

	public class Binding
	{
		public Binding() { }
		public Binding(string path) { Path = new PropertyPath(path); }

		public PropertyPath Path { get; set; }
		public object Source { get; set; }
		public BindingMode Mode { get; set; }
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		public bool ValidatesOnExceptions { get; set; }
		public bool NotifyOnValidationError { get; set; }
	}

	public sealed class BindingExpression
	{
		private readonly DependencyObject m_Target;
		private readonly DependencyProperty m_Property;
		private INotifyPropertyChanged m_Observed;

		internal BindingExpression(DependencyObject target, DependencyProperty property, Binding binding)
		{
			m_Target = target;
			m_Property = property;
			ParentBinding = binding;
		}

		public Binding ParentBinding { get; }

		private object Source
		{
			get
			{
				if (ParentBinding.Source != null)
					return ParentBinding.Source;
				FrameworkElement fe = m_Target as FrameworkElement;
				return fe != null ? fe.DataContext : null;
			}
		}

		private PropertyInfo SourceProperty(object source)
		{
			if (source == null || ParentBinding.Path == null || string.IsNullOrEmpty(ParentBinding.Path.Path))
				return null;
			// Only a single property name is looked up on the source, so a dotted or indexed path
			// finds no property here and the whole source becomes the value; Silverlight follows
			// each step of the path.
			return source.GetType().GetProperty(ParentBinding.Path.Path);
		}

		internal void UpdateTarget()
		{
			object source = Source;
			if (!ReferenceEquals(source, m_Observed))
			{
				if (m_Observed != null)
					m_Observed.PropertyChanged -= OnSourceChanged;
				// Mode is never read, so a OneTime binding still follows change notifications; in
				// Silverlight it does not.
				m_Observed = source as INotifyPropertyChanged;
				if (m_Observed != null)
					m_Observed.PropertyChanged += OnSourceChanged;
			}
			PropertyInfo property = SourceProperty(source);
			object value = property != null ? property.GetValue(source, null) : source;
			if (ParentBinding.Converter != null)
				value = ParentBinding.Converter.Convert(value, m_Property.PropertyType, ParentBinding.ConverterParameter, CultureInfo.CurrentCulture);
			m_Target.SetValue(m_Property, value);
		}

		private void OnSourceChanged(object sender, PropertyChangedEventArgs e)
		{
			if (ParentBinding.Path != null && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == ParentBinding.Path.Path))
				UpdateTarget();
		}

		/// <summary>Writes the target's value into the source property.</summary>
		public void UpdateSource()
		{
			object source = Source;
			PropertyInfo property = SourceProperty(source);
			if (property == null || !property.CanWrite)
				return;
			object value = m_Target.GetValue(m_Property);
			if (ParentBinding.Converter != null)
				value = ParentBinding.Converter.ConvertBack(value, property.PropertyType, ParentBinding.ConverterParameter, CultureInfo.CurrentCulture);
			property.SetValue(source, value, null);
		}
	}

	public static class BindingOperations
	{
		public static BindingExpression SetBinding(DependencyObject target, DependencyProperty dp, Binding binding)
		{
			var expression = new BindingExpression(target, dp, binding);
			target.m_Bindings[dp] = expression;
			expression.UpdateTarget();
			return expression;
		}
	}
}
