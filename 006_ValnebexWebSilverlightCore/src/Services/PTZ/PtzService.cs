/*
 * Sends one PTZ command for a camera as an HTTP PUT to that camera's stream resource, and raises
 * PerformPtzActionCompleted when the reply comes back.
 */
using System;
using System.Net;
using Valnebex.Web.Silverlight.Core.DomainModel.PTZ;
using Valnebex.Web.Silverlight.Core.DomainModel.Sites;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

namespace Valnebex.Web.Silverlight.Core.Services.PTZ
{
    public class PtzService
    {
        #region Public  events

        public static event EventHandler PerformPtzActionCompleted;

        #endregion

        #region Public methods

        public static void RequestPerformPtzAction(UInt64 nCameraContext, PtzCommandEnum eCommand, UInt64 nParam1, UInt64 nParam2)
        {
            // The camera context selects the stream resource; playback requests use the same
            // stream/{context} URL.
            String url = String.Format("{0}stream/{1}", SourceHost.BasicUrl, nCameraContext);

            // The command is sent as its numeric enum value, e.g. a value of 3 with params 10 and
            // 0 gives "ptz-action=3&param1=10&param2=0".
            String webData = String.Format("ptz-action={0}&param1={1}&param2={2}", (UInt64)eCommand, nParam1, nParam2);

            HttpUtil.RequestGetWebResponse(url, HttpUtil.PUT, webData, null, OnReplyPerformPtzAction, null);
        }

        #endregion

        #region Private methods

        #region Handle HTTP Replies

        private static void OnReplyPerformPtzAction(WebResponse webResponse, object state)
        {
            // The event fires on every reply without inspecting it, so listeners learn only that
            // the request finished, not whether the camera accepted it.
            if (PerformPtzActionCompleted != null) PerformPtzActionCompleted(null, new EventArgs());
        }

        #endregion Handle HTTP Replies

        #endregion
    }
}
