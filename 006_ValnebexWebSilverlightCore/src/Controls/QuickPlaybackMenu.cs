/*
 * Builds a context menu of fixed rewind intervals: a disabled caption, a separator, then eight
 * entries whose Tag holds a span in seconds, from 10 up to 3600. Headers come from
 * LocalizationManager by resource key. Choosing an entry hands its seconds, the menu's DataContext
 * and the menu itself to a new QuickPlaybackActivator.
 */
using System.Windows;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Actions;
using Valnebex.Web.Silverlight.Core.Localization;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class QuickPlaybackMenu : ContextMenu
    {
        private object _device;

        public object Device
        {
            get { return _device; }
            set { _device = value; }
        }
        
        public QuickPlaybackMenu()
        {
            this.Items.Add(this.CreateMenuItem("QuickPlayback"));
            this.Items.Add(new Separator());
            this.Items.Add(this.CreateMenuItem("SecondsBack10", 10));
            this.Items.Add(this.CreateMenuItem("SecondsBack30", 30));
            this.Items.Add(this.CreateMenuItem("MinutesBack1", 60));
            this.Items.Add(this.CreateMenuItem("MinutesBack2", 120));
            this.Items.Add(this.CreateMenuItem("MinutesBack5", 300));
            this.Items.Add(this.CreateMenuItem("MinutesBack10", 600));
            this.Items.Add(this.CreateMenuItem("MinutesBack30", 1800));
            this.Items.Add(this.CreateMenuItem("MinutesBack60", 3600));
        }

        /// <summary>
        /// Caption-only overload: no Tag and no Click handler, and disabled so it cannot be chosen.
        /// </summary>
        private MenuItem CreateMenuItem(string header)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Header = LocalizationManager.Instance.LoadString(header);
            menuItem.IsEnabled = false;
            return menuItem;
        }

        private MenuItem CreateMenuItem(string header, object tag)
        {
            MenuItem menuItem = new MenuItem();
            menuItem.Header = LocalizationManager.Instance.LoadString(header);
            menuItem.Tag = tag;
            menuItem.Click += new RoutedEventHandler(this.OnMenuItemClick);
            return menuItem;
        }

        private void OnMenuItemClick(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            // Unboxes the int stored by the two-argument CreateMenuItem; only those items get this
            // Click handler, so Tag here holds a boxed int.
            int seconds = (int)item.Tag;
            
            QuickPlaybackActivator activator = new QuickPlaybackActivator();
            activator.Activate(seconds, this.DataContext, this);
        }
    }
}
