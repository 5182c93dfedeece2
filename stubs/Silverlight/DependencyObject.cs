// Stand-in for Silverlight's dependency-property system: values kept per object, defaults from the
// metadata, change callbacks raised when a value changes, and bindings pushed back by UpdateSource.
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows.Threading;

namespace System.Windows
{
	public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

	public class PropertyMetadata
	{
		public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
		public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) : this(null, propertyChangedCallback) { }
		public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
		{
			DefaultValue = defaultValue;
			PropertyChangedCallback = propertyChangedCallback;
		}

		public object DefaultValue { get; }
		public PropertyChangedCallback PropertyChangedCallback { get; }
	}

	public class DependencyProperty
	{
		private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
		{
			Name = name;
			PropertyType = propertyType;
			OwnerType = ownerType;
			Metadata = metadata ?? new PropertyMetadata(null);
		}

		internal string Name { get; }
		internal Type PropertyType { get; }
		internal Type OwnerType { get; }
		internal PropertyMetadata Metadata { get; }

		internal object DefaultValue
		{
			get
			{
				if (Metadata.DefaultValue == null && PropertyType.IsValueType)
					return Activator.CreateInstance(PropertyType);
				return Metadata.DefaultValue;
			}
		}

		public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
		{
			return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
		}

		public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
		{
			return new DependencyProperty(name, propertyType, ownerType, defaultMetadata);
		}
	}

	public sealed class DependencyPropertyChangedEventArgs : EventArgs
	{
		internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
		{
			Property = property;
			OldValue = oldValue;
			NewValue = newValue;
		}

		public DependencyProperty Property { get; }
		public object OldValue { get; }
		public object NewValue { get; }
	}

	public abstract class DependencyObject : DispatcherObject
	{
		private readonly Dictionary<DependencyProperty, object> m_Values = new Dictionary<DependencyProperty, object>();
		internal readonly Dictionary<DependencyProperty, BindingExpression> m_Bindings = new Dictionary<DependencyProperty, BindingExpression>();

		public object GetValue(DependencyProperty dp)
		{
			object value;
			return m_Values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
		}

		public void SetValue(DependencyProperty dp, object value)
		{
			object old = GetValue(dp);
			// A local value leaves the entry in m_Bindings in place and is never written back to a
			// TwoWay source; in Silverlight a local value replaces a OneWay binding and a TwoWay
			// binding pushes the new value to its source.
			m_Values[dp] = value;
			if (!Equals(old, value))
			{
				OnPropertyChanged(dp, old, value);
				if (dp.Metadata.PropertyChangedCallback != null)
					dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, old, value));
			}
		}

		internal virtual void OnPropertyChanged(DependencyProperty dp, object oldValue, object newValue)
		{
		}
	}
}
