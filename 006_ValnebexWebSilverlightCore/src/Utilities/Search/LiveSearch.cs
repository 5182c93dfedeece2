using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Utilities.Search
{
    /// <summary>
    /// Resolves a live device by site and device name or URI, requesting sites and devices from the
    /// server only when they are not already cached in its own LiveRoot.
    /// </summary>
    public class LiveSearch
    {
        public delegate void LiveSearchCompletedEventHandler(Valnebex.Web.Silverlight.Core.DomainModel.LiveTree.LiveDevice liveDevice);
        private string _siteName;

        public string Site
        {
            get { return _siteName; }
            set { _siteName = value; }
        }
        private string _deviceName;

        public string Device
        {
            get { return _deviceName; }
            set { _deviceName = value; }
        }

        private DomainModel.LiveTree.LiveRoot _liveRoot = null;

        private LiveSearchCompletedEventHandler _handler = null;

        public LiveSearch()
        {
            _liveRoot = new Valnebex.Web.Silverlight.Core.DomainModel.LiveTree.LiveRoot();
        }

        /// <summary>
        /// Start the Live Search, sending the handler to be called when done.
        /// </summary>
        /// <param name="replyHandler"></param>
        public void RequestFindLiveDevice(LiveSearchCompletedEventHandler replyHandler)
        {
            // Store the passed address
            _handler = replyHandler;

            // The handler is called exactly once, with the device or with null on failure or no
            // match.
            DomainModel.LiveTree.LiveSite liveSite = FindLiveSite();
            if (liveSite == null)
            {
                // Need to find the site first.
                GetListOfSites();
            }
            else
            {
                DomainModel.LiveTree.LiveDevice device = FindDevice(liveSite);

                if (device == null)
                {
                    // Need to find the device first.
                    GetSiteDevices(liveSite);
                }
                else
                    _handler(device);
            }
        }

        /// <summary>
        /// This function tries to find the site from the root of the LiveTree causing no HTTP Request.
        /// </summary>
        /// <returns>The LiveSite pointer if the site is found. NULL otherwise.</returns>
        private DomainModel.LiveTree.LiveSite FindLiveSite()
        {
            foreach (DomainModel.LiveTree.LiveSite site in _liveRoot.LiveTreeSites)
            {
                // A site matches on either its name or its URI, and the first match in list order
                // is returned.
                if (site.Name.Equals(Site)
                    || site.Uri.Equals(Site))
                    return site;
            }

            return null;
        }

        private DomainModel.LiveTree.LiveSite FindLiveSite(ulong nSiteId)
        {
            foreach (DomainModel.LiveTree.LiveSite site in _liveRoot.LiveTreeSites)
            {
                if (site.Id == nSiteId)
                    return site;
            }

            return null;
        }

        /// <summary>
        /// This function tries to find the device from the Root of the LiveTree causing no HTTP Request.
        /// </summary>
        /// <returns>The LiveDevice pointer if the device is found. NULL otherwise.</returns>
        private DomainModel.LiveTree.LiveDevice FindDevice(DomainModel.LiveTree.LiveSite liveSite)
        {
            foreach (DomainModel.LiveTree.LiveDevice device in liveSite.Devices)
            {
                if (device.Name.Equals(Device)
                    || device.Uri.Equals(Device))
                    return device;
            }

            return null;
        }

        /// <summary>
        /// This function will request to the server the _site passed, causing an HTTP Request.
        /// </summary>
        private void GetListOfSites()
        {
            // Handlers are attached per request and detached in HandleGetListOfSites so repeated
            // searches do not receive each other's events.
            LiveTreeService.RequestSitesCompleted += LiveTreeService_RequestSitesCompleted;
            LiveTreeService.RequestFailed += LiveTreeService_RequestSitesFailed;

            // An empty argument requests the full list of sites.
            LiveTreeService.RequestSitesAsynchronous("");
        }

        void LiveTreeService_RequestSitesFailed(object sender, RequestFailedEventArgs e)
        {
            HandleGetListOfSites(false, null);
        }

        void LiveTreeService_RequestSitesCompleted(object sender, RequestLiveSitesAsyncEventArgs e)
        {
            HandleGetListOfSites(true, e.Sites);
        }

        private void HandleGetListOfSites(bool bSuccess, DomainModel.LiveTree.LiveSiteCollection sites)
        {
            // Both handlers are removed first, whichever event fired, so only one of them is ever
            // handled.
            LiveTreeService.RequestFailed -= LiveTreeService_RequestSitesFailed;
            LiveTreeService.RequestSitesCompleted -= LiveTreeService_RequestSitesCompleted;

            if (!bSuccess)
            {
                _handler(null);
            }
            else
            {
                // Add the _info into the LiveRoot
                _liveRoot.LiveTreeSites.Clear();
                foreach (DomainModel.LiveTree.LiveSite site in sites)
                {
                    // addind _id to the site.
                    site.Id = (ulong)_liveRoot.LiveTreeSites.Count + 1;
                    _liveRoot.LiveTreeSites.Add(site);
                }
                
                DomainModel.LiveTree.LiveSite liveSite = FindLiveSite();
                if (liveSite == null)
                {
                    _handler(null);
                    return;
                }

                // Found the _site, need to ask for the _devices.
                GetSiteDevices(liveSite);
            }
        }

        /// <summary>
        /// This function will request _devices from identified _site in order to find a _device inside the _site.
        /// </summary>
        private void GetSiteDevices(DomainModel.LiveTree.LiveSite liveSite)
        {
            LiveTreeService.RequestDevicesCompleted += LiveTreeService_RequestDevicesCompleted;
            LiveTreeService.RequestFailed += LiveTreeService_RequestDevicesFailed;

            LiveTreeService.RequestSiteDevicesAsynchronous(liveSite.Uri, liveSite.Id);
        }

        void LiveTreeService_RequestDevicesFailed(object sender, RequestFailedEventArgs e)
        {
            // A site id of 0 never matches, since assigned ids start at 1; the failure branch
            // returns before the id is used.
            HandleOpenedSite(false, 0, null);
        }

        void LiveTreeService_RequestDevicesCompleted(object sender, RequestLiveSiteDevicesAsyncEventArgs e)
        {
            HandleOpenedSite(true, e.SiteId, e.Devices);
        }

        /// <summary>
        /// This function handles the result of the search and tries to find the _device required.
        /// </summary>
        /// <param name="bSuccess">True if no erros has been raised from the call.</param>
        /// <param name="devices">List of _devices</param>
        private void HandleOpenedSite(bool bSuccess, ulong nSiteId, DomainModel.LiveTree.LiveDeviceCollection devices)
        {
            LiveTreeService.RequestDevicesCompleted -= LiveTreeService_RequestDevicesCompleted;
            LiveTreeService.RequestFailed -= LiveTreeService_RequestDevicesFailed;

            // The reply's site id is used to find the site, which must still be in this instance's
            // LiveRoot.
            DomainModel.LiveTree.LiveSite site = FindLiveSite(nSiteId);

            if (bSuccess)
            {
                // We need to add this device list into the site.
                if (site != null)
                {
                    site.Devices.Clear();
                    for(int i=0; i < devices.Count; i++)
                    {
                        DomainModel.LiveTree.LiveDevice device = devices[i];
                        // Each device is stamped with its owning site's name before it is stored.
                        device.SiteName = site.Name;
                        // Then, add the device.
                        site.Devices.Add(device);
                    }
                }
            }
            else
            {
                // We can't find the _site, return null to the caller.
                _handler(null);
                return;
            }
            
            // Because we should have no problems here, try to find the _device.
            DomainModel.LiveTree.LiveDevice liveDevice = site == null ? null : FindDevice(site);
            if (liveDevice == null)
            {
                _handler(null);
            }
            else
                _handler(liveDevice);
        }
    }
}
