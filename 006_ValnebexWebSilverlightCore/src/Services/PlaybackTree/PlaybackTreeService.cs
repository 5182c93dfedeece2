/*
 * Client-side service for a playback tree whose levels are sites, databases, TxSites and devices;
 * each level is requested by its parent's ID and reported back through a static completion event.
 * Only the site list goes over HTTP, as a GET whose reply is read in OnReplyGetPlaybackSites. The
 * database, TxSite and device requests build a fixed XML reply in memory and pass it straight to
 * the matching processing method. Each processing method deserializes the reply, checks its
 * header, and raises either RequestFailed or that level's completed event through
 * Execute.Instance.SendToUiThread. The EventArgs classes at the end carry the returned collection
 * and, for the lower levels, the parent ID echoed in the reply's Context.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using System.IO;
using System.Windows;
using System.Windows.Threading;

using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

namespace Valnebex.Web.Silverlight.Core.Services.PlaybackTree
{
    /// <summary>
    /// Implements a client application service that handles interaction 
    /// with the related server-side service. 
    /// The service is responsible for requesting the playback sites
    /// page to the Home screen.
    /// </summary>
    public static class PlaybackTreeService
    {
        #region Events

        /// <summary>
        /// Shared by every request kind; handlers receive only the reply header wrapped by
        /// RequestFailedEventArgs.Create, so nothing in the arguments says which request failed.
        /// </summary>
        public static event EventHandler<RequestFailedEventArgs> RequestFailed;
        public static event EventHandler<RequestPlaybackTreeSitesAsyncEventArgs> RequestPlaybackSitesCompleted;
        /// <summary>
        /// Because the class is static, these subscriber lists are process-wide state: a handler
        /// stays attached until removed, and the Raise methods below pass null as the sender.
        /// </summary>
        public static event EventHandler<RequestPlaybackSiteDatabasesAsyncEventArgs> RequestPlaybackDatabasesCompleted;
        public static event EventHandler<RequestPlaybackTreeTxSitesAsyncEventArgs> RequestPlaybackTxSitesCompleted;
        public static event EventHandler<RequestPlaybackTreeDevicesAsyncEventArgs> RequestPlaybackDevicesCompleted;
            
        #endregion

        #region Playback site requests

        /// <summary>
        /// Request a list of playback sites (multi-site database).
        /// When this asynchronous request ends the service raises the 
        /// event RequestPlaybackSitesCompleted containing a collection of  
        /// playback sites in case of success or the error content in case
        /// of a fail condition.
        /// The whole operation can failed if the http request fails. 
        /// </summary>
        public static void RequestPlaybackSitesAsynchronous()
        {
            // No separator is inserted, so SourceHost.BasicUrl must end with a slash; a base of
            // "base/" yields "base/sites/playback".
            var url = string.Format("{0}sites/playback",SourceHost.BasicUrl);

            // The reply is handled later in OnReplyGetPlaybackSites; this method returns without
            // waiting and reports its result only through the events.
            HttpUtil.RequestGetWebResponse(url, null, OnReplyGetPlaybackSites , null);
        }

        #endregion

        #region Playback database requests

        /// <summary>
        /// Emulates an async request to list the databases of a specific playback site.
        /// </summary>
        /// <param name="siteId"></param>
        public static void RequestPlaybackDatabasesAsynchronous(ulong siteId)
        {
            // just for testing
            string test = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
            test += "<Response>";
            test += "<Header>";
            test += "<Result>0</Result>";
            test += "<Description>OK</Description>";
            // Context echoes the requested siteId; the processing method casts it back to ulong
            // and puts it in SiteID, so siteId 7 reaches handlers as SiteID 7.
            test += string.Format("<Context>{0}</Context>", siteId);
            test += "</Header>";
            test += "<Data>";
            test += "<Databases>";
            test += "<Database Name=\"Database_1\" IsArchive=\"true\"   ID=\"1\" />";
            test += "<Database Name=\"Database_2\" IsArchive=\"true\"   ID=\"2\" />";
            test += "<Database Name=\"Database_3\" IsArchive=\"false\"  ID=\"3\" />";
            test += "<Database Name=\"Database_4\" IsArchive=\"false\"  ID=\"2\" />";
            test += "</Databases>";
            test += "</Data>";
            test += "</Response>";

            // The reply is processed within this same call, and no network request is made for
            // databases.
            GetListOfPlaybackDatabasesTestReply(test);
        }

        #endregion

        #region Playback TxSite requests

        /// <summary>
        /// Emulates an async request to list the TxSites of a specific playback database.
        /// </summary>
        /// <param name="databaseId"></param>
        public static void RequestPlaybackTxSitesAsynchronous(ulong databaseId)
        {
            // just for testing
            string test = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
            test += "<Response>";
            test += "<Header>";
            test += "<Result>0</Result>";
            test += "<Description>OK</Description>";
            // Context carries databaseId, which comes back to handlers as DatabaseID on the
            // TxSites event.
            test += string.Format("<Context>{0}</Context>", databaseId);
            test += "</Header>";
            test += "<Data>";
            test += "<TxSites>";
            test += "<TxSite Name=\"TxSite_1\" ID=\"1\" />";
            test += "<TxSite Name=\"TxSite_2\" ID=\"2\" />";
            test += "<TxSite Name=\"TxSite_3\" ID=\"3\" />";
            test += "<TxSite Name=\"TxSite_4\" ID=\"2\" />";
            test += "</TxSites>";
            test += "</Data>";
            test += "</Response>";

            // As with databases, the reply is processed within this call rather than by a later
            // callback.
            GetListOfPlaybackTxSitesTestReply(test);
        }

        #endregion

        #region Playback device requests

        /// <summary>
        /// Emulates an async request to list the playback devices of a specific TxSite.
        /// </summary>
        /// <param name="txSiteId"></param>
        public static void RequestPlaybackDevicesAsynchronous(ulong txSiteId)
        {
            // just for testing
            string test = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
            test += "<Response>";
            test += "<Header>";
            test += "<Result>0</Result>";
            test += "<Description>OK</Description>";
            // Context carries txSiteId, which comes back to handlers as TxSiteID on the devices
            // event.
            test += string.Format("<Context>{0}</Context>", txSiteId);
            test += "</Header>";
            test += "<Data>";
            // One PlaybackDevices element mixes PlaybackCamera and PlaybackMicrophone entries;
            // which device types they become depends on how the response type deserializes them.
            test += "<PlaybackDevices>";
            test += "<PlaybackCamera Name=\"Camera_1\" Uri=\"/Kollector_1/Camera_1\" />";
            test += "<PlaybackCamera Name=\"Camera_2\" Uri=\"/Kollector_1/Camera_2\" />";
            test += "<PlaybackMicrophone Name=\"Microphone_1\" Uri=\"/Kollector_1/Microphone_1\"/>";
            test += "</PlaybackDevices>";
            test += "</Data>";
            test += "</Response>";

            // Processed in this same call, like the other in-memory replies.
            GetListOfPlaybackDevicesTestReply(test);
        }

        #endregion

        #region Response processing

        // Just for local testing purposes
        private static void GetListOfPlaybackSitesTestReply(string sReply)
        {
            // because we are deserializing the response after the function's terminated
            GetListOfPlaybackSitesRespose response = (GetListOfPlaybackSitesRespose)
                                                    ResponseHelper.GetResponseFromString(
                                                           sReply, typeof(GetListOfPlaybackSitesRespose));


            // Success needs a deserialized response with a header whose Result is 0; the replies
            // built above set Result to 0, so they take the success branch.
            if ((response == null) || (response.Header == null) || (response.Header.Result != 0))
            {
                // The event is raised inside the delegate handed to SendToUiThread, with null
                // state, instead of being invoked here directly.
                Execute.Instance.SendToUiThread(state =>
                                                    RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)), null);
            }
            else
            {
                // Handlers receive response.Data.Sites as the PlaybackSites collection; no parent
                // ID applies at the site level.
                Execute.Instance.SendToUiThread(state =>
                                                RaiseRequestSitesCompleted(new RequestPlaybackTreeSitesAsyncEventArgs(response.Data.Sites)), null);
            }
        }

        // Just for local testing purposes
        private static void GetListOfPlaybackDatabasesTestReply(string sReply)
        {
            // because we are deserializing the response after the function's terminated
            GetListOfPlaybackDatabasesRespose response = (GetListOfPlaybackDatabasesRespose)
                                                    ResponseHelper.GetResponseFromString(
                                                           sReply, typeof(GetListOfPlaybackDatabasesRespose));

            // Same acceptance test as for sites: a response, a header and Result 0.
            if ((response == null) || (response.Header == null) || (response.Header.Result != 0))
            {
                Execute.Instance.SendToUiThread(state =>
                                                    RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)), null);
            }
            else
            {
                // Context is cast to ulong so the databases event can report which site the list
                // belongs to.
                Execute.Instance.SendToUiThread(state =>
                                RaiseRequestDatabasesCompleted(new RequestPlaybackSiteDatabasesAsyncEventArgs(response.Data.Databases,
                                                    (ulong)response.Header.Context)), null);
            }
        }

        // Just for local testing purposes
        private static void GetListOfPlaybackTxSitesTestReply(string sReply)
        {
            // because we are deserializing the response after the function's terminated
            GetListOfPlaybackTxSitesRespose response = (GetListOfPlaybackTxSitesRespose)
                                                    ResponseHelper.GetResponseFromString(
                                                           sReply, typeof(GetListOfPlaybackTxSitesRespose));

            // Same acceptance test: a response, a header and Result 0.
            if ((response == null) || (response.Header == null) || (response.Header.Result != 0))
            {
                Execute.Instance.SendToUiThread(state =>
                                                    RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)), null);
            }
            else
            {
                // The cast Context becomes DatabaseID, tying the TxSite list to the database that
                // was asked for.
                Execute.Instance.SendToUiThread(state =>
                                RaiseRequestTxSitesCompleted(new RequestPlaybackTreeTxSitesAsyncEventArgs(response.Data.TxSites,
                                                    (ulong)response.Header.Context)), null);
            }
        }

        // Just for local testing purposes
        private static void GetListOfPlaybackDevicesTestReply(string sReply)
        {
            // because we are deserializing the response after the function's terminated
            GetListOfPlaybackDevicesRespose response = (GetListOfPlaybackDevicesRespose)
                                                    ResponseHelper.GetResponseFromString(
                                                           sReply, typeof(GetListOfPlaybackDevicesRespose));

            // Same acceptance test: a response, a header and Result 0.
            if ((response == null) || (response.Header == null) || (response.Header.Result != 0))
            {
                Execute.Instance.SendToUiThread(state =>
                                                    RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)), null);
            }
            else
            {
                // The cast Context becomes TxSiteID on the devices event, tying the device list to
                // its TxSite.
                Execute.Instance.SendToUiThread(state =>
                                RaiseRequestDevicesCompleted(new RequestPlaybackTreeDevicesAsyncEventArgs(response.Data.PlaybackDevices,
                                                    (ulong)response.Header.Context)), null);
            }
        }

        /// <summary>
        /// Callback given to HttpUtil.RequestGetWebResponse for the site request; it turns the web
        /// response into either the sites event or RequestFailed.
        /// </summary>
        private static void OnReplyGetPlaybackSites(WebResponse webResponse, object state)
        {
            // The "as" cast gives null when the deserialized object is not a
            // GetListOfPlaybackSitesRespose, and the null case is handled below.
            GetListOfPlaybackSitesRespose response = ResponseHelper.GetResponseFromWebResponse(
                webResponse, typeof(GetListOfPlaybackSitesRespose)) as GetListOfPlaybackSitesRespose;

            // Unlike the in-memory processing methods, the success test here is left to
            // ResponseHelper.IsResponseOk.
            if (!ResponseHelper.IsResponseOk(response))
            {
                // When there is no response at all, a header is taken from
                // ResponseHelper.CreateErrorResponse so the failure handlers still receive a
                // header; otherwise the reply's own header is passed on.
                Execute.Instance.SendToUiThread(state2 => RaiseRequestFailed(response == null 
                    ? RequestFailedEventArgs.Create(ResponseHelper.CreateErrorResponse(string.Empty).Header) 
                    : RequestFailedEventArgs.Create(response.Header)), null);
            }
            else
            {
                // Handlers receive response.Data.Sites, the same payload the in-memory site
                // processing would deliver.
                Execute.Instance.SendToUiThread(state2 => 
                    RaiseRequestSitesCompleted(new RequestPlaybackTreeSitesAsyncEventArgs(response.Data.Sites)), null);
            }
        }

        #endregion

        #region Events raising

        /// <summary>
        /// Each Raise method checks for subscribers first, because invoking an event with no
        /// handlers attached throws NullReferenceException.
        /// </summary>
        private static void RaiseRequestSitesCompleted(RequestPlaybackTreeSitesAsyncEventArgs e)
        {
            if (RequestPlaybackSitesCompleted != null)
                RequestPlaybackSitesCompleted(null, e);
        }

        /// <summary>
        /// Sender is null because the raising class is static and has no instance.
        /// </summary>
        private static void RaiseRequestFailed(RequestFailedEventArgs e)
        {
            if (RequestFailed != null)
                RequestFailed(null, e);
        }

        /// <summary>
        /// Raised only from the database processing, after its header passed the check.
        /// </summary>
        private static void RaiseRequestDatabasesCompleted(RequestPlaybackSiteDatabasesAsyncEventArgs e)
        {
            if (RequestPlaybackDatabasesCompleted != null)
                RequestPlaybackDatabasesCompleted(null, e);
        }

        /// <summary>
        /// Raised only from the TxSite processing, after its header passed the check.
        /// </summary>
        private static void RaiseRequestTxSitesCompleted(RequestPlaybackTreeTxSitesAsyncEventArgs e)
        {
            if (RequestPlaybackTxSitesCompleted != null)
                RequestPlaybackTxSitesCompleted(null, e);
        }

        /// <summary>
        /// Raised only from the device processing, after its header passed the check.
        /// </summary>
        private static void RaiseRequestDevicesCompleted(RequestPlaybackTreeDevicesAsyncEventArgs e)
        {
            if (RequestPlaybackDevicesCompleted != null)
                RequestPlaybackDevicesCompleted(null, e);
        } 

        #endregion
    }

    #region EventArgs

    /// <summary>
    /// Carries the result of a site request; PlaybackSites is set only through a constructor.
    /// </summary>
    public class RequestPlaybackTreeSitesAsyncEventArgs : EventArgs
    {
        /// <summary>
        /// The parameterless form supplies an empty collection, so PlaybackSites is not null when
        /// no list is given.
        /// </summary>
        public RequestPlaybackTreeSitesAsyncEventArgs()
            : this(new PlaybackSiteCollection())
        {
        }

        public RequestPlaybackTreeSitesAsyncEventArgs(PlaybackSiteCollection playbackSiteCollection)
        {
            PlaybackSites = playbackSiteCollection;
        }

        public PlaybackSiteCollection PlaybackSites { get; private set; }
    }

    /// <summary>
    /// Carries the databases of one site together with that site's ID.
    /// </summary>
    public class RequestPlaybackSiteDatabasesAsyncEventArgs : EventArgs
    {
        /// <summary>
        /// Starts with an empty DatabaseCollection and SiteID 0.
        /// </summary>
        public RequestPlaybackSiteDatabasesAsyncEventArgs()
            : this(new DatabaseCollection())
        {
        }

        public RequestPlaybackSiteDatabasesAsyncEventArgs(DatabaseCollection databases)
        {
            Databases = databases;
            // Without a site ID, SiteID is 0.
            SiteID = 0UL;
        }

        /// <summary>
        /// Used by the database processing, which passes the ID cast from the reply's Context.
        /// </summary>
        public RequestPlaybackSiteDatabasesAsyncEventArgs(DatabaseCollection databases, ulong siteId)
        {
            Databases = databases;
            SiteID = siteId;
        }

        public DatabaseCollection Databases { get; private set; }
        public ulong SiteID { get; private set; }
    }

    /// <summary>
    /// Carries the devices of one TxSite together with that TxSite's ID.
    /// </summary>
    public class RequestPlaybackTreeDevicesAsyncEventArgs : EventArgs
    {
        /// <summary>
        /// Starts with an empty PlaybackDeviceCollection and TxSiteID 0.
        /// </summary>
        public RequestPlaybackTreeDevicesAsyncEventArgs()
            : this(new PlaybackDeviceCollection())
        {
        }

        public RequestPlaybackTreeDevicesAsyncEventArgs(PlaybackDeviceCollection devices)
        {
            Devices = devices;
            // Without an ID, TxSiteID is 0.
            TxSiteID = 0UL;
        }

        /// <summary>
        /// The siteId parameter is stored as TxSiteID; the device processing passes the TxSite ID
        /// read from Context.
        /// </summary>
        public RequestPlaybackTreeDevicesAsyncEventArgs(PlaybackDeviceCollection devices, ulong siteId)
        {
            Devices = devices;
            TxSiteID = siteId;
        }

        public PlaybackDeviceCollection Devices { get; private set; }
        public ulong TxSiteID { get; private set; }
    }

    /// <summary>
    /// Carries the TxSites of one database together with that database's ID.
    /// </summary>
    public class RequestPlaybackTreeTxSitesAsyncEventArgs : EventArgs
    {
        /// <summary>
        /// Starts with an empty TxSiteCollection and DatabaseID 0.
        /// </summary>
        public RequestPlaybackTreeTxSitesAsyncEventArgs()
            : this(new TxSiteCollection())
        {
        }

        public RequestPlaybackTreeTxSitesAsyncEventArgs(TxSiteCollection txSites)
        {
            TxSites = txSites;
            // Without a database ID, DatabaseID is 0.
            DatabaseID = 0UL;
        }

        /// <summary>
        /// Used by the TxSite processing, which passes the database ID cast from the reply's
        /// Context.
        /// </summary>
        public RequestPlaybackTreeTxSitesAsyncEventArgs(TxSiteCollection txSites, ulong databaseId)
        {
            TxSites = txSites;
            DatabaseID = databaseId;
        }

        public TxSiteCollection TxSites { get; private set; }
        public ulong DatabaseID { get; private set; }
    }
    #endregion
}
