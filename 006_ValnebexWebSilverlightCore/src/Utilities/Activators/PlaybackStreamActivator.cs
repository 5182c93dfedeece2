/*
 * Opens a recorded stream for a live device in the video matrix, starting at InitTime and served
 * through a playback site. Activate finds the device in the live tree or asks the base class to
 * load it. StartDevice then builds a PlaybackCamera from the device and adds it to the matrix.
 * PlaybackRoot's site list is only read here, not loaded; when it holds no match, the device's own
 * site name is used instead.
 */
using System;
using System.Windows;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;


namespace Valnebex.Web.Silverlight.Core.Utilities.Activators
{
    public class PlaybackStreamActivator : StreamActivator
    {
        DateTime _initTime;
        bool _bUseARCServer;
        PlaybackRoot _playbackRoot;
        string _sAssistantSite;

        public DateTime InitTime
        {
            get { return _initTime; }
            set { _initTime = value; }
        }

        /// <summary>
        /// When true, the playback site is looked up by AssistantSite instead of by Site.
        /// </summary>
        public bool UseDifferentAssistant
        {
            get { return _bUseARCServer; }
            set { _bUseARCServer = value; }
        }

        public PlaybackRoot PlaybackRoot
        {
            get { return _playbackRoot; }
            set { _playbackRoot = value; }
        }

        public string AssistantSite
        {
            get { return _sAssistantSite; }
            set { _sAssistantSite = value; }
        }

        public override void Activate()
        {
            // This function assumes Live sites and devices are populated
            LiveDevice liveDevice = FindLiveDevice();
            if (liveDevice == null)
                RequestFindLiveDevice();
            else
                StartDevice(liveDevice);
        }

        protected override void OnReplyFindLiveDevice(LiveDevice liveDevice)
        {
            // On null the error has already been reported; the activation ends as failed.
            if (liveDevice != null)
                StartDevice(liveDevice);
            else
                RaiseActivated(false);
        }

        private void StartDevice(LiveDevice liveDevice)
        {
            string sSiteName;
            PlaybackSite playbackSite;
            if (UseDifferentAssistant)
                playbackSite = FindPlaybackSite(AssistantSite);
            else
                playbackSite = FindPlaybackSite(Site);

            // Falls back to the SiteName the base class sets when it loads a site's devices. For
            // example, with no playback site matching Site, AssistantName becomes
            // liveDevice.SiteName.
            if (playbackSite != null)
                sSiteName = playbackSite.Name;
            else
                sSiteName = liveDevice.SiteName;

            /*
            Start stream
            */
            PlaybackCamera playbackCamera;
            VideoMatrix videoMatrix = VisualHelpers.FindElementByName(System.Windows.Application.Current.RootVisual as FrameworkElement, "_videoMatrix") as VideoMatrix;
            playbackCamera = new PlaybackCamera
            {
                AssistantName = sSiteName,
                InitTime = InitTime,
                Name = liveDevice.Name,
                Uri = liveDevice.Uri,
                SiteName = liveDevice.SiteName
            };
            // A negative Rect uses the AddItem overload without a rectangle.
            if (Rect < 0)
                videoMatrix.AddItem(playbackCamera);
            else
                videoMatrix.AddItem(playbackCamera, Rect);
            RaiseActivated(true);
        }

        /// <summary>
        /// Returns the first site whose Name or Uri equals the argument, or null when none does.
        /// </summary>
        private PlaybackSite FindPlaybackSite(string sNameOrUri)
        {
            foreach (PlaybackSite playbackSite in PlaybackRoot.PlaybackSites)
            {
                if (playbackSite.Name.Equals(sNameOrUri) || playbackSite.Uri.Equals(sNameOrUri))
                    return playbackSite;
            }
            return null;
        }
    }
}
