using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    /// <summary>
    /// Custom VideoListBoxItem. This control is a custom list box item for the
    /// custom VideoListBox control which arranges its items into a grid.
    /// </summary>
    public class VideoListBoxItem : ListBoxItem
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public VideoListBoxItem()
        {
            // Points the control at its own default style, so its look can be set apart from an
            // ordinary ListBoxItem.
            DefaultStyleKey = typeof(VideoListBoxItem);            
        }
    }
}
