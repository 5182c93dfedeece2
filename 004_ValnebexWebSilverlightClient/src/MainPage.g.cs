// The code that Silverlight's XAML build generates for MainPage.xaml (obj/MainPage.g.cs), with the tree
// that MainPage.xaml declares (a UserControl holding the Grid LayoutRoot) built here, as no XAML is loaded.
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
            this.Content = new System.Windows.Controls.Grid() { Name = "LayoutRoot" };
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
        }
    }
}
