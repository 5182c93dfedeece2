/*
 * Fetches the group tree and a group's devices from the server over HTTP GET and reports the
 * outcome through static events raised on the UI thread. Each request method builds its URL from
 * SourceHost.BasicUrl and hands a reply callback to HttpUtil. Each callback parses its own
 * response type, checks it with ResponseHelper.IsResponseOk and raises either its own completed
 * event or RequestFailed. Both requests share RequestFailed, whose arguments are built only from
 * the response header.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Utilities;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;
using Valnebex.Web.Silverlight.Core.DomainModel.Groups;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.Services.Logs;


namespace Valnebex.Web.Silverlight.Core.Services.GroupsTree
{
    public static class GroupsTreeService
    {
        public static event EventHandler<RequestFailedEventArgs> RequestFailed;
        public static event EventHandler<RequestGroupsEventArgs> RequestGroupsCompleted;
        public static event EventHandler<RequestGroupDevicesEventArgs> RequestGroupDevicesCompleted;

        public static void RequestGetListOfGroups()
        {
            // The path is appended as is, so BasicUrl needs its trailing slash for "groups" to
            // become a separate segment.
            string httpSource = string.Format("{0}groups", SourceHost.BasicUrl);
            // The cast on null selects the HttpUtil overload taking a dictionary; no state object
            // is passed.
            Utilities.HTTP.HttpUtil.RequestGetWebResponse(httpSource, (System.Collections.Generic.Dictionary<string, string>)null, OnReplyGetListOfGroups, null);
        }

        public static void RequestGetGroupDevices(string sGroupUri)
        {
            // sGroupUri is inserted unescaped; a value "12" gives "{BasicUrl}groups/12/devices".
            string httpSource = string.Format("{0}groups/{1}/devices", SourceHost.BasicUrl, sGroupUri);
            Utilities.HTTP.HttpUtil.RequestGetWebResponse(httpSource, (System.Collections.Generic.Dictionary<string, string>)null, OnReplyGetListOfGroupDevices, null);
        }

        private static void OnReplyGetListOfGroups(WebResponse webResponse, Object state)
        {
            // The "as" cast yields null when the parsed object is of another type, and
            // IsResponseOk then decides between the two events.
            GetListOfGroupsResponseData response = ResponseHelper.GetResponseFromWebResponse(webResponse, typeof(GetListOfGroupsResponseData)) as GetListOfGroupsResponseData;
            if (!ResponseHelper.IsResponseOk(response))
                Execute.Instance.SendToUiThread(param => RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)), null);
            else
            {
                // Success hands the parsed Cluster to subscribers on the UI thread.
                Execute.Instance.SendToUiThread(param => RaiseRequestGetListOfGroupsCompleted(new RequestGroupsEventArgs(response.Data.ClusterCollection)), null);
            }
        }

        private static void OnReplyGetListOfGroupDevices(WebResponse webResponse, Object state)
        {
            GetListOfGroupDevicesResponseData response = ResponseHelper.GetResponseFromWebResponse(webResponse, typeof(GetListOfGroupDevicesResponseData)) as GetListOfGroupDevicesResponseData;
            if (!ResponseHelper.IsResponseOk(response))
                Execute.Instance.SendToUiThread(param => RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)), null);
            else
            {
                // Success hands the group's device collection to subscribers on the UI thread.
                Execute.Instance.SendToUiThread(param => RaiseRequestGetListOfGroupDevicesCompleted(new RequestGroupDevicesEventArgs(response.Data.Devices)), null);
            }
        }

        /// <summary>
        /// Raisers pass a null sender because the service is static; with no subscribers they do
        /// nothing.
        /// </summary>
        private static void RaiseRequestFailed(RequestFailedEventArgs e)
        {
            if (RequestFailed != null)
                RequestFailed(null, e);
        }

        private static void RaiseRequestGetListOfGroupsCompleted(RequestGroupsEventArgs e)
        {
            if (RequestGroupsCompleted != null)
                RequestGroupsCompleted(null, e);
        }

        private static void RaiseRequestGetListOfGroupDevicesCompleted(RequestGroupDevicesEventArgs e)
        {
            if (RequestGroupDevicesCompleted != null)
                RequestGroupDevicesCompleted(null, e);
        }
    }

    /// <summary>
    /// Carries the parsed group tree; the parameterless constructor supplies an empty Cluster.
    /// </summary>
    public class RequestGroupsEventArgs : EventArgs
    {
        private Cluster _cluster;
        public RequestGroupsEventArgs() : this(new Cluster())
        { }

        public RequestGroupsEventArgs(Cluster clusterCollection)
        {
            ClusterCollection = clusterCollection;
        }

        public Cluster ClusterCollection
        {
            get 
            { 
                return _cluster; 
            }
            private set 
            { 
                _cluster = value; 
            }
        }
    }

    /// <summary>
    /// Carries the devices of one group; the parameterless constructor supplies an empty
    /// collection.
    /// </summary>
    public class RequestGroupDevicesEventArgs : EventArgs
    {
        private LiveDeviceCollection _devices;
        public RequestGroupDevicesEventArgs()
            : this(new LiveDeviceCollection())
        { }

        public RequestGroupDevicesEventArgs(LiveDeviceCollection devices)
        {
            Devices = devices;
        }
        public LiveDeviceCollection Devices
        {
            get
            {
                return _devices;
            }
            private set
            {
                _devices = value;
            }
        }
    }
}
