using System;
using System.Windows;
using System.Windows.Data;
using Valnebex.Web.Silverlight.Core.Utilities;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    /// <summary>
    /// Gives the DataTemplate that shows an object: the application resource named by its
    /// DataTemplate attribute, or by its ControllerDataTemplate attribute when the parameter is
    /// "Controller". Null when the type names none.
    /// </summary>
    public class DataTemplateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;

            string key = null;
            if ("Controller".Equals(parameter))
            {
                object[] attributes = value.GetType().GetCustomAttributes(typeof(ControllerDataTemplateAttribute), true);
                if (attributes.Length > 0)
                    key = ((ControllerDataTemplateAttribute)attributes[0]).TemplateName;
            }
            else
            {
                object[] attributes = value.GetType().GetCustomAttributes(typeof(DataTemplateAttribute), true);
                if (attributes.Length > 0)
                    key = ((DataTemplateAttribute)attributes[0]).TemplateName;
            }

            if (key == null || Application.Current == null)
                return null;
            return ResourceLookup.FindResource(Application.Current.Resources, key) as DataTemplate;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
