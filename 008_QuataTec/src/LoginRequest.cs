using System;
using System.Net;

namespace QuataTec
{
    /// <summary>
    /// Login request; on success it stores the session cookie in the shared session context and
    /// tunes the connection pool for the server.
    /// </summary>
    public class LoginRequest : BaseRequest
    {
        public LoginRequest() : base("login?type={0}&username={1}&password={2}", false)
        {
            // Login gets a 60 second timeout.
            m_Timeout = 60000;
        }

        public override HttpWebResponse SendRequest(string[] url_params, string session_id)
        {
            HttpWebResponse web_response = base.SendRequest(url_params, session_id);

            // A null response means the request failed, so the stored session is left as it was.
            if (web_response == null)
                return null;

            UpdateAppWithLoginResponse(web_response);

            return web_response;
        }

        public virtual void UpdateAppWithLoginResponse(HttpWebResponse web_response)
        {
            if (web_response == null)
                return;

            int i;

            for (i = 0; i < web_response.Headers.Count; ++i)
            {
                // Only the first Set-Cookie header is kept, and it is stored whole as the session
                // ID.
                if (web_response.Headers.AllKeys[i] == "Set-Cookie")
                {
                    if (GlobalSessionContext != null)
                        GlobalSessionContext.SessionID = web_response.Headers[i];
                    break;
                }
            }

            // The service point is looked up from the full request URL, so the limits apply to
            // that host.
            ServicePoint servicePoint = ServicePointManager.FindServicePoint(new Uri(m_UrlFullRequest));
            servicePoint.ConnectionLimit = (int)Properties.Settings.Default.ServicePointConnectionLimit;
            // The idle time of a ServicePoint is the amount of time that the ServicePoint has not had any open connection
            // and is thus not being used. The default ServicePoint.MaxIdleTime property value of 100 seconds should be 
            // reasonable for most cases, but you can adjust it as desired. To avoid having connections closed on you, set
            // this to be something longer than the amount of time between calls.
            servicePoint.MaxIdleTime = 600000; // 10 minutes in milliseconds
        }
    }
}
