using System;
using System.Globalization;
using System.Windows.Data;
using Valnebex.Web.Silverlight.Core.DomainModel.Alarms;
using Valnebex.Web.Silverlight.Core.Localization;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    /// <summary>
    /// Converts an alarm type to the text shown for it; a type without its own text is shown by
    /// its name.
    /// </summary>
    public class FriendlyNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is AlarmType))
                return value;
            string name = value.ToString();
            string text = LocalizationManager.Instance.LoadString(name);
            return string.IsNullOrEmpty(text) ? name : text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
