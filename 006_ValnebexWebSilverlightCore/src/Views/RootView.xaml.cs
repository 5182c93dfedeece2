using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Views
{
    /// <summary>
    /// The root view: shows the application model's current view model (login, main or small
    /// main) with the data template its DataTemplate attribute names.
    /// </summary>
    public partial class RootView : UserControl
    {
        public RootView()
        {
            InitializeComponent();
        }
    }
}
