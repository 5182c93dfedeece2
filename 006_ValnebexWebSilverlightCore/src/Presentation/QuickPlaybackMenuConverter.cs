using System;
using System.Windows.Data;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;

namespace Valnebex.Web.Silverlight.Core.Presentation
{
    /// <summary>
    /// The menu a video tile opens (ContextMenuBehavior's MenuConverter): the quick playback menu
    /// for the tile's camera, null for other devices.
    /// </summary>
    public class QuickPlaybackMenuConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (!(value is LiveCamera) && !(value is PlaybackCamera))
                return null;
            return new QuickPlaybackMenu { DataContext = value, Device = value };
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
