/*
 * Loads the list of playback sites from the playback tree service into PlaybackRoot and reports
 * the outcome through RaiseActivated. Activate subscribes to the completed and failed events,
 * starts the request and shows a loading operation. Whichever event arrives ends in
 * HandleGetPlaybackSites, which detaches both handlers, removes the operation and reports success
 * or failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services;


namespace Valnebex.Web.Silverlight.Core.Utilities.Activators
{
    public class PlaybackSitesActivator : Activator
    {
        PlaybackRoot _playbackRoot;

        public PlaybackRoot PlaybackRoot
        {
            get { return _playbackRoot; }
            set { _playbackRoot = value; }
        }

        public override void Activate()
        {
            // Handlers are attached before the request starts, so a reply raised during the call
            // is not missed.
            PlaybackTreeService.RequestFailed += 
                new EventHandler<RequestFailedEventArgs>(PlaybackTreeService_RequestFailed);
            PlaybackTreeService.RequestPlaybackSitesCompleted +=
                new EventHandler<RequestPlaybackTreeSitesAsyncEventArgs>(PlaybackTreeService_RequestPlaybackSitesCompleted);
            PlaybackTreeService.RequestPlaybackSitesAsynchronous();
            AddOperation(LocalizationManager.Instance.LoadString("LoadingSites"));
        }

        private void PlaybackTreeService_RequestPlaybackSitesCompleted(object sender, RequestPlaybackTreeSitesAsyncEventArgs e)
        {
            HandleGetPlaybackSites(true, e.PlaybackSites);
        }

        private void PlaybackTreeService_RequestFailed(object sender, RequestFailedEventArgs e)
        {
            HandleGetPlaybackSites(false, null);
        }

        private void HandleGetPlaybackSites(bool bResult, PlaybackSiteCollection playbackSites)
        {
            // Both handlers are removed whichever one fired, so the activator stops listening
            // after a single reply.
            PlaybackTreeService.RequestFailed -=
                new EventHandler<RequestFailedEventArgs>(PlaybackTreeService_RequestFailed);
            PlaybackTreeService.RequestPlaybackSitesCompleted -=
                new EventHandler<RequestPlaybackTreeSitesAsyncEventArgs>(PlaybackTreeService_RequestPlaybackSitesCompleted);

            // On failure the sites are null and PlaybackRoot keeps its previous list; on success
            // the list is cleared and refilled in reply order.
            if (playbackSites != null)
            {
                PlaybackRoot.PlaybackSites.Clear();
                foreach (PlaybackSite playbackSite in playbackSites)
                    PlaybackRoot.PlaybackSites.Add(playbackSite);
            }

            RemoveOperation();
            RaiseActivated(bResult);
        }
    }
}
