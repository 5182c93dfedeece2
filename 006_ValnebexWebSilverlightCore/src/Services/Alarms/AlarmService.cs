/*
 * Hands alarm lists to subscribers through two static events, raised on the UI thread.
 * RequestAlarmsAsynchronous contacts no server: it builds a fixed XML reply holding five identical
 * alarm entries and parses it the same way a real reply would be.
 * HttpWebRequest_RequestAlarmsCompleted parses an asynchronous web result with the same checks. A
 * reply counts as a success only when it parses, has a header and the header's Result is 0;
 * anything else raises RequestFailed with that header.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Utilities;
using Valnebex.Web.Silverlight.Core.Services.Logs;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

using AlarmsCollection = Valnebex.Web.Silverlight.Core.DomainModel.Alarms.AlarmCollection;

namespace Valnebex.Web.Silverlight.Core.Services.Alarms
{
    public static class AlarmService
    {
        public static event EventHandler<RequestAlarmsAsyncEventArgs> RequestAlarmsCompleted;
        public static event EventHandler<RequestFailedEventArgs> RequestFailed;

        public static void RequestAlarmsAsynchronous()
        {
            // The header carries Result 0, so parsing this reply always leads to the completed
            // event, not to RequestFailed.
            string sReply = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
            sReply += "<Response>";
            sReply += "<Header>";
            sReply += "<Result>0</Result>";
            sReply += "<Description>OK</Description>";
            sReply += "<Context>1234</Context>";
            sReply += "</Header>";
            sReply += "<Data>";
            sReply += "<Alarms>";
            sReply +=
                "<Alarm AlarmType=\"External\" AlarmValue=\"1234\" SiteName=\"Kollector_1\" DeviceName=\"Camera_1\" LocalTime=\"2009-11-16T15:48:33.000\" RemoteTime=\"2009-11-16T13:48:33.000\" TimeZoneId=\"0\" />";
            sReply +=
                "<Alarm AlarmType=\"External\" AlarmValue=\"1234\" SiteName=\"Kollector_1\" DeviceName=\"Camera_1\" LocalTime=\"2009-11-16T15:48:33.000\" RemoteTime=\"2009-11-16T13:48:33.000\" TimeZoneId=\"0\" />";
            sReply +=
                "<Alarm AlarmType=\"External\" AlarmValue=\"1234\" SiteName=\"Kollector_1\" DeviceName=\"Camera_1\" LocalTime=\"2009-11-16T15:48:33.000\" RemoteTime=\"2009-11-16T13:48:33.000\" TimeZoneId=\"0\" />";
            sReply +=
                "<Alarm AlarmType=\"External\" AlarmValue=\"1234\" SiteName=\"Kollector_1\" DeviceName=\"Camera_1\" LocalTime=\"2009-11-16T15:48:33.000\" RemoteTime=\"2009-11-16T13:48:33.000\" TimeZoneId=\"0\" />";
            sReply +=
                "<Alarm AlarmType=\"External\" AlarmValue=\"1234\" SiteName=\"Kollector_1\" DeviceName=\"Camera_1\" LocalTime=\"2009-11-16T15:48:33.000\" RemoteTime=\"2009-11-16T13:48:33.000\" TimeZoneId=\"0\" />";
            sReply += "</Alarms>";
            sReply += "</Data>";
            sReply += "</Response>";

            GetListOfAlarmsTestReply(sReply);
        }

        private static void GetListOfAlarmsTestReply(string sReply)
        {
            // The parse names AlarmsResponseData as the target type and the result is cast to it
            // directly.
            AlarmsResponseData response = (AlarmsResponseData) ResponseHelper.GetResponseFromString(sReply, typeof (AlarmsResponseData));

            if (response == null || response.Header == null || response.Header.Result != 0)
            {
                // SendToUiThread runs the raise on the UI thread, so subscribers may touch
                // controls directly.
                Execute.Instance.SendToUiThread(param1 => RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)), null);
            }
            else
            {
                // Subscribers receive the Alarms collection of the parsed Data element, five
                // entries for the fixed reply.
                Execute.Instance.SendToUiThread(param1 => RaiseRequestAlarmsCompleted(new RequestAlarmsAsyncEventArgs(response.Data.Alarms)), null);
            }
        }

        private static void HttpWebRequest_RequestAlarmsCompleted(IAsyncResult result)
        {
            // Same decision as for the fixed reply, but the XML comes from the completed
            // asynchronous request.
            AlarmsResponseData response =(AlarmsResponseData) ResponseHelper.GetResponseFromAsyncResult(result, typeof (AlarmsResponseData));

            if (response == null || response.Header == null || response.Header.Result != 0)
            {
                Execute.Instance.SendToUiThread(param1 => RaiseRequestFailed(RequestFailedEventArgs.Create(response.Header)), null);
            }
            else
            {
                Execute.Instance.SendToUiThread(param1 => RaiseRequestAlarmsCompleted(new RequestAlarmsAsyncEventArgs(response.Data.Alarms)), null);
            }
        }

        /// <summary>
        /// The sender is null because the service is static; with no subscribers nothing happens.
        /// </summary>
        private static void RaiseRequestAlarmsCompleted(RequestAlarmsAsyncEventArgs e)
        {
            if (RequestAlarmsCompleted != null)
            {
                RequestAlarmsCompleted(null, e);
            }
        }

        private static void RaiseRequestFailed(RequestFailedEventArgs e)
        {
            if (RequestFailed != null)
            {
                RequestFailed(null, e);
            }
        }

    }

    /// <summary>
    /// Carries the parsed alarm collection; the parameterless constructor supplies an empty
    /// collection, so Alarms is non-null unless null is passed in.
    /// </summary>
    public class RequestAlarmsAsyncEventArgs : EventArgs
    {
        private AlarmsCollection _alarms;

        public RequestAlarmsAsyncEventArgs() : this(new AlarmsCollection())
        {
        }

        public RequestAlarmsAsyncEventArgs(AlarmsCollection alarmCollection)
        {
            Alarms = alarmCollection;
        }

        public AlarmsCollection Alarms
        {
            get { return _alarms; }
            private set { _alarms = value; }
        }
    }
}
