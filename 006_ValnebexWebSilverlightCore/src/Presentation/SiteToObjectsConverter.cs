using System;
using System.Windows.Data;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using System.Collections.Generic;
using System.Linq;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    public class SiteToObjectsConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // if the value is a site, then convert it, else just return the same value unconverted.

            if (value is LiveSite)
            {
                // Only sites are expanded, and any other item passes through unchanged so the same
                // binding works for it.
                return GetItemsForView((LiveSite)value);
            }
            else return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        private List<LiveDevice> GetItemsForView(LiveSite site)
        {
            // Keeps LiveCamera and its subclasses only. The list is a snapshot, so later changes
            // to site.Devices are not reflected.
            return site.Devices.Where(d => d is LiveCamera).ToList(); // this is doing a ToList because i feel safer to do
            // it this way than to return Enumerator from the Where query. who knows what might happen in the future.
        }
    }
}
