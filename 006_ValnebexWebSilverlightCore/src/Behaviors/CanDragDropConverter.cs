/*
 * Converts any object into a bool that is true when its runtime type carries
 * CanDragDropDeviceAttribute with CanDragDrop set, for use as a one-way binding converter.
 */
using System;
using System.Windows.Data;
using System.Reflection;

namespace Valnebex.Web.Silverlight.Core.Behaviors
{
    public class CanDragDropConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool canDragDrop = false;
            // A null value gives false, as does a type without the attribute.
            if (value == null)
            {
                return canDragDrop;
            }
            // The attribute is declared with Inherited = false, so a subclass of a marked class
            // gives false unless it is marked itself.
            CanDragDropDeviceAttribute attribute = (CanDragDropDeviceAttribute)Attribute.GetCustomAttribute(
                value.GetType(), typeof(CanDragDropDeviceAttribute));
            if (attribute != null)
            {
                canDragDrop = attribute.CanDragDrop;
            }
            return canDragDrop;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }

    // Define a custom attribute.
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class CanDragDropDeviceAttribute : Attribute
    {
        readonly bool canDragDrop;
        public CanDragDropDeviceAttribute(bool canDragDrop)
        {
            this.canDragDrop = canDragDrop;
        }

        public bool CanDragDrop
        {
            get
            {
                return canDragDrop;
            }
        }

        public int NamedInt { get; set; }
    }
}
