using System;
using System.Collections.Generic;
using System.Net;
using System.Windows;
using System.Windows.Browser;
using System.IO;
using Valnebex.Web.Silverlight.Core.Services.Logs;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;

namespace Valnebex.Web.Silverlight.Core.Utilities.HTTP
{
    /// <summary>
    /// This static helper class gets webresponses from the requests.
    /// It is handle for callback replies.
    /// Since this version v2.0, the version 2 of the webapi protocol
    /// will be supported. Just add the vendor-specific API version on
    /// the Accept header as follows:
    ///   Accept : application/vnd.valnebex.viconmobile-vX
    /// 
    /// If the value of the X is not valid, then the server will create
    /// the response using the default version (for now, it is v1.0)
    /// </summary>
    public class HttpUtil
    {
        #region Att.
        /// <summary>
        /// The response is null when the request could not be completed; callers must check it
        /// before use.
        /// </summary>
        public delegate void HttpCallback(WebResponse response, object state);

        /// <summary>
        /// Carries the request, caller state, body and callback across the asynchronous steps so
        /// the static callbacks can recover them from AsyncState.
        /// </summary>
        private class HttpObjectState
        {
            private HttpWebRequest request;

            public HttpWebRequest Request
            {
                get { return request; }
                set { request = value; }
            }
            private object state;

            public object State
            {
                get { return state; }
                set { state = value; }
            }
            private string body;

            public string Body
            {
                get { return body; }
                set { body = value; }
            }
            private HttpCallback callback;

            public HttpCallback Callback
            {
                get { return callback; }
                set { callback = value; }
            }
        }

        /// <summary>
        /// Sent in the Accept header as the vendor media type suffix; set it to null or empty to
        /// omit the header.
        /// </summary>
        private static string _WebApiVersion = "2.0";
        /// <summary>
        /// Static GET
        /// </summary>
        public static string GET = "GET";
        /// <summary>
        /// Static POST
        /// </summary>
        public static string POST = "POST";
        /// <summary>
        /// Static DELETE
        /// </summary>
        public static string DELETE = "DELETE";
        /// <summary>
        /// Static PUT
        /// </summary>
        public static string PUT = "PUT";
        /// <summary>
        /// If the value is not null or empty, then the API version
        /// is sent in the Accept header.
        /// </summary>
        public static string WebApiVersion
        {
            get { return _WebApiVersion; }
            set { _WebApiVersion = value; }
        }
        #endregion

        #region GET Methods

        /// <summary>
        /// Request a small resource file from the url (Silverlight 3 with cross-donain support).
        /// This method will always GET the response.
        /// </summary>
        /// <param name="uri">Uri to request.</param>
        /// <param name="headers">Headers to add to the HTTP request</param>
        /// <param name="callback">Function to callback when time-out or network stream are reached.</param>
        /// <param name="state">State information to be passed to the reply function.</param>
        /// <returns>True if the request has been send successfully.</returns>
        public static bool RequestGetWebResponse(string uri, Dictionary<string, string> headers, HttpCallback callback, object state)
        {
            return RequestGetWebResponse(uri, GET, headers, callback, state);
        }

        /// <summary>
        /// Request a small resource file from the url (Silverlight 3 with cross-donain support).
        /// </summary>
        /// <param name="uri">Uri to request.</param>
        /// <param name="method">Method for the request (GET, POST, HEAD).</param>
        /// <param name="headers">Headers to add to the HTTP request.</param>
        /// <param name="callback">Function to callback when time-out or network stream are reached.</param>
        /// <param name="state">State information to be passed to the reply function.</param>
        /// <returns>True if the request has been send successfully.</returns>
        public static bool RequestGetWebResponse(string uri, string method, Dictionary<string, string> headers, HttpCallback callback, object state)
        {
            // Login posts to a session URI are sent without the session id, and a URI that already
            // carries valnebex_id is left alone so it is never added twice.
            if ((method != POST || !uri.Contains("session")) && !uri.Contains("valnebex_id"))
            {
                // Add the VALNEBEX ID
                MasterViewModel masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
                // With no current master view model the request goes out with no session id.
                if (masterViewModel != null)
                {
                    // Appends with '&' when a query string already exists, otherwise starts one
                    // with '?'.
                    if (uri.Contains("?"))
                        uri += "&valnebex_id=" + masterViewModel.SessionValnebexId;
                    else
                        uri += "?valnebex_id=" + masterViewModel.SessionValnebexId;
                }
            }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            // PUT and DELETE are tunnelled as POST with an override header; the server must honour
            // X-HTTP-Method-Override for these to work.
            if (method == PUT || method == DELETE)
            {
                request.Headers["X-HTTP-Method-Override"] = method;
                request.Method = "POST";
            }
            else
                request.Method = method;
            // A POST without a body still states its length, or servers answer 411.
            if (request.Method == POST)
                request.ContentLength = 0;
            
            // Accepts header (this is CURRAPI specific)
            // If the version doesn't differ to null or empty, then the new HTTP header is configured
            if (!string.IsNullOrEmpty(WebApiVersion))
                request.Accept = "application/vnd.valnebex.viconmobile-v" + WebApiVersion;

            // Add additional header
            if (headers != null)
            {
                // Caller headers are applied after Accept, so a caller can replace the Accept
                // value set above.
                foreach (string key in headers.Keys)
                    request.Headers[key] = headers[key];
            }

            HttpObjectState objectState = new HttpObjectState
            {
                Request = request,
                State = state,
                Callback = callback,
            };

            // Only a synchronous throw from BeginGetResponse returns false; later network failures
            // reach the callback with a null response instead.
            try
            {
                objectState.Request.BeginGetResponse(OnReplyGetHttpResponse, objectState);
            }
            catch (System.Exception ex)
            {
                LogService.LogError("RequestGetWebResponse: BeginGetResponse threw - " + ex.Message);
                if (ex.InnerException != null)
                    LogService.LogError("RequestGetWebResponse: Inner exception - " + ex.InnerException);

                return false;
            }

            // Only the path is logged, so the session id in the query string does not appear in
            // the log.
            LogService.LogInfo("RequestGetWebResponse - URI sent - " + uri.Split('?')[0]);
            
            return true;
        }


        #endregion

        #region POST Methods

        /// <summary>
        /// Request a small resource file from the url (Silverlight 3 with cross-donain support).
        /// </summary>
        /// <param name="uri">Uri to request.</param>
        /// <param name="method">Method for the request (GET, POST, HEAD).</param>
        /// <param name="body">Body written into the request stream.</param>
        /// <param name="headers">Headers to add to the HTTP request.</param>
        /// <param name="callback">Function to callback when time-out or network stream are reached.</param>
        public static bool RequestGetWebResponse(string uri, string method, string body, Dictionary<string, string> headers, HttpCallback callback, object state)
        {
            // Same session id rule as the GET overload, but here the id goes into the body when
            // one is present.
            if ((method != POST || !uri.Contains("session")) && !uri.Contains("valnebex_id"))
            {
                // Add the VALNEBEX ID
                MasterViewModel masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
                if (masterViewModel != null)
                {
                    if (string.IsNullOrEmpty(body))
                    {
                        if (uri.Contains("?"))
                            uri += "&valnebex_id=" + masterViewModel.SessionValnebexId;
                        else
                            uri += "?valnebex_id=" + masterViewModel.SessionValnebexId;
                    }
                    else
                    {
                        // Assumes a form-encoded body; the id is joined with '&' without checking
                        // the body's existing content.
                        body += "&valnebex_id=" + masterViewModel.SessionValnebexId;
                    }
                }
            }

            // The request stream is always opened here, even for a GET, so the body is written
            // before the response is awaited.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            if (method == PUT || method == DELETE)
            {
                request.Headers["X-HTTP-Method-Override"] = method;
                request.Method = "POST";
            }
            else
                request.Method = method;
            // Accepts header (this is CURRAPI specific)
            // If the version doesn't differ to null or empty, then the new HTTP header is configured
            if (!string.IsNullOrEmpty(WebApiVersion))
                request.Accept = "application/vnd.valnebex.viconmobile-v" + WebApiVersion;
            // ContentLength = 0 will close a stream
            if (body == null)
                request.ContentLength = 0;

            // Add additional header
            if (headers != null)
            {
                foreach (string key in headers.Keys)
                    request.Headers[key] = headers[key];
            }

            // The body is kept in the state object because it is written later, in
            // OnReplyGetNetworkStream.
            HttpObjectState objectState = new HttpObjectState
            {
                Request = request,
                State = state,
                Body = body,
                Callback = callback,
            };

            // As in the GET overload, false means only that the stream request could not be
            // started.
            try
            {
                request.BeginGetRequestStream(OnReplyGetNetworkStream, objectState);
            }
            catch (System.Exception ex)
            {
                LogService.LogError("RequestGetWebResponse: BeginGetRequestStream threw - " + ex.Message);
                if (ex.InnerException != null)
                    LogService.LogError("BeginGetRequestStream: Inner exception - " + ex.InnerException);

                return false;
            }

            LogService.LogInfo("RequestGetWebResponse - URI sent - " + uri.Split('?')[0]);

            return true;
        }

        #endregion

        #region Async Callback Methods
        /// <summary>
        /// Private in order to restrict the use from outside of the class.
        /// </summary>
        /// <param name="result">Aysnc result.</param>
        private static void OnReplyGetNetworkStream(IAsyncResult result)
        {
            // Every failure before the body is sent reports a null response through
            // RaiseErrorCallback, so the caller always gets exactly one callback.
            Stream networkStream;
            StreamWriter stream;
            HttpObjectState objectState = (HttpObjectState)result.AsyncState;
            // Create the body
            try
            {
                networkStream = objectState.Request.EndGetRequestStream(result);
            }
            catch
            {
                RaiseErrorCallback(objectState);
                return;
            }
            // Now, create the writer on the network stream
            try
            {
                stream = new StreamWriter(networkStream);
            }
            catch
            {
                RaiseErrorCallback(objectState);
                return;
            }
            // Write out body
            try
            {
                stream.Write(objectState.Body);
            }
            catch
            {
                RaiseErrorCallback(objectState);
                return;
            }
            // Close the stream to send the body
            try
            {
                stream.Close();
                // Now, it's turn to wait for the reply into the network stream
                objectState.Request.BeginGetResponse(OnReplyGetHttpResponse, objectState);
            }
            catch
            {
                RaiseErrorCallback(objectState);
                return;
            }
        }

        /// <summary>
        /// This private callback function is to callback the 'callback'
        /// function speciffied in the object HttpObjectState.
        /// </summary>
        /// <param name="result">Async valid result.</param>
        private static void OnReplyGetHttpResponse(IAsyncResult result)
        {
            // Stays null if EndGetResponse throws, and the callback is still invoked with null so
            // the caller can react to the failure.
            WebResponse webResponse = null;

            HttpObjectState myStateObject = (HttpObjectState)result.AsyncState;
            try
            {
                webResponse = myStateObject.Request.EndGetResponse(result);
            }
            catch (System.Exception ex)
            {
                LogService.LogError("OnReplyGetHttpResponse: EndGetResponse threw - " + ex.Message);
                if (ex.InnerException != null)
                    LogService.LogError("OnReplyGetHttpResponse: Inner exception - " + ex.InnerException);
            }

            // Runs on the thread that completed the request, not the UI thread; callbacks that
            // touch the UI must dispatch themselves.
            if (myStateObject.Callback != null)
                myStateObject.Callback(webResponse, myStateObject.State);
            // Frees the connection for the next request to the host.
            if (webResponse != null)
                webResponse.Close();
        }

        /// <summary>
        /// Private function to raise the callback as NULL
        /// in case of error on creating the POST or stream
        /// or writing into the stream.
        /// </summary>
        /// <param name="objectState">Object state information.</param>
        private static void RaiseErrorCallback(HttpObjectState objectState)
        {
            if (objectState.Callback != null)
                objectState.Callback(null, objectState.State);
        }
        #endregion
    }
}
