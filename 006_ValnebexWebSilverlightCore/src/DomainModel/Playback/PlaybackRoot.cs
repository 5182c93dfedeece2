namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    /// <summary>
    /// The root node of the playback tree; its playback sites are loaded when it is expanded.
    /// </summary>
    public class PlaybackRoot : System.ComponentModel.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private readonly PlaybackSiteCollection _playbackSites = new PlaybackSiteCollection();

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public PlaybackSiteCollection PlaybackSites
        {
            get { return _playbackSites; }
        }
    }
}
