/*
 * Sends HTTP requests asynchronously and reports each result to a caller-supplied callback,
 * together with the caller's state object. Requests without a body go straight to
 * BeginGetResponse. Requests with a body first get the request stream, write the body in
 * OnReplyGetNetworkStream and then ask for the response. Both paths end in OnReplyGetHttpResponse,
 * and an HttpObjectState carries the request, body, state and callback through every step. A false
 * return means the request could not be started and no callback will follow; later failures reach
 * the callback as a null response.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;

namespace QuataTec
{
    public class HttpUtil
    {
        /// <summary>
        /// Receives the response, or null after any failure once the request has started, plus the
        /// state passed in; it may run on a thread other than the caller's.
        /// </summary>
        public delegate void HttpCallback(WebResponse response, object state);

        public static string GET = "GET";
        public static string POST = "POST";
        public static string DELETE = "DELETE";
        public static string PUT = "PUT";

        /// <summary>
        /// Shortcut for a GET request with no body.
        /// </summary>
        public static bool RequestGetWebResponse(string uri, Dictionary<string, string> headers, HttpCallback callback, object state)
        {
            return RequestGetWebResponse(uri, GET, headers, callback, state);
        }

        public static bool RequestGetWebResponse(string uri, string method, Dictionary<string, string> headers, HttpCallback callback, object state)
        {
            HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(uri);

            // PUT and DELETE go out as POST, with the real verb carried in X-HTTP-Method-Override;
            // string == compares contents, so any string equal to "PUT" matches.
            if (method == PUT || method == DELETE)
            {
                httpRequest.Headers["X-HTTP-Method-Override"] = method;
                httpRequest.Method = "POST";
            }
            else
            {
                httpRequest.Method = method;
            }

            if (headers != null)
            {
                foreach (string key in headers.Keys)
                {
                    // Caller headers are applied after the override header, so a caller header
                    // with the same name replaces it.
                    httpRequest.Headers[key] = headers[key];
                }
            }

            HttpObjectState webState = new HttpObjectState
            {
                Request = httpRequest,
                State = state,
                Callback = callback
            };

            try
            {
                webState.Request.BeginGetResponse(new AsyncCallback(OnReplyGetHttpResponse), webState);
            }
            catch
            {
                // A failure to start is reported only through the return value; the callback is
                // not invoked.
                return false;
            }

            TestConsole.Write("RequestGetWebResponse - URI sent - " + uri, TestConsole.StringType.eRequest);

            return true;
        }

        static public bool RequestGetWebResponse(string uri, string method, string body, Dictionary<string, string> headers, HttpCallback callback, object state)
        {
            HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(uri);

            if (method == PUT || method == DELETE)
            {
                httpRequest.Headers["X-HTTP-Method-Override"] = method;
                httpRequest.Method = "POST";
            }
            else
            {
                httpRequest.Method = method;
            }

            // With a null body the length is fixed at zero, yet the request stream is still
            // opened, and writing a null string adds nothing.
            if (body == null)
                httpRequest.ContentLength = 0;

            if (headers != null)
            {
                foreach (string key in headers.Keys)
                {
                    httpRequest.Headers[key] = headers[key];
                }
            }

            HttpObjectState webState = new HttpObjectState
            {
                Request = httpRequest,
                State = state,
                Body = body,
                Callback = callback
            };

            try
            {
                // Unlike the bodyless overload, this path starts by requesting a stream to write
                // the body into.
                httpRequest.BeginGetRequestStream(new AsyncCallback(OnReplyGetNetworkStream), webState);
            }
            catch
            {
                return false;
            }

            TestConsole.Write("RequestGetWebResponse - URI sent - " + uri, TestConsole.StringType.eRequest);
            return true;
        }

        private static void OnReplyGetNetworkStream(IAsyncResult result)
        {
            HttpObjectState webState = (HttpObjectState)result.AsyncState;
            Stream stream;

            // Each step below stops at its first exception and hands the callback a null response.
            try
            {
                stream = webState.Request.EndGetRequestStream(result);
            }
            catch
            {
                RaiseErrorCallback(webState);
                return;
            }

            StreamWriter streamWriter;

            try
            {
                streamWriter = new StreamWriter(stream);
            }
            catch
            {
                RaiseErrorCallback(webState);
                return;
            }

            try
            {
                streamWriter.Write(webState.Body);
            }
            catch
            {
                RaiseErrorCallback(webState);
                return;
            }
            try
            {
                // Closing the writer flushes the body and closes the request stream, which has to
                // happen before the response is requested.
                streamWriter.Close();

                webState.Request.BeginGetResponse(new AsyncCallback(OnReplyGetHttpResponse), webState);
            }
            catch
            {
                RaiseErrorCallback(webState);
                return;
            }
        }

        private static void OnReplyGetHttpResponse(IAsyncResult result)
        {
            WebResponse response = null;
            HttpObjectState webState = (HttpObjectState)result.AsyncState;

            try
            {
                // HttpWebRequest also throws a WebException here for error status codes, so those
                // reach the callback as null too.
                response = webState.Request.EndGetResponse(result);
            }
            catch (Exception exc)
            {
                TestConsole.Write("OnReplyGetHttpResponse: EndGetResponse threw - " + exc.Message, TestConsole.StringType.eError);
                if (exc.InnerException != null)
                    TestConsole.Write("OnReplyGetHttpResponse: Inner exception - " + exc.InnerException, TestConsole.StringType.eError);
            }

            // The callback receives ownership of the response; nothing here closes it.
            if (webState.Callback != null)
                webState.Callback(response, webState.State);
        }

        private static void RaiseErrorCallback(HttpObjectState objectState)
        {
            if (objectState.Callback != null)
                objectState.Callback(null, objectState.State);
        }

        /// <summary>
        /// Per-request carrier, passed as the AsyncState of each Begin call.
        /// </summary>
        private class HttpObjectState
        {
            public HttpWebRequest Request { get; set; }
            public object State { get; set; }
            public string Body { get; set; }
            public HttpCallback Callback { get; set; }
        }
    }
}
