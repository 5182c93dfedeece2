/*
 * Loads the list of playback sites when the control is loaded and exposes it through the
 * PlaybackSites dependency property. OnLoaded subscribes to PlaybackTreeService's completion event
 * before starting the asynchronous request. The handler is therefore in place before the reply can
 * arrive.
 */
using System.Windows;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;
using System;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class PlaybackTimeSelectionController : DeviceController
    {
        /// <summary>
        /// This owner type for the registration below hides the base class's field of the same
        /// name.
        /// </summary>
        static Type s_thisType = typeof(PlaybackTimeSelectionController);
        public static readonly DependencyProperty PlaybackSitesProperty =
            DependencyProperty.Register("PlaybackSites", typeof(Valnebex.Web.Silverlight.Core.DomainModel.PlaybackSiteCollection), s_thisType, new PropertyMetadata(null));
        public PlaybackSiteCollection PlaybackSites 
        {
            get { 
                return (PlaybackSiteCollection) GetValue(PlaybackSitesProperty); }
            set { SetValue(PlaybackSitesProperty, value); }
        }
        public PlaybackTimeSelectionController()
        {
            Loaded += new RoutedEventHandler(OnLoaded);
        }

        /// <summary>
        /// Subscribing before calling the request matters: if the service completes quickly, a
        /// later subscription would miss the result.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            PlaybackTreeService.RequestPlaybackSitesCompleted +=
                new EventHandler<RequestPlaybackTreeSitesAsyncEventArgs>(OnRequestPlaybackSitesCompleted);
            PlaybackTreeService.RequestPlaybackSitesAsynchronous();
        }

        /// <summary>
        /// The collection is replaced as a whole, so anything bound to PlaybackSites sees the new
        /// instance.
        /// </summary>
        void OnRequestPlaybackSitesCompleted(object sender, RequestPlaybackTreeSitesAsyncEventArgs e)
        {
            PlaybackSites = e.PlaybackSites;
        }
    }
}
