/*
 * Sends the logout request through BaseRequest, then clears the shared session ID once a response
 * comes back.
 */
using System.Net;

namespace QuataTec
{
    public class LogoutRequest : BaseRequest
    {
        public LogoutRequest() : base("logout") {}

        public override HttpWebResponse SendRequest(string[] url_params, string session_id)
        {
            HttpWebResponse web_response = base.SendRequest(url_params, session_id);

            // A null response leaves the session ID unchanged.
            if (web_response == null)
                return null;

            if (GlobalSessionContext != null)
                GlobalSessionContext.SessionID = null;

            return web_response;
        }
    }
}
