namespace Valnebex.Web.Silverlight.Core.Services.Settings
{
    using System;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Threading;
    using System.Windows.Threading;

    using Valnebex.Web.Silverlight.Core.Utilities.HTTP;
    using Valnebex.Web.Silverlight.Core.Services.ServiceModel;

    /// <summary>
    /// The SettingsService provides wrap up of all the access to the RESTful services for settings
    /// </summary>
    /// 
    public static class SettingsService
    {
        #region Static

        /// <summary>
        /// Handlers of RequestMaskingCompleted are run through this context, so they may touch UI
        /// elements even though the web reply arrives on another thread.
        /// </summary>
        private static readonly SynchronizationContext _synchronizationContext = new DispatcherSynchronizationContext();

        #endregion

        #region events

        /// <summary>
        /// The event which indicates the completion of requesting object masking settings service
        /// </summary>
        public static event EventHandler<RequestCameraMaskingAsyncEventArgs> RequestMaskingCompleted;

        #endregion

        #region Camera Settings

        /// <summary>
        /// Request Camera Masking Settings, asynchronous
        /// </summary>
        public static void RequestCameraMaskingSettings(string uri, object device)
        {
            const string PATTERN = "{0}camera/{1}/masking";
            string url = string.Format(PATTERN, SourceHost.BasicUrl, uri);
            // The device object comes back as the callback state and goes into the event args, so
            // listeners can tell which request a reply belongs to.
            HttpUtil.RequestGetWebResponse(url, null, OnReplyGetCameraMasking, device);
        }

        /// <summary>
        /// The callback for Requesting all object masking settings service reply
        /// </summary>
        private static void OnReplyGetCameraMasking(WebResponse response, object state)
        {
            RequestCameraMaskingAsyncEventArgs eventArgs;

            GetCameraMaskingResponseData result = ResponseHelper.GetResponseFromWebResponse(response,
                typeof(GetCameraMaskingResponseData)) as GetCameraMaskingResponseData;
            // A null result means the reply could not be read as GetCameraMaskingResponseData. A
            // nonzero Header.Result is a server-reported failure. Both are reported as an
            // Exception with no masking data rather than thrown.
            if (result == null || result.Header.Result != 0)
                eventArgs = new RequestCameraMaskingAsyncEventArgs(state, null) { Exception = new System.Exception() };
            else 
                eventArgs = new RequestCameraMaskingAsyncEventArgs(state, result.Data.Masking);

            // Send is synchronous, so the reply thread waits until every handler has returned.
            _synchronizationContext.Send(param => RaiseRequestCameraMaskingCompleted(eventArgs), null);
        }

        /// <summary>
        /// Raise the Request Object Masking Completed event
        /// </summary>
        private static void RaiseRequestCameraMaskingCompleted(RequestCameraMaskingAsyncEventArgs e)
        {
            // The event is static, so it is raised with a null sender.
            if (RequestMaskingCompleted != null)
                RequestMaskingCompleted(null, e);
        }

        #endregion
    }
}
