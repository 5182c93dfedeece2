/*
 * Maps a VideoFormat to a presenter control template key. When the converter parameter is a
 * DependencyObject, the key is resolved from the visual tree above it; otherwise it comes from the
 * application's resources.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using Valnebex.Web.Silverlight.Core.DomainModel;
using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    public class VideoFormatToVideoPresenterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string key;

            // The value must be a boxed VideoFormat; MPEG shares the H264 template, and any
            // unlisted format gets the empty template.
            switch ((VideoFormat)value)
            {
                case VideoFormat.H264:
                    key = "H264VideoPresenterControlTemplate";
                    break;
                case VideoFormat.JPEG:
                    key = "JpegVideoPresenterControlTemplate";
                    break;
                case VideoFormat.MPEG:
                    key = "H264VideoPresenterControlTemplate";
                    break;
                default:
                    key = "EmptyVideoPresenterControlTemplate";
                    break;
            }


            // With an element given, the search climbs parents until the root and never falls back
            // to application resources, so a key absent from every ancestor returns null.
            if (parameter is DependencyObject)
            {
                DependencyObject dependencyObject = parameter as DependencyObject;

                while (dependencyObject != null)
                {
                    FrameworkElement containerElement = dependencyObject as FrameworkElement;
                    if ((containerElement != null) && (containerElement.Resources[key] != null))
                    {
                        return containerElement.Resources[key];
                    }

                    // Nodes that are not FrameworkElements have no Resources to check but are
                    // still climbed through.
                    dependencyObject = System.Windows.Media.VisualTreeHelper.GetParent(dependencyObject);
                }

                return null;
            }

            return Application.Current.Resources[key];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
