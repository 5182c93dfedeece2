/*
 * Picks the control template that draws a live tree device, chosen by the device's runtime type.
 * The key is looked up in the application's resources and, failing that, in their merged
 * dictionaries, searched depth first.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    public class LiveTreeTemplateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only exact types match, so a subclass of any of these three types yields null.
            if (value.GetType() == typeof(LivePtzCamera))
                return FindResource(Application.Current.Resources, "LiveTreePtzCameraControlTemplate");
            else if (value.GetType() == typeof(LiveSimpleCamera))
                return FindResource(Application.Current.Resources, "LiveTreeCameraControlTemplate");
            else if (value.GetType() == typeof(LiveMicrophone))
                return FindResource(Application.Current.Resources, "LiveTreeMicrophoneControlTemplate");
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Checks this dictionary first, then each merged dictionary in order, recursing into
        /// nested merged dictionaries; the first non-null hit wins.
        /// </summary>
        private object FindResource(ResourceDictionary resourceDictionary, object key)
        {
            if (resourceDictionary == null)
                return null;


            if (resourceDictionary.Contains(key))
                return resourceDictionary[key];

            foreach (ResourceDictionary mergedResource in resourceDictionary.MergedDictionaries)
            {
                object result = FindResource(mergedResource, key);
                // A key stored with a null value counts as not found, so the search goes on to the
                // next merged dictionary.
                if (result != null)
                    return result;
            }

            return null;
        }
    }
}
