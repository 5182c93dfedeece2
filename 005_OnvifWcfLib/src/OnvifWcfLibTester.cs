/*
 * Runs ONVIF calls against each device listed in TesterSettings and reports the results through
 * Util.Log and Util.Err. Each test starts from the device service at a device's URI, uses
 * GetCapabilities to find the XAddr of the media or events service, and then opens that service
 * with the same WcfCredentials. Every call gets its own ServiceEntry in a using block, so each
 * client is disposed after one exchange. The pull-point check creates a subscription and then
 * reuses its endpoint reference to synchronize, pull, renew and unsubscribe, in that order. The
 * notification check follows the same sequence through BaseNotificationGate, keyed by each
 * camera's IP address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ServiceModel.Description;

using OnvifWcfLib.DeviceMgmt;
using OnvifWcfLib.Media;
using OnvifWcfLib.Event;
using System.Net;
using OnvifWcfLib.Ptz;

namespace OnvifWcfLib
{
    public class OnvifWcfLibTester
    {
        // ====================================================================
        public static void TestMediaService()
        {
            // The settings string is parsed anew on each call. The try sits inside the loop, so
            // one device's failure is logged and the next device still runs.
            foreach (ConnectParam cp in ConnectParam.GetTestList())
            {
                ServiceCreator sc = new ServiceCreator(cp.Security, cp.Username, cp.Password);
                try
                {
                    WcfCredentials credentials = new WcfCredentials(cp.Security, cp.Username, cp.Password);
                    string mediaUri;
                    using (ServiceEntry<DeviceClient, Device> se = new ServiceEntry<DeviceClient, Device>(cp.Uri, credentials))
                    {
                        CapabilityCategory[] categories = new CapabilityCategory[] { CapabilityCategory.Media };
                        // Only the Media category is requested, and its XAddr can name a different
                        // host or path than cp.Uri.
                        Capabilities caps = se.Client.GetCapabilities(categories);
                        mediaUri = caps.Media.XAddr;
                    }

                    // The media client reuses the device's credentials, so both services must
                    // accept the same user and security kind.
                    using (ServiceEntry<MediaClient, Media.Media> se = new ServiceEntry<MediaClient, Media.Media>(mediaUri, credentials))
                    {
                        Profile[] ps = se.Client.GetProfiles();
                        Util.Log("TestMediaService[{0}, {1}]: Tested(NProfiles={2})", mediaUri, cp.Security, ps.Length);
                    }
                }
                catch(SystemException ex)
                {
                    // Only exceptions derived from SystemException are caught here, which includes
                    // WCF communication and timeout errors; any other exception ends the whole
                    // test.
                    Util.Err("TestMediaService[{0}, {1}]:\n *** Exception: {2}", cp.Uri, cp.Security, ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns the events service XAddr, or null after logging when GetCapabilities throws;
        /// every caller treats null as "skip this device".
        /// </summary>
        static string GetEventServiceUri(ConnectParam cp)
        {
            WcfCredentials credentials = new WcfCredentials(cp.Security, cp.Username, cp.Password);

            using (ServiceEntry<DeviceClient, Device> se = new ServiceEntry<DeviceClient, Device>(cp.Uri, credentials))
            {
                try
                {
                    CapabilityCategory[] categories = new CapabilityCategory[] { CapabilityCategory.Events };
                    Capabilities caps = se.Client.GetCapabilities(categories);
                    return caps.Events.XAddr;
                }
                catch (SystemException ex)
                {
                    Util.Err("GetEventServiceUri[{0}] - GetCapabilities FAILED;\n *** Exception: {1}", cp.Uri, ex.Message);
                }
            }

            return null;
        }

        // GetEventProperties 통신 가능여부 검사
        static bool CheckGetEventProperties(string eventServiceUri, SecurityKind security, string user, string psw)
        {
            // MustUnderstandBehavior(false) stops WCF from rejecting replies that carry
            // mustUnderstand headers the client does not process.
            MustUnderstandBehavior mustUnderstandBehavior = new MustUnderstandBehavior(false);
            WcfCredentials credentials = new WcfCredentials(security, user, psw);

            using (ServiceEntry<EventPortTypeClient, EventPortType> se = new ServiceEntry<EventPortTypeClient, EventPortType>(eventServiceUri, credentials))
            {
                se.Client.Endpoint.Behaviors.Add(mustUnderstandBehavior);
                try
                {
                    bool fixedTopicSet;
                    TopicSetType topicSet;
                    string[] topicExpressionDialects;
                    string[] filterDialects;
                    string[] subscriptionPolicyDialects;
                    string[] messageContentSchemeDialects;
                    System.Xml.XmlElement[] any;
                    // Success means only that the call completed; the out values are collected
                    // because the generated signature requires them.
                    string[] ss  = se.Client.GetEventProperties(out fixedTopicSet, out topicSet,
                        out topicExpressionDialects, out filterDialects, out subscriptionPolicyDialects, out messageContentSchemeDialects, out any); 
                    return true;
                }
                catch (SystemException ex)
                {
                    Util.Err("CheckGetEventProperties[{0}] - GetEventProperties FAILED;\n *** Exception: {1}", eventServiceUri, ex.Message);
                }
            }
            return false;
        }

        // PullPointSubscription과의 통신 가능여부 검사
        static bool CheckPullPointSubscription(string eventServiceUri, SecurityKind security, string user, string psw)
        {
            // A new behaviour is added to each event-service client before the first call, because
            // endpoint behaviours apply when the channel opens.
            MustUnderstandBehavior mustUnderstandBehavior = new MustUnderstandBehavior(false);
            WcfCredentials credentials = new WcfCredentials(security, user, psw);
            // An xsd:duration of 30 seconds, used both as the initial termination time and as the
            // Renew value further down.
            string termTime_PT10S = "PT30S"; //  tt10:DateTime 또는 tt10:Duration XML schema datatypes(매개변수에서 xsd : duration)

            // Create PullPointSubscription.
            EndpointReferenceType pullPointSubscription;
            using (ServiceEntry<EventPortTypeClient, EventPortType> se = new ServiceEntry<EventPortTypeClient, EventPortType>(eventServiceUri, credentials))
            {
                se.Client.Endpoint.Behaviors.Add(mustUnderstandBehavior);
                try
                {
                    FilterType filter = null;
                    CreatePullPointSubscriptionSubscriptionPolicy subscriptionPolicy = null;

                    System.Xml.XmlElement[] XmlAny = new System.Xml.XmlElement[0];
                    DateTime currentTime;
                    DateTime? TermTime;
                    // Returns the endpoint reference of the new subscription, and every later step
                    // in this method talks to that address, not to eventServiceUri.
                    pullPointSubscription = se.Client.CreatePullPointSubscription(filter, termTime_PT10S, subscriptionPolicy, ref XmlAny, out currentTime, out TermTime);

                    // With no address there is nothing to pull from, so the method stops here.
                    if (pullPointSubscription.Address.Value == null)
                    {
                        Util.Err("CheckPullPointSubscription - CreatePullPointSubscription Failed: {0}", eventServiceUri);
                        return false;
                    }
                    Util.Log("CheckPullPointSubscription - CreatePullPointSubscription OK: {0}", eventServiceUri);
                }
                catch (SystemException ex)
                {
                    Util.Err("CheckPullPointSubscription[{0}] - CreatePullPointSubscription Failed;\n *** Exception: {1}", eventServiceUri, ex.Message);
                    // Only a failure to create the subscription makes the method return false;
                    // errors in the later steps are logged, and the method still returns true.
                    return false;
                }
            }

            // Operate PullPointSubscription
            using (ServiceEntry<PullPointSubscriptionClient, PullPointSubscription> se = new ServiceEntry<PullPointSubscriptionClient, PullPointSubscription>(pullPointSubscription, credentials, 5))
            {
                try
                {
                    // Each step opens a new client on the subscription reference; the third
                    // ServiceEntry argument is 5 here and 15 for PullMessages.
                    se.Client.SetSynchronizationPoint();
                    Util.Log("CheckPullPointSubscription - SetSynchronizationPoint OK: {0}", eventServiceUri);
                }
                catch (SystemException ex)
                {
                    Util.Err("CheckPullPointSubscription[{0}] - SetSynchronizationPoint FAILED;\n *** Exception: {1}", eventServiceUri, ex.Message);
                }
            }

            using (ServiceEntry<PullPointSubscriptionClient, PullPointSubscription> se = new ServiceEntry<PullPointSubscriptionClient, PullPointSubscription>(pullPointSubscription, credentials, 15))
            {
                try
                {
                    string timeout = "PT3S";
                    int messageLimit = 4;
                    DateTime currentTime;
                    NotificationMessageHolderType[] notificationMessages;
                    // Asks the device to wait up to PT3S, which is 3 seconds, for at most 4
                    // messages; an empty array is a normal result when no event occurred.
                    currentTime = se.Client.PullMessages(timeout, messageLimit, null, out currentTime, out notificationMessages);

                    // For each message, the text value of each Topic.Any node is logged, followed
                    // by the message's outer XML.
                    foreach (NotificationMessageHolderType msg in notificationMessages)
                    {
                        System.Xml.XmlNode[] nodes = msg.Topic.Any;
                        foreach(var node in nodes)
                        {
                            var nav = node.CreateNavigator();
                            IDictionary<string, string> nss = nav.GetNamespacesInScope(System.Xml.XmlNamespaceScope.All);
                            Util.Log("    -- Topic: {0}", node.Value);
                        }

                        Util.Log("    -- Message: {0}", msg.Message.OuterXml);
                    }
                    Util.Log("CheckPullPointSubscription - PullMessages OK[tm={0}, NNotifs={1}]: {2}", currentTime, notificationMessages.Length, eventServiceUri);
                }
                catch (SystemException ex)
                {
                    Util.Err("CheckPullPointSubscription[{0}] - PullMessages FAILED;\n *** Exception: {1}", eventServiceUri, ex.Message);
                }
            }

            // PullPointSubscription 구독 연장
            using (ServiceEntry<SubscriptionManagerClient, SubscriptionManager> se = new ServiceEntry<SubscriptionManagerClient, SubscriptionManager>(pullPointSubscription, credentials, 5))
            {
                try
                {
                    // Renew asks for the same PT30S, so the subscription's end moves to about 30
                    // seconds after the device's current time.
                    Renew request = new Renew(); request.TerminationTime = termTime_PT10S;
                    RenewResponse _ = se.Client.Renew(request);
                    Util.Log("CheckPullPointSubscription - Renew OK[Cur={0},Term={1}]: {2}", _.CurrentTime, _.TerminationTime, eventServiceUri);
                }
                catch (SystemException ex)
                {
                    Util.Log("CheckPullPointSubscription[{0}] - Renew FAILED\n *** Exception: {1}", eventServiceUri, ex.Message);
                }
            }

            // PullPointSubscription과의 구독 해제
            using (ServiceEntry<SubscriptionManagerClient, SubscriptionManager> se = new ServiceEntry<SubscriptionManagerClient, SubscriptionManager>(pullPointSubscription, credentials, 5))
            {
                try
                {
                    // Unsubscribe is sent even when synchronization, pulling or renewal failed.
                    Unsubscribe unsubscription = new Unsubscribe();
                    UnsubscribeResponse _ = se.Client.Unsubscribe(unsubscription);
                    Util.Log("CheckPullPointSubscription - Unsubscribe OK: {0}", eventServiceUri);
                }
                catch (SystemException ex)
                {
                    Util.Err("CheckPullPointSubscription[{0}] - Unsubscribe FAILED;\n *** Exception: {1}", eventServiceUri, ex.Message);
                }
            }

            return true;
        }

        // ====================================================================
        /// <summary>
        /// Runs CheckGetEventProperties and CheckPullPointSubscription on the event service of
        /// every test device.
        /// </summary>
        public static void TestPullPointService()
        {
            foreach (ConnectParam cp in ConnectParam.GetTestList())
            {
                // A null URI means GetCapabilities failed, which has already been logged.
                string eventUri = GetEventServiceUri(cp);
                if (eventUri == null)
                    continue; // skip this device
                // The two checks are independent, so a failed GetEventProperties does not stop the
                // pull-point check.
                if (CheckGetEventProperties(eventUri, cp.Security, cp.Username, cp.Password))
                    Util.Log("TestPullPointService - GetEventProperties OK: {0}", eventUri);
                if (CheckPullPointSubscription(eventUri, cp.Security, cp.Username, cp.Password) == false)
                    Util.Err("TestPullPointService - CheckPullPointSubscription failed: {0}", eventUri);
            }

            Util.Log("\n --- TestPullPointService COMPLETED!!");
        }

        // ====================================================================
        public static void TestEventService1()
        {
            if(CheckBaseNotificationService()==false)
                Util.Err("TestEventService1 - CheckListeningServiceHost failed");

            Util.Log("\n --- TestEventService1 COMPLETED!!");
        }

        public static bool CheckBaseNotificationService()
        {
            // Prepare BaseNotificationPoint
            var port = TesterSettings.NotificationPort;
            var path = "onvif/notif_service";
            IPAddress myIP = IPAddress.Parse(TesterSettings.LocalAddress);
            var url = String.Format("http://{0}:{1}/{2}", myIP, port, path);

            // One gate is created for all devices, bound to TesterSettings.LocalAddress and
            // NotificationPort, and Destroy releases it at the end.
            var gate = BaseNotificationGate.Create(myIP, port);
            Util.Log("CheckBaseNotificationService: BaseNotificationPoint Open");

            // Subscribe PullPoints from IPCams
            var listeners = new List<EventListener>();
            foreach (var cp in ConnectParam.GetTestList())
            {
                WcfCredentials credentials = new WcfCredentials(cp.Security, cp.Username, cp.Password);

                // cp.Uri에 대한 Event Service Uri를 가져옴
                string eventUri = GetEventServiceUri(cp);
                if (eventUri == null)
                    continue; // skip this device

                // NotificationMessage 수신후 호출되는 콜백함수 등록
                var remoteIP = Util.GetIPFromUri(eventUri);
                var listener = new EventListener(remoteIP);
                // A listener is kept only when its subscription succeeds, so the sync, renew and
                // unsubscribe loops below reach only the subscribed devices.
                if (gate.Subscribe(remoteIP, eventUri, credentials, 5, listener.OnNotify))
                {
                    Util.Log("CheckBaseNotificationService - Subscribe OK: {0}", eventUri);
                    listeners.Add(listener);
                }
                else
                    Util.Err("CheckBaseNotificationService - Subscribe FAILED: {0}", eventUri);
            }
            Util.Log("CheckBaseNotificationService: All Sites Subscribed!");

            foreach (var listener in listeners)
                gate.SetSynchronizationPoint(listener.MyRemoteIP);

            Util.Log("CheckBaseNotificationService: All Sites did [SetSynchronizationPoint]!");

            #region // Pull + Renew

            // The 10-second pauses leave time for notifications to arrive between subscribing,
            // renewing and unsubscribing.
            Thread.Sleep(10000);

            foreach (var listener in listeners)
            {
                gate.Renew(listener.MyRemoteIP);
                // For each camera in turn, Renew runs before SetSynchronizationPoint.
                gate.SetSynchronizationPoint(listener.MyRemoteIP);
            }

            #endregion

            Util.Log("CheckBaseNotificationService: All Sites RENewed[+SetSynchronizationPoint]!");

            Thread.Sleep(10000);
            foreach (var listener in listeners)
                gate.Unsubscribe(listener.MyRemoteIP);

            Util.Log("CheckBaseNotificationService: All Sites UNsubscribed!");

            // The gate is destroyed only after every kept listener has been unsubscribed.
            gate.Destroy();
            Util.Log("CheckBaseNotificationService: BaseNotificationPoint Closed");

            // Always returns true; failures for individual devices appear only in the log.
            return true;
        }
        #region EventListener (내부 클래스)

        /// <summary>
        /// Binds one camera's IP to a callback. OnNotify logs each message's inner XML and ignores
        /// its ip argument.
        /// </summary>
        class EventListener
        {
            public IPAddress MyRemoteIP; // 해당 IPCAm의 IP Address

            public EventListener(IPAddress remoteIP)
            {
                MyRemoteIP = remoteIP;
            }
            public void OnNotify(IPAddress ip, NotificationMessageHolderType[] messages)
            {
                foreach (var msg in messages)
                    Util.Log(msg.Message.InnerXml);
            }
        }

        #endregion

        #region ConnectParam (내부 클래스)

        class ConnectParam
        {
            public string Uri;
            public SecurityKind Security;
            public string Username;
            public string Password;

            public ConnectParam(string uri, SecurityKind security, string username, string password)
            {
                Uri = uri;
                Security = security;
                Username = username;
                Password = password;
            }

            /// <summary>
            /// The list of devices that every test iterates over, from TesterSettings.Devices.
            /// </summary>
            public static IEnumerable<ConnectParam> GetTestList()
            {
                // Expects entries of the form "uri,SecurityKind,username,password", separated by
                // ';'. The split limit of 4 leaves any extra commas in the password: " dev ,
                // HttpBasic,admin,a,b" gives Uri "dev", Security HttpBasic, user "admin" and
                // password "a,b". Only Uri and Security are trimmed. An unknown kind makes
                // Enum.Parse throw, and fewer than four fields throws IndexOutOfRangeException.
                // ToArray parses everything at once, so a bad entry fails before any device is
                // tested.
                return TesterSettings.Devices.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(e => e.Split(new[] { ',' }, 4))
                    .Select(f => new ConnectParam(f[0].Trim(), (SecurityKind)Enum.Parse(typeof(SecurityKind), f[1].Trim()), f[2], f[3]))
                    .ToArray();
            }
        }

        #endregion

        public static void TestDiscovery()
        {
        }

        // ====================================================================
        // Timestamp 를 이용하여 Security 
        public static void TestTimeCheckingSecurity()
        {
            string testUri = TesterSettings.TimeCheckUri;
            string user = TesterSettings.TimeCheckUser;
            string psw = TesterSettings.TimeCheckPassword;

            #region // Calibrate PC's Clock with IPCam's Clock
            // diffTime is zero unless the device clock read succeeds. It shifts the Created time
            // of the digest call below.
            TimeSpan diffTime = new TimeSpan(0);
            
            try
            {
                WcfCredentials credentials1 = new WcfCredentials(SecurityKind.HttpBasic, user, psw);
                using (ServiceEntry<DeviceClient, Device> se = new ServiceEntry<DeviceClient, Device>(testUri, credentials1))
                {

                    SystemDateTime _ = se.Client.GetSystemDateAndTime();

                    // When using UsernameToken with <auth:Created> or <auth:Expires>, webcam's date must be the same with PC.

                    Date date = _.UTCDateTime.Date;
                    Time time = _.UTCDateTime.Time;
                    // The time is built from whole seconds, since the device's date and time
                    // fields carry no milliseconds.
                    DateTime remoteTime = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Utc);
                    // Positive when the device clock runs ahead: a device reading 12:00:30 UTC
                    // while the PC reads 12:00:00 gives +30 s.
                    diffTime = remoteTime - DateTime.UtcNow;
                }

                // The (long) cast truncates toward zero, so +30.8 s becomes 30 and -0.9 s becomes
                // 0. If the clock read threw, control is already in the catch and this call never
                // runs.
                WcfCredentials credentials2 = new WcfCredentials(SecurityKind.MessagePasswordDigest, user, psw, (long)diffTime.TotalSeconds);
                using (ServiceEntry<DeviceClient, Device> se = new ServiceEntry<DeviceClient, Device>(testUri, credentials2))
                {
                    HostnameInformation hostname = se.Client.GetHostname();
                }
            }
            catch (SystemException ex)
            {
                Util.Err("TestTimeCheckingSecurity - Exception: {0}", ex.Message);
            }
            #endregion
        }


        public static void TestDeviceMgmt1()
        {
            // The clock-offset check runs first against TesterSettings.TimeCheckUri and catches
            // its own failures, so the device loop always follows.
            TestTimeCheckingSecurity();

            // The try sits inside the loop, so an exception skips only the remaining calls for
            // that device.
            foreach (ConnectParam cp in ConnectParam.GetTestList())
            {
                ServiceCreator sc = new ServiceCreator(cp.Security, cp.Username, cp.Password);

                Util.Log(" --------------");
                Util.Log("Service[Uri={0}, Security={1}, user='{2}'] is Initialized...", cp.Uri, cp.Security, cp.Username);
                try
                {
                    // Create credentials
                    WcfCredentials credentials = new WcfCredentials(cp.Security, cp.Username, cp.Password);

                    // Each call opens its own ServiceEntry, so every request runs on a new client
                    // with the same credentials.
                    using (ServiceEntry<DeviceClient, Device> se = new ServiceEntry<DeviceClient, Device>(cp.Uri, credentials))
                    {
                        SystemDateTime _ = se.Client.GetSystemDateAndTime();
                        Date date = _.UTCDateTime.Date;
                        Time time = _.UTCDateTime.Time;
                        // {0,2:00} pads to two digits, so day 5 prints as "05"; the order is
                        // day/month/year.
                        Util.Log("GetSystemDateAndTime - OK: UTC={0,2:00}/{1,2:00}/{2} {3,2:00}:{4,2:00}:{5,2:00}", date.Day, date.Month, date.Year, time.Hour, time.Minute, time.Second);
                    }

                    using (ServiceEntry<DeviceClient, Device> se = new ServiceEntry<DeviceClient, Device>(cp.Uri, credentials))
                    {
                        HostnameInformation hostname = se.Client.GetHostname();
                        Util.Log("GetHostname - OK: {0}", hostname.Name);
                    }

                    using (ServiceEntry<DeviceClient, Device> se = new ServiceEntry<DeviceClient, Device>(cp.Uri, credentials))
                    {
                        HostnameInformation hostname = se.Client.GetHostname();
                        Util.Log("GetHostname - OK: {0}", hostname.Name);
                    }

                    using (ServiceEntry<DeviceClient, Device> se = new ServiceEntry<DeviceClient, Device>(cp.Uri, credentials))
                    {
                        // All categories are requested, but only the Media XAddr is read and
                        // logged.
                        CapabilityCategory[] categories = new CapabilityCategory[] { CapabilityCategory.All };
                        Capabilities caps = se.Client.GetCapabilities(categories);
                        string mediaUri = caps.Media.XAddr;
                        Util.Log("GetCapabilities - OK: MediaServiceUri={0}", mediaUri);
                    }
                }
                catch (SystemException ex)
                {
                    Util.Err("TestDeviceMgmt - Exception:{0}", ex.Message);
                }
            }

            Util.Log("TestDeviceMgmt1 Completed!!");
        }
    }
}
