/*
 * Hosts WCF endpoints that receive event notifications from cameras and routes each one to the
 * subscription for the sending IP. Gates that ask for the same local IP and port share one
 * BaseNotificationPointEx, which owns a ServiceHost that is closed when its last gate is
 * destroyed. A point keeps one NotificationSubscription per camera IP. Each is created by a
 * Subscribe request that names the point's own URI as the consumer. NotificationService receives
 * Notify calls, picks the point by the URI the message arrived on and the subscription by the
 * remote IP, then runs the caller's callback. Other operations look up the subscription by camera
 * IP in the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using OnvifWcfLib.Event;


namespace OnvifWcfLib
{
    /// <summary>
    /// Handle given to callers. It holds a shared point and forwards subscription calls to it.
    /// Several gates may hold the same point, and the point's gate list acts as its reference
    /// count.
    /// </summary>
    public class BaseNotificationGate
    {
        #region static ---------------------------

        /// <summary>
        /// Serializes Create and Destroy across all gates, so finding, starting and stopping a
        /// point and editing its gate list never interleave.
        /// </summary>
        private static object _myStaticLocker = new object();

        #endregion

        #region private -----------------------------------

        /// <summary>
        /// Shared with every other gate created for the same IP and port, and set to null by
        /// Destroy.
        /// </summary>
        private BaseNotificationPointEx _point;

        #endregion

        #region static Create method --------------------------------

        /// <summary>
        /// Returns a gate on an existing point for the IP and port, or starts a new point. Returns
        /// null if the lock is not obtained within 2000 ms, if the host cannot be started, or if
        /// the found point is a plain BaseNotificationPoint.
        /// </summary>
        public static BaseNotificationGate Create(IPAddress hostIP, int hostPort)
        {
            bool taken = false;
            // Bounded wait: if another Create or Destroy holds the lock for more than 2 s, this
            // call gives up instead of blocking.
            Monitor.TryEnter(_myStaticLocker, 2000, ref taken);
            if (!taken)
            {
                Util.Err ("BaseNotificationGate.Create - Fails to LOCK!!");
                return null;
            }

            // The try begins only after the lock is taken, so the finally never exits a lock this
            // thread does not hold.
            try
            {
                // A null hostIP falls back to the address from Util.GetLocalIpAddress1.
                IPAddress ip = hostIP ?? Util.GetLocalIpAddress1();

                // With hostPort 0, any point already listening on that IP is reused, whatever its
                // port. With a nonzero port, only a point on that exact port matches.
                IBaseNotificationPoint point = NotificationService.FindPoint(ip, hostPort);
                if (point == null)
                {
                    // Port 0 means "pick one": the OS assigns a free port to a throwaway socket,
                    // and the new host uses that number.
                    int port =  (hostPort > 0) ? hostPort : FindFreePortForLocalIP(ip);
                    point = BaseNotificationPointEx.Start(ip, port);
                    if (point == null)
                    {
                        Util.Err ("BaseNotificationGate.Create: BaseNotificationPointEx.Start failed");
                        return null;
                    }
                }

                // FindPoint can also return points registered through BaseNotificationPoint.Open.
                // Those are not BaseNotificationPointEx and cannot track gates, so they are
                // refused.
                var pointEx = point as BaseNotificationPointEx;
                if (pointEx == null)
                {
                    Util.Err("BaseNotificationGate.Create: found Point is not BaseNotificationPointEx");
                    return null;
                }

                var result = new BaseNotificationGate(pointEx);
                // The gate is registered here, still under the lock, so Destroy cannot stop a
                // point between its reuse and the new gate being counted.
                pointEx.AddGate(result);
                return result;
            }
            finally
            {
                Monitor.Exit(_myStaticLocker);
            }
        }

        /// <summary>
        /// Uses the local IP from Util.GetLocalIpAddress1 and port 0, so it reuses any point on
        /// that IP or starts one on a free port.
        /// </summary>
        public static BaseNotificationGate Create()
        {
            return Create(null, 0);
        }

        #endregion

        private BaseNotificationGate(BaseNotificationPointEx point)
        {
            _point = point;
        }

        /// <summary>
        /// Removes this gate and, if it was the last one, closes the point's host and unregisters
        /// the point. It runs under the same lock as Create, so a concurrent Create cannot pick up
        /// a point that is being stopped.
        /// </summary>
        public void Destroy()
        {
            lock (_myStaticLocker)
            {
                _point.RemoveGate(this);

                if (!_point.HasAnyGates())
                    _point.Stop();

                _point = null;
            }
        }

        /// <summary>
        /// Binds an IPv4 TCP socket to port 0 so the OS chooses a free port, reads that port back,
        /// and releases it when the socket is disposed.
        /// </summary>
        private static int FindFreePortForLocalIP(IPAddress ip)
        {
            using (var sock = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                var localEP = new IPEndPoint(ip, 0);
                sock.Bind(localEP);
                var free = sock.LocalEndPoint as IPEndPoint;
                return free.Port;
            }
        }

        #region encapsulate BaseNotificationPoint methods --------------

        /// <summary>
        /// The forwarded calls below all key on the camera IP, and the point keeps at most one
        /// subscription per IP.
        /// </summary>
        public bool Subscribe(IPAddress ip, string eventUri, WcfCredentials cred, int httpTimeoutSecs,
            Action<IPAddress, NotificationMessageHolderType[]> callback)
        {
            return _point.Subscribe(ip, eventUri, cred, httpTimeoutSecs, callback);
        }

        public bool SetSynchronizationPoint(IPAddress ip)
        {
            return _point.SetSynchronizationPoint(ip);
        }

        public bool Renew(IPAddress ip)
        {
            return _point.Renew(ip);
        }

        public bool Unsubscribe(IPAddress ip)
        {
            return _point.Unsubscribe(ip);
        }

        public DateTime GetExpirationTime(IPAddress ip)
        {
            return _point.GetExpirationTime(ip);
        }

        #endregion

        #region BaseNotificationPointEx class -------------

        /// <summary>
        /// Point variant that also records which gates use it, so the host lives as long as at
        /// least one gate does. Its gate list is touched only from Create and Destroy, both under
        /// _myStaticLocker.
        /// </summary>
        private class BaseNotificationPointEx : BaseNotificationPoint
        {
            private List<BaseNotificationGate> _gates = new List<BaseNotificationGate>();

            private BaseNotificationPointEx(ServiceHost host, IPAddress hostIP, int hostPort)
                : base(host, hostIP, hostPort)
            {}

            /// <summary>
            /// Opens a host at the URI from BuildHostUri and registers the point with
            /// NotificationService so incoming Notify calls can be routed to it.
            /// </summary>
            internal static BaseNotificationPointEx Start(IPAddress hostIP, int hostPort)
            {
                // http://..../onvif/notif_service 
                string hostUri = BuildHostUri(hostIP, hostPort);

                // Activate service on that URI;
                ServiceHost host = ActivateHost(hostUri);
                if (host == null)
                {
                    Util.Err("BaseNotificationPointEx.Start: ActivateHost failed");
                    return null;
                }

                var point = new BaseNotificationPointEx(host, hostIP, hostPort);
                NotificationService.AddNotificationPoint(point);

                Util.Log("BaseNotificationPointEx.Start: OK. Uri={0}", hostUri);
                return point;
            }

            /// <summary>
            /// Closes the host and unregisters the point through the base Close.
            /// </summary>
            internal void Stop()
            {
                Close();
            }

            #region Gates

            internal void AddGate(BaseNotificationGate gate)
            {
                _gates.Add(gate);
            }

            internal void RemoveGate(BaseNotificationGate gate)
            {
                _gates.Remove(gate);
            }

            /// <summary>
            /// Destroy calls this after RemoveGate. False means no gate remains, so the point is
            /// stopped.
            /// </summary>
            internal bool HasAnyGates()
            {
                return _gates.Any();
            }

            #endregion
        }

        #endregion
    }

    /// <summary>
    /// Owns one ServiceHost for a local IP and port, plus the list of camera subscriptions that
    /// deliver to it. The subscription list also serves as the lock for every operation that reads
    /// or changes it, including dispatch of incoming notifications.
    /// </summary>
    internal class BaseNotificationPoint : IBaseNotificationPoint
    {
        #region fields ---------------------

        private readonly ServiceHost _host;
        private readonly IPAddress _hostIP;
        private readonly int _hostPort;

        /// <summary>
        /// Holds at most one entry per camera IP, enforced by Subscribe.
        /// </summary>
        private List<NotificationSubscription> _subscriptions = new List<NotificationSubscription>();

        #endregion
        #region props -----------------

        public IPAddress HostIP { get { return _hostIP; } }

        public int HostPort { get { return _hostPort; } }

        #endregion

        protected BaseNotificationPoint(ServiceHost host, IPAddress hostIP, int hostPort)
        {
            _host = host;
            _hostIP = hostIP;
            _hostPort = hostPort;
        }

        #region public methods ------------------

        /// <summary>
        /// Subscribe for notifications from the camera at ip
        /// </summary>
        public bool Subscribe(IPAddress ip, string eventUri, WcfCredentials cred, int httpTimeoutSecs, Action<IPAddress, NotificationMessageHolderType[]> callback)
        {
            // The whole remote Subscribe call runs under the lock, so the duplicate check and the
            // add cannot race. Other operations on this point wait until it finishes.
            lock (_subscriptions)
            {
                if (_subscriptions.Any(s => s.IP.Equals(ip)))
                {
                    Util.Err("BaseNotificationPoint.Subscribe - Subscription already exists: {0}", ip);
                    return false;
                }

                // participate in events subscribe on that URI;
                string consumerHostUri = GetHostBaseUri();
                // The consumer address the camera will post to is this point's own host URI, the
                // same string NotificationService compares against a message's Via.
                var sub = NotificationSubscription.Subscribe(ip, eventUri, consumerHostUri, cred, httpTimeoutSecs, callback);
                if (sub == null)
                {
                    Util.Err("BaseNotificationPoint.Subscribe: Subscribe FAILED: {0}", ip);
                    return false;
                }

                _subscriptions.Add(sub);
                return true;
            }
        }

        /// <summary>
        /// Shared lookup: finds the subscription for ip under the lock and runs action on it, with
        /// the lock still held. When no subscription exists, it logs using actionName and returns
        /// failureResult.
        /// </summary>
        private T FindAndPerform<T>(IPAddress ip, string actionName, T failureResult, Func<NotificationSubscription, T> action)
        {
            lock (_subscriptions)
            {
                NotificationSubscription sub = _subscriptions.Find(s => s.IP.Equals(ip));
                if (sub == null)
                {
                    Util.Err("BaseNotificationPoint." + actionName + ": NO Subscription: [{0}]", ip);
                    return failureResult;
                }

                return action(sub);
            }
        }

        /// <summary>
        /// Returns true whenever the subscription exists, even if the action logged a failure,
        /// because the NotificationSubscription methods it wraps swallow their own
        /// SystemExceptions.
        /// </summary>
        private bool FindAndDo(IPAddress ip, string actionName, Action<NotificationSubscription> action)
        {
            return FindAndPerform(ip, actionName, false, s =>
            {
                action(s);
                return true;
            });
        }

        public DateTime GetExpirationTime(IPAddress ip)
        {
            // DateTime.MinValue signals that no subscription exists for ip.
            return FindAndPerform(ip, "GetExpirationTime", DateTime.MinValue, s => s.ExpirationTime);
        }

        public bool SetSynchronizationPoint(IPAddress ip)
        {
            return FindAndDo(ip, "SetSynchronizationPoint", s => s.SetSynchronizationPoint());
        }

        public bool Renew(IPAddress ip)
        {
            // Unlike FindAndDo, this returns the Renew result, so false can mean either no
            // subscription or a failed remote call.
            return FindAndPerform(ip, "Renew", false, s => s.Renew());
        }

        public bool Unsubscribe(IPAddress ip)
        {
            // The local entry is dropped even when the remote Unsubscribe fails, because that
            // method logs and swallows the error. Removal happens inside the lock after Find has
            // returned, so no enumeration is in progress.
            return FindAndDo(ip, "Unsubscribe", s =>
            {
                s.Unsubscribe();
                _subscriptions.Remove(s);
            });
        }

        /// <summary>
        /// Called by NotificationService to notify about events. ipFrom - sender IP.
        /// Extracts data and dispatches it to particular NotificationSubscription
        /// </summary>
        public void OnNotify(IPAddress ipFrom, Notify1 data)
        {
            // The caller's callback runs while this lock and NotificationService's _points lock
            // are both held, so a slow callback delays every other call on this point.
            lock (_subscriptions)
            {
                NotificationMessageHolderType[] messages;
                try
                {
                    // Any exception here, such as one from a null Notify body or message array, is
                    // caught below and only logged. An empty message array is ignored without a
                    // lookup.
                    messages = data.Notify.NotificationMessage;
                    if (messages.Length > 0)
                    {
                        // The sender IP must equal the IP given to Subscribe. Notifications from
                        // any other address are logged and dropped.
                        NotificationSubscription sub = _subscriptions.Find(s => s.IP.Equals(ipFrom));
                        if (sub == null)
                        {
                            Util.Err(" -- BaseNotificationPoint.OnNotify - NO Subscriber: {0}", ipFrom);
                            return;
                        }

                        Util.Log("BaseNotificationPoint - OnNotify from: {0}", ipFrom);
                        sub.HandleNotifications(ipFrom, messages);
                    }
                }
                catch (Exception e)
                {
                    Util.Err("NotificationConsumer.Notify - Exception: {0}", e);
                }
            }
        }

        #endregion

        #region statics ----------------------------

        #region host activation/building

        /// <summary>
        /// Creates a host serving NotificationService at the base URI, with one
        /// NotificationConsumer endpoint at that exact address (empty relative path), then opens
        /// it. Exceptions from construction or Open are not caught here.
        /// </summary>
        protected static ServiceHost ActivateHost(string hostBaseUri)
        {
            var hostUri = new Uri(hostBaseUri);

            // Create the ServiceHost.
            var host = new ServiceHost(typeof(NotificationService), hostUri);
            // Конечная точка для ONVIF-нотификации:

            Binding notifHostBind = Manager.CreateBaseNotifHostBinding();

            var epoint = host.AddServiceEndpoint(typeof(NotificationConsumer), notifHostBind, "");
            foreach (ServiceEndpoint endp in host.Description.Endpoints)
            {
                // With MustUnderstandBehavior(false), WCF does not fault on incoming SOAP headers
                // marked mustUnderstand that it does not process.
                endp.Behaviors.Add(new MustUnderstandBehavior(false));
            }
            host.Open();

            return host;
        }

        /// <summary>
        /// The same IP and port always give the same string, which lets NotificationService match a
        /// message's Via URI to a point by plain string comparison.
        /// </summary>
        protected static string BuildHostUri(IPAddress hostIP, int hostPort)
        {
            const string servicePath = "onvif/notif_service";

            string hostUri = string.Format(@"http://{0}:{1}/{2}", hostIP, hostPort, servicePath);
            return hostUri;
        }

        public string GetHostBaseUri()
        {
            return BuildHostUri(_hostIP, _hostPort);
        }

        /// <summary>
        /// Works like BaseNotificationPointEx.Start, but the resulting point has no gate tracking,
        /// and BaseNotificationGate.Create refuses such a point if it finds one.
        /// </summary>
        public static BaseNotificationPoint Open(IPAddress hostIP, int hostPort)
        {
            // http://..../onvif/notif_service 
            string hostUri = BuildHostUri(hostIP, hostPort);

            // Activate service on that URI;
            ServiceHost host = ActivateHost(hostUri);
            if (host == null)
            {
                Util.Err("BaseNotificationGate.Open: ActivateHost failed");
                return null;
            }

            var point = new BaseNotificationPoint(host, hostIP, hostPort);
            NotificationService.AddNotificationPoint(point);

            Util.Log("BaseNotificationPoint.Open: OK. Uri={0}", hostUri);
            return point;
        }

        /// <summary>
        /// Remaining subscriptions are only reported, not unsubscribed. The point is unregistered
        /// first so Notify stops routing to it, and then the host is closed.
        /// </summary>
        public void Close()
        {
            string hostUri = GetHostBaseUri();
            lock (_subscriptions)
            {
                if (_subscriptions.Any())
                    Util.Err("BaseNotificationPoint.Close - Not all subscriptions are removed!");
            }

            NotificationService.RemoveNotificationPoint(this);
            _host.Close();

            Util.Log("BaseNotificationPoint.Close: OK. Uri={0}", hostUri);
        }


        #endregion

        #endregion
    }

    /// <summary>
    /// NotificationService: точка приема нотификаций от камер.
    /// Этот сервис создает программа, в которой хочется получать нотификации
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Multiple)]
    class NotificationService : NotificationConsumer
    {
        /// <summary>
        /// Static, so the service instances of all hosts share one registry. With
        /// InstanceContextMode.Single and ConcurrencyMode.Multiple, Notify can run on several
        /// threads at once; Notify, AddNotificationPoint and RemoveNotificationPoint lock this
        /// list.
        /// </summary>
        private static List<IBaseNotificationPoint> _points = new List<IBaseNotificationPoint>();

        /// <summary>
        /// Routes a notification by two keys. The Via URI, which tells which local host received
        /// it, picks the point. The remote endpoint address, which tells which camera sent it,
        /// picks the subscription inside that point.
        /// </summary>
        public void Notify(Notify1 notificatonData)
        {
            lock (_points)
            {
                var ctx = OperationContext.Current;
                var prop = ctx.IncomingMessageProperties;
                var viaObj = prop["Via"];
                var servUri = viaObj as Uri;
                // This string must equal a point's GetHostBaseUri exactly for the notification to
                // be delivered.
                var servAbsUri = servUri.AbsoluteUri;

                var epObj = prop[RemoteEndpointMessageProperty.Name];
                var ep = epObj as RemoteEndpointMessageProperty;
                if (ep == null)
                {
                    Util.Err("NotificationService.Notify - NO RemoteEndpoint in MessageProperties");
                    return;
                }

                string ipAddrStr = ep.Address;
                IPAddress addr;
                if (!IPAddress.TryParse(ipAddrStr, out addr))
                {
                    Util.Err("NotificationService.Notify - IPAddress.TryParse failed: {0};", ipAddrStr);
                    return;
                }

                // Every point whose URI matches receives the notification; points with no match
                // ignore it.
                foreach (var p in _points)
                {
                    // Find the point with matching servUri;
                    if (p.GetHostBaseUri() == servAbsUri)
                        p.OnNotify(addr, notificatonData);
                }
            }
        }

        /// <summary>
        /// Lookup by IP and port, used by Create before it starts a new host.
        /// </summary>
        internal static IBaseNotificationPoint FindPoint(IPAddress ip, int port)
        {   // use port == 0 to find any for that IP
            return _points.Find(p => ip.Equals(p.HostIP) && (port == 0 || port == p.HostPort));
        }

        internal static void AddNotificationPoint(IBaseNotificationPoint point)
        {
            lock(_points)
            {
                _points.Add(point);
            }
        }

        internal static void RemoveNotificationPoint(IBaseNotificationPoint point)
        {
            lock(_points)
            {
                _points.Remove(point);
            }
        }
    }

    #region NotificationSubscription --------------

    /// <summary>
    /// Client-side state for one camera subscription: the subscription reference returned by the
    /// camera, a locally computed expiration time, the credentials, and the callback for delivered
    /// messages.
    /// </summary>
    internal class NotificationSubscription
    {
        private IPAddress _ip;
        private EndpointReferenceType _subscriptionRef;
        private DateTime _expirationTime;
        private Action<IPAddress, NotificationMessageHolderType[]> _callback;

        private WcfCredentials _credentials;

        public DateTime ExpirationTime { get { return _expirationTime; } }

        /// <summary>
        /// Asks the producer at eventUri for a 55-second subscription delivering to
        /// myEndpointAbsoluteAddress. Returns null on any SystemException, which the point reports
        /// as a failed Subscribe.
        /// </summary>
        public static NotificationSubscription Subscribe(IPAddress ip, string eventUri, string myEndpointAbsoluteAddress, WcfCredentials cred, int httpTimeoutSecs, Action<IPAddress, NotificationMessageHolderType[]> callback)
        {
            using (var entry = new ServiceEntry<NotificationProducerClient, NotificationProducer>(eventUri, cred, httpTimeoutSecs))
            {
                #region subscribe

                var notProducBehav = new MustUnderstandBehavior(false);
                entry.Client.Endpoint.Behaviors.Add(notProducBehav);

                // define subscribe request:
                int reqTimeout = 55;    // seconds
                // ISO 8601 duration: 55 gives PT55S.
                string reqTs = String.Format("PT{0}S", reqTimeout);
                var subscribeReq = new Subscribe { InitialTerminationTime = reqTs };
                subscribeReq.ConsumerReference = new EndpointReferenceType();
                subscribeReq.ConsumerReference.Address = new AttributedURIType();
                subscribeReq.ConsumerReference.Address.Value = myEndpointAbsoluteAddress;
                // Fallback expiration, used when the response carries no TerminationTime.
                DateTime expTime = DateTime.Now.AddSeconds(reqTimeout);

                // Act
                SubscribeResponse response;
                try
                {
                    response = entry.Client.Subscribe(subscribeReq);

                    // analyze response:
                    // Time until subscription expiration != expirationTime!!!
                    if(response.TerminationTime.HasValue)
                    {
                        // Uses the camera's own duration rather than its absolute time, so clock
                        // differences cancel out. For example, CurrentTime 12:00:00 and
                        // TerminationTime 12:00:55 give 55 s, which is added to the local now.
                        TimeSpan supposed = response.TerminationTime.Value - response.CurrentTime;
                        expTime = DateTime.Now + supposed;
                    }

                    Util.Log("NotificationSubscription.Subscribe(upto {0}) - OK: {1}",
                                expTime, eventUri);

                    // SubscriptionReference is the address later used for Renew, Unsubscribe and
                    // SetSynchronizationPoint.
                    return new NotificationSubscription(ip, response.SubscriptionReference, expTime,
                        cred, callback);
                }
                catch (SystemException e)
                {
                    Util.Err("NotificationSubscription.Subscribe[{0}] - FAILED:\n{1}",
                                eventUri, e.Message);
                    return null;
                }

                #endregion
            }
        }

        private NotificationSubscription(IPAddress ip, EndpointReferenceType subscriptionRef, DateTime expirationTime,
                                         WcfCredentials cred, 
                                         Action<IPAddress, NotificationMessageHolderType[]> callback)
        {
            _ip = ip;
            _subscriptionRef = subscriptionRef;
            _expirationTime = expirationTime;
            _callback = callback;

            _credentials = cred;
        }

        public IPAddress IP { get { return _ip; } }

        /// <summary>
        /// Errors are only logged, so callers cannot tell success from failure.
        /// </summary>
        public void Unsubscribe()
        {
            // use the most current credentials to Set
            WcfCredentials cred = _credentials;

            var timeout = 5;
            using (var entry = new ServiceEntry<SubscriptionManagerClient, SubscriptionManager>(_subscriptionRef, cred, timeout))
            {
                #region Unsubscribe

                // define
                var unsubscribeReq = new Unsubscribe();

                // Act
                try
                {
                    UnsubscribeResponse response = entry.Client.Unsubscribe(unsubscribeReq);

                    // analyze

                    Util.Log("NotificationSubscription.Unsubscribe OK: {0}", _ip);
                }
                catch (SystemException e)
                {
                    Util.Err("NotificationSubscription.Unsubscribe[{0}] - FAILED:\n{1}",
                                _ip, e.Message);
                }

                #endregion
            }
        }

        public void SetSynchronizationPoint()
        {
            // use the most current credentials to Set
            WcfCredentials cred = _credentials;

            var timeout = 5;
            // Addresses the same subscription reference through the pull-point client type.
            using (var entry = new ServiceEntry<PullPointSubscriptionClient, PullPointSubscription>(_subscriptionRef, cred, timeout))
            {
                #region SetSynchronizationPoint

                // Act
                try
                {
                    entry.Client.SetSynchronizationPoint();

                    // analyze

                    Util.Log("NotificationSubscription.SetSynchronizationPoint OK: {0}", _ip);
                }
                catch (SystemException e)
                {
                    Util.Err("NotificationSubscription.SetSynchronizationPoint[{0}] - FAILED:\n{1}",
                                _ip, e.Message);
                }

                #endregion
            }
        }

        /// <summary>
        /// Requests another 55 s. _expirationTime changes only when the camera returns a
        /// TerminationTime, and it is computed from the camera's duration as in Subscribe.
        /// </summary>
        public bool Renew()
        {
            int reqTimeout = 55;    // secs
            string reqTs = String.Format("PT{0}S", reqTimeout);

            // use the most current credentials to Renew
            WcfCredentials cred = _credentials;

            var timeout = 5;
            using (var entry = new ServiceEntry<SubscriptionManagerClient, SubscriptionManager>(_subscriptionRef, cred, timeout))
            {
                #region Renew

                // define
                var renewReq = new Renew { TerminationTime = reqTs };

                // Act
                try
                {
                    RenewResponse response = entry.Client.Renew(renewReq);

                    // analyze
                    if (response.TerminationTime.HasValue)
                    {
                        TimeSpan supposed = response.TerminationTime.Value - response.CurrentTime;
                        _expirationTime = DateTime.Now + supposed;
                    }

                    Util.Log("NotificationSubscription.Renew(upto {0}) OK: {1}",
                                _expirationTime, _ip);
                }
                catch (SystemException e)
                {
                    Util.Err("NotificationSubscription.Renew[{0}] - FAILED:\n{1}",
                                _ip, e.Message);
                    // On failure, the previous expiration time is kept.
                    return false;
                }

                #endregion
            }

            return true;
        }

        /// <summary>
        /// Runs on the thread of the incoming Notify call, with both routing locks held.
        /// </summary>
        public void HandleNotifications(IPAddress remoteIP, NotificationMessageHolderType[] notifications)
        {
            _callback(remoteIP, notifications);
        }
    }

    #endregion
}
