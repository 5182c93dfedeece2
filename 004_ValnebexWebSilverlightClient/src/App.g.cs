// The code that Silverlight's XAML build generates for App.xaml (obj/App.g.cs). Its merged dictionary
// (006's Views/Templates.xaml) is XAML that only the plug-in loads, so there is nothing to load here.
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
