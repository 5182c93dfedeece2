/*
 * Holds two static methods whose bodies are empty, so calling them has no effect.
 */
using System;

namespace Valnebex.Web.Silverlight.Core.Services.Ack
{
    public class AckService
    {
        public static void SendAckToServer()
        {
        }

        private static void HttpWebRequest_AckRequestCompleted(IAsyncResult result)
        {

        }
    }
}
