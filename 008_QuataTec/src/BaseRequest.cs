using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Valnebex.Web.Silverlight.Core.Services;

namespace QuataTec
{
    /// <summary>
    /// Base of every request of the test application: holds the url template, formats the
    /// parameters into it, sends it to the server in force and prints the request and the reply
    /// on the console.
    /// </summary>
    public abstract class BaseRequest
    {
        /// <summary>
        /// The url template relative to the server, e.g. "list-devices?siteuri={0}".
        /// </summary>
        protected string   m_Url            = null;
        /// <summary>
        /// The template with the parameters of the last request.
        /// </summary>
        protected string   m_UrlRequest     = null;
        /// <summary>
        /// The absolute url of the last request.
        /// </summary>
        protected string   m_UrlFullRequest = null;
        protected string   m_Help           = null;
        /// <summary>
        /// Request timeout in milliseconds.
        /// </summary>
        protected int      m_Timeout        = 100000;
        /// <summary>
        /// Names of the parameters, shown by the GUI; taken from the "name={n}" pairs of the
        /// template unless a request sets them.
        /// </summary>
        protected string[] m_ParamNames     = null;
        protected int      m_ParamCount     = 0;
        /// <summary>
        /// Whether the request is sent with the session cookie (all but login).
        /// </summary>
        protected bool     m_bSessionRequest = true;
        protected RequestType m_RequestType = RequestType.GET;

        protected BaseRequest(string url)
            : this(url, true, RequestType.GET, null)
        { }
        protected BaseRequest(string url, string help)
            : this(url, true, RequestType.GET, help)
        { }
        protected BaseRequest(string url, bool session_request)
            : this(url, session_request, RequestType.GET, null)
        { }
        protected BaseRequest(string url, bool session_request, RequestType request_type)
            : this(url, session_request, request_type, null)
        { }
        protected BaseRequest(string url, bool session_request, RequestType request_type, string help)
        {
            m_Url = url;
            m_UrlRequest = url;
            m_bSessionRequest = session_request;
            m_RequestType = request_type;
            m_Help = help;

            List<string> names = new List<string>();
            foreach (Match match in Regex.Matches(url, @"(\w+)=\{(\d+)\}"))
                names.Add(match.Groups[1].Value);
            m_ParamNames = names.ToArray();
            m_ParamCount = Regex.Matches(url, @"\{\d+\}").Count;
        }

        public SessionContext GlobalSessionContext { get; set; }

        public int Timeout
        {
            get { return m_Timeout; }
            set { m_Timeout = value; }
        }

        public string Help
        {
            get { return m_Help; }
        }

        public string[] ParamNames
        {
            get { return m_ParamNames; }
        }

        /// <summary>
        /// The template's path, without its query.
        /// </summary>
        public string Name
        {
            get { return m_Url.Split('?')[0]; }
        }

        /// <summary>
        /// Scheme, host and port of the server in force. A request with a session context takes
        /// them from it and keeps them in SourceHost, where a request made without one (such as
        /// the stop-stream of a closed viewer) finds them.
        /// </summary>
        protected string ServerUrl()
        {
            if (GlobalSessionContext != null && GlobalSessionContext.NucleusIP != null)
                SourceHost.BasicUrl = String.Format("{0}://{1}:{2}/", GlobalSessionContext.SecureConnection ? "https" : "http",
                    GlobalSessionContext.NucleusIP, Properties.Settings.Default.ServerPort);
            return SourceHost.BasicUrl;
        }

        /// <summary>
        /// Sends the request and prints the reply; null if it failed.
        /// </summary>
        public virtual HttpWebResponse SendRequest(string[] url_params, string session_id)
        {
            HttpWebRequest request;
            return SendRequest(url_params, session_id, out request);
        }

        public HttpWebResponse SendRequest(string[] url_params, string session_id, out HttpWebRequest request)
        {
            return SendRequest(url_params, session_id, out request, true);
        }

        /// <summary>
        /// A null session id stands for the session context's. With read_response false the
        /// response comes back unread and open (streams, replies to parse); else its body is
        /// printed and it is closed.
        /// </summary>
        public HttpWebResponse SendRequest(string[] url_params, string session_id, out HttpWebRequest request, bool read_response)
        {
            request = null;
            if (FormatParametersInRequest(ref url_params) == false)
                return null;

            if (session_id == null && GlobalSessionContext != null)
                session_id = GlobalSessionContext.SessionID;

            m_UrlFullRequest = ServerUrl() + m_UrlRequest;
            try
            {
                request = (HttpWebRequest)WebRequest.Create(m_UrlFullRequest);
                request.Method = m_RequestType.ToString();
                request.Timeout = m_Timeout;
                if (m_RequestType == RequestType.POST)
                    request.ContentLength = 0;
                if (m_bSessionRequest && session_id != null)
                    request.Headers[HttpRequestHeader.Cookie] = session_id;

                TestConsole.Write("Sending request <" + m_UrlFullRequest + ">", TestConsole.StringType.eRequest);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                if (read_response)
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                        TestConsole.Write("Got response for <" + m_UrlFullRequest + "> :\n" + reader.ReadToEnd(), TestConsole.StringType.eResponse);
                    response.Close();
                }
                return response;
            }
            catch (WebException wex)
            {
                string str = String.Format("url request {0} failed due to <{1}> exception!", m_UrlFullRequest, wex.Message);
                TestConsole.Write(str, TestConsole.StringType.eError);
                if (wex.Status == WebExceptionStatus.ProtocolError && wex.Response != null)
                {
                    using (StreamReader reader = new StreamReader(wex.Response.GetResponseStream()))
                        BadRequestMessage(reader.ReadToEnd());
                    wex.Response.Close();
                }
            }
            catch (Exception e)
            {
                string str = String.Format("url request {0} failed due to <{1}> exception!", m_UrlFullRequest, e.Message);
                TestConsole.Write(str, TestConsole.StringType.eError);
            }
            return null;
        }

        /// <summary>
        /// Puts the parameters into the template; false (nothing is sent) when there are fewer
        /// than the template takes.
        /// </summary>
        protected virtual bool FormatParametersInRequest(ref string[] url_params)
        {
            if ((url_params == null ? 0 : url_params.Length) < m_ParamCount)
            {
                BadParameterRequestMessage();
                return false;
            }
            m_UrlRequest = String.Format(m_Url, url_params ?? new string[0]);
            return true;
        }

        protected void BadParameterRequestMessage()
        {
            string str = String.Format("Bad parameters for request <{0}>!", m_Url);
            if (m_Help != null)
                str += "\n" + m_Help;
            TestConsole.Write(str, TestConsole.StringType.eError);
        }

        protected void BadRequestMessage(string message)
        {
            string str = String.Format("Server refused request <{0}>: {1}", m_UrlFullRequest, message);
            TestConsole.Write(str, TestConsole.StringType.eError);
        }
    }
}
