namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    /// <summary>
    /// The root node of the live tree; its sites are loaded at login.
    /// </summary>
    public class LiveRoot : System.ComponentModel.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private readonly LiveSiteCollection _liveTreeSites = new LiveSiteCollection();

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public LiveSiteCollection LiveTreeSites
        {
            get { return _liveTreeSites; }
        }
    }
}
