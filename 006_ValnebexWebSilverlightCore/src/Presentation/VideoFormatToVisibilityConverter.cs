/*
 * Turns a bound VideoFormat into Visible only when it equals the format named by the string
 * converter parameter, and Collapsed otherwise.
 */
using System;
using System.Windows.Data;
using System.Windows;
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    public class VideoFormatToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isValid = false;

            var videoFormat = (VideoFormat)value;
            // The parameter must be a string or null; matching is case sensitive, so "jpeg" or
            // null falls to default.
            var parameterString = (string)parameter;

            switch (parameterString)
            {
                case "JPEG":
                isValid = videoFormat == VideoFormat.JPEG;
                    break;
                case "MPEG":
                isValid = videoFormat == VideoFormat.MPEG;
                    break;
                case "H264":
                isValid = videoFormat == VideoFormat.H264;
                    break;
                default:
                isValid = false;
                    break;
            }

            // Example: value H264 with parameter "H264" gives Visible; with "MPEG" gives
            // Collapsed.
            return isValid ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
