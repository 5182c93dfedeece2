/*
 * Locates a live device in the site tree held by LiveRoot, matching the site and the device by
 * name or URI through the Site and Device properties, and loads missing parts from the live tree
 * service. FindLiveDevice searches only what is already loaded. When it returns null, a subclass
 * calls RequestFindLiveDevice, which requests the site list, the site's devices, or both in turn.
 * Each reply handler detaches its own handlers, stores the results in LiveRoot, and ends by
 * calling the abstract OnReplyFindLiveDevice with the device, or with null after adding an error.
 * Loading replaces LiveRoot's site list and a site's device list, so anything else reading
 * LiveRoot sees the new data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Streams;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.Controls;
using Valnebex.Web.Silverlight.Core.Actions.Utilities;
using Valnebex.Web.Silverlight.Core.Services.PtzCameraManagement;
using Valnebex.Web.Silverlight.Core.Streams.Utilities;
using Valnebex.Web.Silverlight.Core.Services.LiveTree;
using Valnebex.Web.Silverlight.Core.Localization;


namespace Valnebex.Web.Silverlight.Core.Utilities.Activators
{
    public abstract class StreamActivator : Activator
    {
        string _site;
        string _device;
        LiveRoot _liveRoot;
        int _nRect;


        public string Site
        {
            get { return _site; }
            set { _site = value; }
        }

        public string Device
        {
            get { return _device; }
            set { _device = value; }
        }

        public LiveRoot LiveRoot
        {
            get { return _liveRoot; }
            set { _liveRoot = value; }
        }

        /// <summary>
        /// Target matrix rectangle for the subclasses' AddItem calls; a negative value selects the
        /// overload without a rectangle.
        /// </summary>
        public int Rect
        {
            get { return _nRect; }
            set { _nRect = value; }
        }

        // This function assumes Live sites and devices are populated.
        protected LiveDevice FindLiveDevice()
        {
            // Returns null whether the site or the device is missing, so the caller cannot tell
            // which step failed.
            LiveSite liveSite = FindLiveSite();
            if (liveSite == null)
                return null;

            LiveDevice liveDevice = FindDevice(liveSite);
            if (liveDevice == null)
                return null;

            return liveDevice;
        }

        protected void RequestFindLiveDevice()
        {
            // Loads only what is missing: the whole site list when the site is unknown, otherwise
            // just that site's devices. When both are found, nothing is requested and
            // OnReplyFindLiveDevice is never called; the subclasses here call this only after
            // FindLiveDevice returned null.
            LiveSite liveSite = FindLiveSite();
            if (liveSite == null)
            {
                GetListOfSites();
            }
            else
            {
                LiveDevice liveDevice = FindDevice(liveSite);
                if (liveDevice == null)
                {
                    GetSiteDevices(liveSite);
                }
            }
        }

        private LiveSite FindLiveSite()
        {
            foreach (LiveSite liveSite in LiveRoot.LiveTreeSites)
            {
                if (liveSite.Name.Equals(Site) || liveSite.Uri.Equals(Site))
                    return liveSite;
            }
            return null;              
        }

        private LiveSite FindLiveSite(ulong nSiteId)
        {
            // Used with the SiteId carried by a devices reply; ids are assigned in
            // HandleGetListOfSites starting at 1.
            foreach (LiveSite liveSite in LiveRoot.LiveTreeSites)
            {
                if (liveSite.Id == nSiteId)
                    return liveSite;
            }
            return null;
        }

        private LiveDevice FindDevice(LiveSite liveSite)
        {
            foreach (LiveDevice liveDevice in liveSite.Devices)
            {
                if (liveDevice.Name.Equals(Device) || liveDevice.Uri.Equals(Device))
                    return liveDevice;
            }
            return null;
        }

        private void GetListOfSites()
        {
            LiveTreeService.RequestSitesCompleted +=
                new EventHandler<RequestLiveSitesAsyncEventArgs>(LiveTreeService_RequestSitesCompleted);
            // RequestFailed is shared with the devices request. Each phase attaches its own
            // failure handler and removes it on reply, so a failure reaches the phase that is in
            // flight.
            LiveTreeService.RequestFailed +=
                new EventHandler<RequestFailedEventArgs>(LiveTreeService_RequestSitesFailed);
            AddOperation(LocalizationManager.Instance.LoadString("LoadingSites"));
            LiveTreeService.RequestSitesAsynchronous("");
        }

        private void LiveTreeService_RequestSitesFailed(object sender, RequestFailedEventArgs e)
        {
            HandleGetListOfSites(false, null);
        }

        private void LiveTreeService_RequestSitesCompleted(object sender, RequestLiveSitesAsyncEventArgs e)
        {
            HandleGetListOfSites(true, e.Sites);
        }

        private void HandleGetListOfSites(bool bSuccess, LiveSiteCollection sites)
        {
            // Ends the loading-sites operation added by GetListOfSites, whichever way the request
            // finished.
            RemoveOperation();
            LiveTreeService.RequestFailed -=
                new EventHandler<RequestFailedEventArgs>(LiveTreeService_RequestSitesFailed);
            LiveTreeService.RequestSitesCompleted -=
                new EventHandler<RequestLiveSitesAsyncEventArgs>(LiveTreeService_RequestSitesCompleted);

            if (!bSuccess)
            {
                AddError(LocalizationManager.Instance.LoadString("FailedLoadingListOfSites"));
                OnReplyFindLiveDevice(null);
            }
            else
            {
                // Each site gets a 1-based Id from its position before it is added, so three sites
                // get 1, 2 and 3; the old sites and their devices are dropped with the old list.
                LiveRoot.LiveTreeSites.Clear();
                foreach (LiveSite liveSite in sites)
                {
                    liveSite.Id = (ulong)LiveRoot.LiveTreeSites.Count + 1;
                    LiveRoot.LiveTreeSites.Add(liveSite);
                }

                // Get devices of site
                LiveSite liveSiteToSearch = FindLiveSite();
                if (liveSiteToSearch == null)
                {
                    AddError(LocalizationManager.Instance.LoadString("FailedFindSite", Site));
                    OnReplyFindLiveDevice(null);
                }
                else
                    GetSiteDevices(liveSiteToSearch);
            }
        }

        private void GetSiteDevices(LiveSite liveSite)
        {
            LiveTreeService.RequestDevicesCompleted +=
                new EventHandler<RequestLiveSiteDevicesAsyncEventArgs>(LiveTreeService_RequestDevicesCompleted);
            LiveTreeService.RequestFailed +=
                new EventHandler<RequestFailedEventArgs>(LiveTreeService_RequestDevicesFailed);
            // The reply's SiteId is matched back to this site through FindLiveSite(ulong).
            LiveTreeService.RequestSiteDevicesAsynchronous(liveSite.Uri, liveSite.Id);
            AddOperation(LocalizationManager.Instance.LoadString("LoadingDevices", liveSite.Name));
        }

        private void LiveTreeService_RequestDevicesFailed(object sender, RequestFailedEventArgs e)
        {
            // Failure carries no site id; 0 matches no site because ids start at 1, and this path
            // returns before the lookup result is used.
            HandleOpenedSite(false, 0, null);
        }

        private void LiveTreeService_RequestDevicesCompleted(object sender, RequestLiveSiteDevicesAsyncEventArgs e)
        {
            HandleOpenedSite(true, e.SiteId, e.Devices);
        }

        private void HandleOpenedSite(bool bSuccess, ulong nSiteId, LiveDeviceCollection devices)
        {
            RemoveOperation();
            LiveTreeService.RequestDevicesCompleted -=
                new EventHandler<RequestLiveSiteDevicesAsyncEventArgs>(LiveTreeService_RequestDevicesCompleted);
            LiveTreeService.RequestFailed -=
                new EventHandler<RequestFailedEventArgs>(LiveTreeService_RequestDevicesFailed);

            LiveSite liveSite = FindLiveSite(nSiteId);

            if (bSuccess)
            {
                // Populate cammera tree with devices
                if (liveSite != null)
                {
                    // The site's devices are replaced, and each one gets the site's name as
                    // SiteName, which PlaybackStreamActivator uses as its fallback assistant name.
                    liveSite.Devices.Clear();
                    for (int i = 0; i < devices.Count; i++)
                    {
                        LiveDevice liveDevice = devices[i];
                        liveDevice.SiteName = liveSite.Name;
                        liveSite.Devices.Add(liveDevice);
                    }
                }
            }
            else
            {
                AddError(LocalizationManager.Instance.LoadString("FailedConnectToSite", Site));
                OnReplyFindLiveDevice(null);
                return;
            }

            // A successful reply whose SiteId matches no loaded site ends as FailedFindSite.
            if (liveSite == null)
            {
                AddError(LocalizationManager.Instance.LoadString("FailedFindSite", Site));
                OnReplyFindLiveDevice(null);
                return;
            }
            LiveDevice liveDeviceToFind = FindDevice(liveSite);
            if (liveDeviceToFind == null)
            {
                AddError(LocalizationManager.Instance.LoadString("FailedFindDevice", Device, liveSite.Name));
                OnReplyFindLiveDevice(null);
            }
            else
                OnReplyFindLiveDevice(liveDeviceToFind);
        }

        /// <summary>
        /// Called once at the end of each lookup chain, with the found device or with null after an
        /// error has been added.
        /// </summary>
        protected abstract void OnReplyFindLiveDevice(LiveDevice liveDevice);
    }
}
