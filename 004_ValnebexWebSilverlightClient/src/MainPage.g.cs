// The code that Silverlight's XAML build generates for MainPage.xaml (obj/MainPage.g.cs), with the tree
// that MainPage.xaml declares (a UserControl holding the Grid LayoutRoot with the root view) built here, as no XAML is loaded.
namespace Valnebex.Web.Silverlight.Client
{
    public partial class MainPage : System.Windows.Controls.UserControl
    {
        internal System.Windows.Controls.Grid LayoutRoot;

        private bool _contentLoaded;

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Controls.Grid layoutRoot = new System.Windows.Controls.Grid() { Name = "LayoutRoot" };
            layoutRoot.Children.Add(new Valnebex.Web.Silverlight.Core.Views.RootView());
            this.Content = layoutRoot;
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
        }
    }
}
