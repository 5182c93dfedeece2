// The code that Silverlight's XAML build generates for App.xaml (obj/App.g.cs). App.xaml declares no
// resources, so there is nothing to load.
namespace Valnebex.Web.Silverlight.Client
{
    public partial class App : System.Windows.Application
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
        }
    }
}
