// The code that Silverlight's XAML build generates for RootView.xaml (obj/RootView.g.cs), with the tree
// that RootView.xaml declares built here, as no XAML is loaded: the ContentControl whose content is the
// application model's current view model (its template comes from the resources the plug-in loads).
using System.Windows.Controls;
using System.Windows.Data;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Presentation;

namespace Valnebex.Web.Silverlight.Core.Views
{
    public partial class RootView : UserControl
    {
        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            this.Resources.Add("DataProvider", new DataProvider());
            this.Resources.Add("DataTemplateConverter", new DataTemplateConverter());
            ContentControl content = new ContentControl();
            content.DataContext = ((DataProvider)this.Resources["DataProvider"]).Data;
            content.SetBinding(ContentControl.ContentProperty, new Binding("CurrentMasterViewModel"));
            this.Content = content;
        }
    }
}
