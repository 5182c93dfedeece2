using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Valnebex.Web.Silverlight.Core.DomainModel.Alarms;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.Logs;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;
using Valnebex.Web.Silverlight.Core.Utilities.HTTP;

namespace Valnebex.Web.Silverlight.Core.Events
{
    /// <summary>
    /// Singleton that long-polls the server's alarms for the session (poll-valnebex-alarms; the
    /// server holds the request until there are new alarms) and hands each new alarm to the
    /// registered handlers. Destroy stops it.
    /// </summary>
    public class EventsManager
    {
        /// <summary>
        /// Wait before polling again after a failed poll.
        /// </summary>
        private const int RETRY_WAIT_MS = 5000;

        private static EventsManager s_Instance = null;

        private readonly List<IEventHandler> _handlers = new List<IEventHandler>();
        private string _sSessionId = null;
        private bool _bPolling = false;
        private volatile bool _bRunning = true;

        private EventsManager()
        {
        }

        public static EventsManager Instance
        {
            get
            {
                lock (typeof(EventsManager))
                {
                    if (s_Instance == null)
                        s_Instance = new EventsManager();
                    return s_Instance;
                }
            }
        }

        /// <summary>
        /// Stops polling and drops the handlers; the next Instance read creates a new manager.
        /// </summary>
        public static void Destroy()
        {
            lock (typeof(EventsManager))
            {
                if (s_Instance != null)
                {
                    s_Instance._bRunning = false;
                    lock (s_Instance._handlers)
                        s_Instance._handlers.Clear();
                    s_Instance = null;
                }
            }
        }

        /// <summary>
        /// Starts polling for the session (once; a new session id is used by the next poll).
        /// </summary>
        public void Initialize(string sSessionId)
        {
            lock (this)
            {
                _sSessionId = sSessionId;
                if (_bPolling)
                    return;
                _bPolling = true;
            }
            Poll();
        }

        /// <summary>
        /// Adds a handler of new alarms; a handler registered twice is called once.
        /// </summary>
        public void Register(IEventHandler handler)
        {
            lock (_handlers)
            {
                if (!_handlers.Contains(handler))
                    _handlers.Add(handler);
            }
        }

        private void Poll()
        {
            if (!_bRunning)
                return;
            // The session goes in the request itself: the current view model may not hold it yet.
            string url = string.Format("{0}poll-valnebex-alarms?valnebex_id={1}", SourceHost.BasicUrl, _sSessionId);
            if (!HttpUtil.RequestGetWebResponse(url, null, OnReplyPoll, null))
                RetryLater();
        }

        private void OnReplyPoll(WebResponse webResponse, object state)
        {
            AlarmsResponseData response = ResponseHelper.GetResponseFromWebResponse(webResponse, typeof(AlarmsResponseData)) as AlarmsResponseData;
            if (!_bRunning)
                return;

            if (!ResponseHelper.IsResponseOk(response))
            {
                LogService.LogError("EventsManager: polling alarms failed");
                RetryLater();
                return;
            }

            if (response.Data != null && response.Data.Alarms != null)
            {
                List<IEventHandler> handlers;
                lock (_handlers)
                    handlers = new List<IEventHandler>(_handlers);
                foreach (Alarm alarm in response.Data.Alarms)
                {
                    foreach (IEventHandler handler in handlers)
                        handler.HandleNewAlarm(alarm);
                }
            }
            Poll();
        }

        private void RetryLater()
        {
            Timer timer = null;
            timer = new Timer(delegate
            {
                timer.Dispose();
                Poll();
            }, null, RETRY_WAIT_MS, Timeout.Infinite);
        }
    }
}
