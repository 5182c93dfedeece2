/*
 * Looks up a playback site by its name or URI. RequestFindPlaybackSite stores the reply handler,
 * subscribes to the static PlaybackTreeService events and starts the asynchronous request.
 * Whichever of the completed or failed events fires next calls HandleGetPlaybackSites. That method
 * removes both subscriptions, then calls the handler with the first site that matches, or with
 * null. Site must be set before the request starts.
 */
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;

namespace Valnebex.Web.Silverlight.Core.Utilities.Search
{
    public class PlaybackSearch
    {
        public delegate void PlaybackSearchCompletedEventHandler(PlaybackSite playbackSite);
        private PlaybackSearchCompletedEventHandler _handler;

        private string _siteName;

        public string Site
        {
            get { return _siteName; }
            set { _siteName = value; }
        }

        public void RequestFindPlaybackSite(PlaybackSearchCompletedEventHandler replyHandler)
        {
            _handler = replyHandler;
            // Both handlers are removed again in HandleGetPlaybackSites, so once the service
            // reports back, no subscription is left behind.
            PlaybackTreeService.RequestFailed += PlaybackTreeService_RequestFailed;
            PlaybackTreeService.RequestPlaybackSitesCompleted += PlaybackTreeService_RequestPlaybackSitesCompleted;
            PlaybackTreeService.RequestPlaybackSitesAsynchronous();
        }

        void PlaybackTreeService_RequestPlaybackSitesCompleted(object sender, Services.PlaybackTree.RequestPlaybackTreeSitesAsyncEventArgs e)
        {
            HandleGetPlaybackSites(true, e.PlaybackSites);
        }

        void PlaybackTreeService_RequestFailed(object sender, Services.RequestFailedEventArgs e)
        {
            // Failure passes null sites, so the reply handler receives null.
            HandleGetPlaybackSites(false, null);
        }

        private void HandleGetPlaybackSites(bool bResult, PlaybackSiteCollection playbackSites)
        {
            PlaybackTreeService.RequestFailed -= PlaybackTreeService_RequestFailed;
            PlaybackTreeService.RequestPlaybackSitesCompleted -= PlaybackTreeService_RequestPlaybackSitesCompleted;
            // If we have the sites, we need to look for the _site within them.
            if (playbackSites != null)
            {
                // We should have the playback sites.
                foreach (PlaybackSite site in playbackSites)
                {
                    // The first site whose Name or Uri equals Site wins; later matches are never
                    // reached.
                    if (site.Name.Equals(Site)
                        || site.Uri.Equals(Site))
                    {
                        if (_handler != null)
                            _handler(site);
                        return;
                    }
                }
            }

            // Reached on failure or when no site matches.
            if (_handler != null)
                _handler(null);            
        }
    }
}
