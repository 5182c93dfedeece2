/*
 * Fetches the site list and a site's device list over HTTP GET, and reports each result through
 * static events. Each request method builds a URL from SourceHost.BasicUrl and hands HttpUtil a
 * reply callback. The callback deserializes the reply with ResponseHelper, checks it, and runs the
 * matching Raise method on the UI thread. A failed check raises RequestFailed with the reply
 * header; otherwise the completed event for that request type carries the parsed data.
 */
using System;
using System.Net;
using Windows = System.Windows;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

namespace Valnebex.Web.Silverlight.Core.Services.LiveTree
{
    public static class LiveTreeService
    {
        #region Public events

        public static event EventHandler<RequestLiveSitesAsyncEventArgs> RequestSitesCompleted;
        public static event EventHandler<RequestLiveSiteDevicesAsyncEventArgs> RequestDevicesCompleted;
        public static event EventHandler<RequestFailedEventArgs> RequestFailed;

        #endregion

        #region Public methods

        /// <summary>
        /// An empty or null id requests all sites without the valnebex_id filter.
        /// </summary>
        public static void RequestSitesAsynchronous(String valnebex_id)
        {
            // BasicUrl is used as a prefix with no separator added, so it must already end where a
            // resource name can follow.
            String url = String.Format("{0}sites", SourceHost.BasicUrl);
            if (!String.IsNullOrEmpty(valnebex_id))
                url += "?valnebex_id=" + valnebex_id;
            HttpUtil.RequestGetWebResponse(url, null, OnReplyGetListOfSites, null);
        }

        public static void RequestSiteDevicesAsynchronous(String name, ulong id)
        {
            // The id is sent as the context query value and comes back in the reply header, which
            // is how a devices reply is matched to its request; e.g. name north and id 7 give
            // sites/north/devices?context=7.
            String url = String.Format("{0}sites/{1}/devices?context={2}", SourceHost.BasicUrl, name, id);
            HttpUtil.RequestGetWebResponse(url, null, OnReplyGetListOfDevices, null);
        }

        #endregion

        #region Private methods

        #region Handle HTTP Replies

        private static void OnReplyGetListOfSites(WebResponse webResponse, object state)
        {
            // The as cast yields null if the deserialized object is not a GetListOfSitesResponse;
            // IsResponseOk then decides between the failure and success events.
            GetListOfSitesResponse response = ResponseHelper.GetResponseFromWebResponse(webResponse, typeof(GetListOfSitesResponse)) as GetListOfSitesResponse;

            if (!ResponseHelper.IsResponseOk(response))
            {
                // Raise the exception event in the UI thread
                Windows.Threading.Execute.Instance.SendToUiThread((x) => RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)));
            }
            else
            {
                // Raise the event in the UI thread
                Windows.Threading.Execute.Instance.SendToUiThread((x) => RaiseRequestSitesCompleted(new RequestLiveSitesAsyncEventArgs(response.Data.Sites)));
            }
        }

        private static void OnReplyGetListOfDevices(WebResponse webResponse, object state)
        {
            GetDeviceListResponse response = ResponseHelper.GetResponseFromWebResponse(webResponse, typeof(GetDeviceListResponse)) as GetDeviceListResponse;

            if (!ResponseHelper.IsResponseOk(response))
            {
                // Raise the exception event in the UI thread
                Windows.Threading.Execute.Instance.SendToUiThread((x) => RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)));
            }
            else
            {
                // Raise the event in the UI thread
                Windows.Threading.Execute.Instance.SendToUiThread((x) => RaiseRequestDevicesCompleted(new RequestLiveSiteDevicesAsyncEventArgs(response.Data.Devices, (UInt64)response.Header.Context)));
            }
        }

        #endregion Handle HTTP Replies

        #region Raise Events

        private static void RaiseRequestSitesCompleted(RequestLiveSitesAsyncEventArgs e)
        {
            // Sender is null in all three Raise methods because the events are static, and a
            // result with no subscriber is simply dropped.
            if (RequestSitesCompleted != null)
            {
                RequestSitesCompleted(null, e);
            }
        }

        private static void RaiseRequestDevicesCompleted(RequestLiveSiteDevicesAsyncEventArgs e)
        {
            if (RequestDevicesCompleted != null)
            {
                RequestDevicesCompleted(null, e);
            }
        }

        private static void RaiseRequestFailed(RequestFailedEventArgs e)
        {
            if (RequestFailed != null)
            {
                RequestFailed(null, e);
            }
        }

        #endregion

        #endregion
    }
}
