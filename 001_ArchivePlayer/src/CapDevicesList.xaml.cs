using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Net;

using ValnebexNet.ManagedUtil;
using ValnebexDotNet;

namespace ArchivePlayer
{
    /// <summary>
    /// Interaction logic for DevicesList.xaml
    /// </summary>
    public partial class CapDevicesList : UserControl
    {
        /// <summary>
        /// Lifecycle of the panel. Terminate is accepted only from Initialized, and the disconnect
        /// reply closes out Initializing or Terminating by moving to Terminated.
        /// </summary>
        private enum Status
        {
            Ready,
            Initializing,
            Initialized,
            Terminating,
            Terminated
        }

        /// <summary>
        /// Recorder
        /// </summary>
        private CvnRecorder2                m_Recorder;
        /// <summary>
        /// Debug entity
        /// </summary>
        private MQS_DebugEntity             m_DebugEntity;
        private Logger                      m_Logger = new Logger();
        /// <summary>
        /// Recorders site
        /// </summary>
        private MqsMySiteInfo               m_MySiteInfo;
        /// <summary>
        /// Recorders site
        /// </summary>
        private CvnSite                     m_Site;
        private CvnDatabase                 m_Database;
        /// <summary>
        /// Called once with success when loading ends, even with no archive or no devices. It is
        /// called with an error when a failed load finishes by disconnecting from the site, or when
        /// the connect itself failed.
        /// </summary>
        private ReplyCbk<MqsResult>         m_InitializeReplyCallback;
        private ReplyCbk<MqsResult>         m_TerminateReplyCallback;
        private Status                      m_eStatus;

        /// <summary>
        /// List of database transfers
        /// </summary>
        SiteIdentity[]                      m_aDbTxs;
        /// <summary>
        /// Number of outstanding device requests
        /// </summary>
        ulong                               m_nDevicesRequest;
        /// <summary>
        /// PlaybackInterface
        /// </summary>
        IPlaybackController                 m_PlaybackInterface;
        /// <summary>
        /// Queue for the available databases
        /// Fix for B26123/B26457. If loading archive from CONTEXT-AvD's won't being spot it in player.
        /// Now if the database (we connect to by default first, just because it comes first in the list)
        /// is not available, we can ask for others in the queue.
        /// </summary>
        Queue<MqsDBInformation>             m_AvailableDbsQueue;

        /// <summary>
        /// CapDbODevice controll.
        /// Controll holding a checkbox and an image
        /// </summary>
        private class CapDbDevice : StackPanel
        {

            /// <summary>
            /// Holds the device and site identity passed to the constructor. GetDevices and
            /// SetActiveDevices read it back to match rows.
            /// </summary>
            private CapDeviceInfo m_DeviceInfo;
            private CheckBox m_chkSelected;
            private Image m_Image;
            private TextBlock m_txt;
            private bool m_bIsActive;

            /// <summary>Delegate called when the selection of the device changes</summary>
            public delegate void SelectionChangedEventHandler(CapDbDevice sender);
            /// <summary>Event that is raised when the checkbox is clicked</summary>
            public event SelectionChangedEventHandler SelectionChanged;

            /// <summary>Constructor</summary>
            public CapDbDevice( DeviceIdentity deviceAddress, SiteIdentity siteAddress )
            {
                // The device info has to be filled in before InitItem runs, because the icon and
                // the label text both read it.
                m_DeviceInfo = new CapDeviceInfo();
                m_DeviceInfo.DeviceAddress = deviceAddress;
                m_DeviceInfo.SiteAddress = siteAddress;
                m_bIsActive = false;
                InitItem();
            }

            /// <summary>Returns the device info.</summary>
            public CapDeviceInfo DeviceInfo
            {
                get { return m_DeviceInfo; }
            }

            /// <summary>Gets or sets if the device has been checked or not.</summary>
            public bool Selected
            {
                // Setting IsChecked in code does not raise Click, so SelectionChanged is not
                // raised again. This lets OnDbDeviceSelectionChanged revert a rejected change
                // without looping.
                set { m_chkSelected.IsChecked = value; }
                // The checkbox is never made three-state, so IsChecked always holds a value here.
                get { return m_chkSelected.IsChecked.Value; }
            }

            /// <summary>
            /// Gets or sets if the device is in an "active" state.
            /// That being it can and/or has been involved with fetching frames in the current archive.
            /// </summary>
            public bool Active
            {
                set
                {
                    // The icon is rebuilt only when the state actually flips, so repeated
                    // SetActiveDevices calls allocate no new bitmaps.
                    if (m_bIsActive != value)
                    {
                        m_bIsActive = value;
                        m_Image.Source = GetImageSource();
                    }
                }
                get
                {
                    return m_bIsActive;
                }
            }

            private void InitItem()
            {
                Orientation = Orientation.Horizontal;

                m_chkSelected = new CheckBox();
                m_chkSelected.Click += new RoutedEventHandler( OnCheckBoxClick );
                Children.Add(m_chkSelected);

                m_Image = new Image();
                m_Image.Source = GetImageSource();
                m_Image.Margin = new Thickness(2, 0, 0, 0);
                Children.Add(m_Image);

                m_txt = new TextBlock();
                // The label is fixed when the row is created. A later name change is not shown.
                m_txt.Text = this.ToString();
                m_txt.Margin = new Thickness(2, 0, 0, 0);
                m_txt.TextTrimming = TextTrimming.CharacterEllipsis;
                m_txt.Foreground = Brushes.Black;
                Children.Add(m_txt);
            }

            private void OnCheckBoxClick(object sender, RoutedEventArgs e)
            {
                if (SelectionChanged != null)
                    SelectionChanged( this );
            }

            /// <summary>
            /// Only cameras and microphones get an icon. Any other device type shows an empty
            /// image.
            /// </summary>
            private ImageSource GetImageSource()
            {
                switch (m_DeviceInfo.DeviceAddress.deviceAddress.deviceType)
                {
                    case MqsDeviceType.MqsDeviceCamera:
                        if( Active )
                            return new BitmapImage( new Uri("pack://application:,,,/Images/CameraActive.ico") );
                        return new BitmapImage( new Uri("pack://application:,,,/Images/Camera.ico") );
                    case MqsDeviceType.MqsDeviceMicrophone:
                        if (Active)
                            return new BitmapImage( new Uri("pack://application:,,,/Images/MicrophoneActive.ico") );
                        return new BitmapImage( new Uri("pack://application:,,,/Images/Microphone.ico") );
                    default:
                        return null;
                }
            }

            /// <summary>Returns the name of the device, which is composed of Site + Device</summary>
            public override string ToString()
            {
                // The format is "Site - Device" when both names exist. With no site name it is
                // just the device name. If the device name is missing it falls back to the
                // StackPanel type name.
                if( m_DeviceInfo != null && m_DeviceInfo.DeviceAddress != null && !string.IsNullOrEmpty( m_DeviceInfo.DeviceAddress.name ) )
                {
                    if ( m_DeviceInfo.SiteAddress != null && !string.IsNullOrEmpty(m_DeviceInfo.SiteAddress.name))
                        return string.Format("{0} - {1}", m_DeviceInfo.SiteAddress.name, m_DeviceInfo.DeviceAddress.name);
                    return m_DeviceInfo.DeviceAddress.name;
                }
                return base.ToString();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CapDevicesList()
        {
            // The debug entity and the database queue are set up here, before Initialize can use
            // them.
            m_eStatus = Status.Ready;
            
            InitializeComponent();

            //  Read the debug stream so we can do some debugging
            MQS_DebugStream debugStream = (MQS_DebugStream) Application.Current.Resources["DebugStream"];
            //  We want a ID for the class name here as well, for now just use 52 (random pick)
            m_DebugEntity = new MQS_DebugEntity();
            m_DebugEntity.Initialize( debugStream, 52 /*EntityID*/, this );

            m_AvailableDbsQueue = new Queue<MqsDBInformation>();
        }

        /// <summary>The Ip Adress of the Assisitant</summary>
        public System.Net.IPAddress AssistantSiteIp
        {
            get
            {
                if( m_Database == null )
                    return null;
                return( m_Database.AssistantSiteIP );
            }
        }

        /// <summary>The site type of the Assistant</summary>
        public MqsSiteType AssistantSiteType
        {
            get
            {
                if (m_Database == null)
                    return null;
                return (m_Database.AssistantSiteType);
            }
        }

        /// <summary>The site id of the Assistant</summary>
        public MqsSiteID AssistantSiteId
        {
            get
            {
                if (m_Database == null)
                    return null;
                return (m_Database.AssistantSiteID);
            }
        }

        /// <summary>Information about the activated database</summary>
        public MqsDBInformation DbInformation
        {
            get
            {
                if (m_Database == null)
                    return null;
                return (m_Database.DbInformation);
            }
        }
        public void SetPlaybackInterface(IPlaybackController playbackInterface)
        {
            m_PlaybackInterface = playbackInterface;
        }

        /// <summary>
        /// This starts an asynchronous chain of steps: connect to the site, list its databases,
        /// activate one, list its transfers, then list the devices of each transfer. A false return
        /// means nothing is pending and the callback will never be called.
        /// </summary>
        public bool Initialize( CvnRecorder2 recorder, ReplyCbk<MqsResult> callback )
        {
            m_Logger.RepeatedInfo("CapDevicesList: Initialize\n", m_DebugEntity);
            m_Recorder                      = recorder;
            m_InitializeReplyCallback       = callback;

            // The player connects to its own site, so the database it activates later is addressed
            // by the same site type and ID.
            m_MySiteInfo = m_Recorder.GetMySiteInfo();
            m_Site = new CvnSite(m_Recorder, true);
            bool requestCallSucceeded = m_Site.RequestConnect(m_MySiteInfo.siteType, m_MySiteInfo.siteID, m_MySiteInfo.ipAddress, OnReplyConnectToSite);
            if (!requestCallSucceeded)
            {
                m_Logger.Error("CapDevicesList: Initialize: m_Site.RequestConnect() failed\n", m_DebugEntity);
                m_Site.Dispose();
                m_Site                          = null;
                m_InitializeReplyCallback       = null;
                return false;
            }

            m_Logger.RepeatedInfo("CapDevicesList: Initialize: Waiting for reply from m_Site.RequestConnect()\n", m_DebugEntity);
            m_eStatus = Status.Initializing;
            return true;
        }

        /// <summary>
        /// If the connect fails, the site is disposed. Nothing is left to deactivate or disconnect,
        /// so the initialize callback gets the error at once.
        /// </summary>
        private void OnReplyConnectToSite(MqsResult eResult)
        {
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyConnectToSite()\n", m_DebugEntity);
            if (eResult != MqsResult.MqsResultSuccess)
            {
                m_Logger.Error(string.Format("CapDevicesList: OnReplyConnectToSite: Came back with an error - {0}\n", eResult), m_DebugEntity);
                m_Site.Dispose();
                m_Site = null;
                ShowError(MqsResult.MqsResultUndefinedError);
                m_InitializeReplyCallback(MqsResult.MqsResultUndefinedError);
                return;
            }
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyConnectToSite: Calling RequestGetListOfDbs()\n", m_DebugEntity);
            bool requestCallSucceeded = m_Site.RequestGetListOfDbs(OnReplyGetListOfDbs);
            if (!requestCallSucceeded)
            {
                m_Logger.Error("CapDevicesList: OnReplyConnectToSite: RequestGetListOfDbs() failed\n", m_DebugEntity);
                GoOnTerminate();
                return;
            }
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyConnectToSite: Waiting for reply from RequestGetListOfDbs()\n", m_DebugEntity);
        }

        private void OnReplyGetListOfDbs(MqsResult eResult, MqsDBInformation[] aDbs)
        {
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyGetListOfDbs()\n", m_DebugEntity);
            if (eResult != MqsResult.MqsResultSuccess)
            {
                m_Logger.Error(string.Format("CapDevicesList: OnReplyGetListOfDbs: : Came back with an error - {0}\n", eResult), m_DebugEntity);
                ShowError(eResult);
                GoOnTerminate();
                return;
            }
            // A null list is treated as "no archive" rather than as a failure. Initialization
            // completes with nothing listed.
            if (aDbs == null)
            {
                m_Logger.Warning("CapDevicesList: OnReplyGetListOfDbs: no dbs are avalible\n", m_DebugEntity);
                HandleInitialized();    // We are not co complete initializing, but no other option
                return;
            }
            // Queue the available dbs to our mother drive
            foreach (MqsDBInformation mqsDbInformation in aDbs)
            {
                // Only archive databases whose path root matches the root of this assembly's own
                // location are kept. For example, a player on E:\ ignores databases on D:\.
                // Nothing is enqueued if the player runs from a UNC path and the database is on a
                // local drive.
                if (!mqsDbInformation.isArchive)
                    continue;
                string archivePlayerDrive = Path.GetPathRoot( Assembly.GetExecutingAssembly().Location );
                string dbDrive = Path.GetPathRoot(mqsDbInformation.fullPath);
                if (archivePlayerDrive != dbDrive)
                {
                    continue;
                }
                m_AvailableDbsQueue.Enqueue(mqsDbInformation);
            }
            // Initializing and activating the first available db, and waiting for a reply
            if (!ActivateNextAvailableDb())
                HandleInitialized();    // We are not co complete initializing, but no other option
        }

        /// <summary>
        /// Takes the next available db from the queue, initialize it and
        /// activate it and wait for a reply.
        /// </summary>
        /// <returns>True if a database was activated, false if there was none or
        /// something went wrong.</returns>
        private bool ActivateNextAvailableDb()
        {
            // Loops until an activation request is accepted or the queue runs dry. Each rejected
            // candidate is disposed, so m_Database ends up either null or the one awaiting a
            // reply.
            MqsDBInformation mqsDbInformation;
            bool requestCallSucceeded = false;
            while (!requestCallSucceeded)
            {
                if (m_AvailableDbsQueue.Count == 0)
                    return false;    // No available dbs on the current HD.
                mqsDbInformation = m_AvailableDbsQueue.Dequeue();

                // m_Database is replaced with each attempt. Callers must have disposed and cleared
                // any previous one first.
                m_Database = new CvnDatabase(m_Recorder, true);
                MqsSiteAddress mqsSiteAddress = new MqsSiteAddress(m_MySiteInfo.siteType, m_MySiteInfo.siteID);
                DatabaseDescriptor dbDescriptor = new DatabaseDescriptor(mqsSiteAddress, mqsDbInformation);
                m_Database.SetDatabaseParameters(dbDescriptor);
                m_Logger.RepeatedInfo("CapDevicesList: ActivateNextAvailableDb: Calling m_Database.RequestActivate()\n", m_DebugEntity);
                requestCallSucceeded = m_Database.RequestActivate(OnReplyActivateDatabase);
                if (!requestCallSucceeded)
                {
                    m_Logger.Error("CapDevicesList: ActivateNextAvailableDb: m_Database.RequestActivate() failed\n", m_DebugEntity);
                    m_Database.Dispose();
                    m_Database = null;
                    continue;
                }
                
                m_Logger.RepeatedInfo("CapDevicesList: ActivateNextAvailableDb: Waiting for reply from m_Database.RequestActivate()\n", m_DebugEntity);
                // If here request call succeeded.
            }
            return requestCallSucceeded;
        }

        private void OnReplyActivateDatabase(MqsResult eResult)
        {
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyActivateDatabase()\n", m_DebugEntity);
            // A database that fails to activate is dropped and the next queued one is tried. An
            // error is shown only when the queue is empty.
            if (eResult != MqsResult.MqsResultSuccess)
            {
                m_Logger.Error(string.Format("CapDevicesList: OnReplyGetListOfDbs: Came back with an error - {0}\n", eResult), m_DebugEntity);
                m_Database.Dispose();
                m_Database = null;
                if (ActivateNextAvailableDb())
                    return; // No need to continue, another db is being activated.
                ShowError(eResult);
                GoOnTerminate();
                return;
            }
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyGetListOfDbs: Calling m_Database.RequestGetListOfDbTxs()\n", m_DebugEntity);
            bool requestCallSucceeded = m_Database.RequestGetListOfDbTxs(OnReplyGetListOfDbTxs);
            if (!requestCallSucceeded)
            {
                m_Logger.Error("CapDevicesList: OnReplyGetListOfDbs: m_Database.RequestGetListOfDbTxs() failed\n", m_DebugEntity);
                GoOnTerminate();
                return;
            }
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyGetListOfDbs: Waiting for m_Database.RequestGetListOfDbTxs()\n", m_DebugEntity);
        }

        /// <summary>
        /// The returned transfers are copied because each device reply looks up its transfer by the
        /// index sent as context.
        /// </summary>
        private void OnReplyGetListOfDbTxs(MqsResult eResult, SiteIdentity[] aDbTxs)
        {
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyGetListOfDbTxs()\n", m_DebugEntity);

            if (eResult != MqsResult.MqsResultSuccess)
            {
                m_Logger.Error(string.Format("CapDevicesList: OnReplyGetListOfDbTxs: Came back with an error - {0}\n", eResult), m_DebugEntity);
                ShowError(eResult);
                GoOnTerminate();
                return;
            }
            if (aDbTxs == null)
            {
                m_Logger.Error("CapDevicesList: OnReplyGetListOfDbTxs: aDbTxs is null\n", m_DebugEntity);
                GoOnTerminate();
                return;
            }
            if (aDbTxs.Length == 0)
            {
                m_Logger.Warning("CapDevicesList: OnReplyGetListOfDbTxs: aDbTxs.Length is 0\n", m_DebugEntity);
                HandleInitialized();    // We are not co complete initializing, but no other option
                return;
            }

            //  ... well go on, get the meat of the story, the devices behind them!
            m_aDbTxs = new SiteIdentity[aDbTxs.Length];
            aDbTxs.CopyTo(m_aDbTxs, 0);

            // The counter must reach its final value only after all requests are issued. Each
            // reply decrements it, and the last one to reach zero completes initialization.
            m_nDevicesRequest = 0;
            // The loop index is passed as the context value, so nContext is always a valid index
            // into m_aDbTxs.
            for (uint i = 0; i < m_aDbTxs.Length; i++)
            {
                m_Logger.RepeatedInfo(string.Format("CapDevicesList: OnReplyGetListOfDbTxs: Calling RequestGetListOfDbDevices() for: {0}-{1}\n", m_aDbTxs[i].siteType, m_aDbTxs[i].siteID), m_DebugEntity);
                bool requestCallSucceeded = m_Database.RequestGetListOfDbDevices(m_aDbTxs[i].siteType, m_aDbTxs[i].siteID, i, OnReplyGetListOfDbDevices);
                if( requestCallSucceeded )
                    m_nDevicesRequest++;
            }
            // If every request was refused, no reply will arrive, so initialization has to
            // complete here.
            if( m_nDevicesRequest == 0 )
                HandleInitialized();
        }

        private void OnReplyGetListOfDbDevices(MqsResult eResult, uint nContext, DeviceIdentity[] aDevices)
        {
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyGetListOfDbDevices()\n", m_DebugEntity);
            // The counter is decremented even on error, so a failed transfer still lets
            // initialization finish.
            m_nDevicesRequest--;
            if (eResult == MqsResult.MqsResultSuccess && aDevices != null)
            {
                foreach (DeviceIdentity deviceIdentity in aDevices)
                {
                    CapDbDevice box = new CapDbDevice( deviceIdentity, m_aDbTxs[nContext] );
                    box.Height = 16;
                    // Each row takes the panel's width at the moment it is created. Later resizes
                    // do not change it.
                    box.Width = ActualWidth;
                    box.SelectionChanged += OnDbDeviceSelectionChanged;
                    m_listOfDevices.Children.Add(box);
                }
            }
            if( m_nDevicesRequest == 0 )
                HandleInitialized();
        }

        private void HandleInitialized()
        {
            m_eStatus = Status.Initialized;
            if (m_InitializeReplyCallback != null)
                m_InitializeReplyCallback( MqsResult.MqsResultSuccess );
        }

        private void ShowError(MqsResult eResult)
        {
            switch (eResult)
            {
                case MqsResult.MqsResultNoPermission:
                    CapMessageBox.Show("User is not authorized to view archive\r\nApplication will be closed.", "Archive Player", MessageBoxButton.OK, MessageBoxImage.Hand, Application.Current.MainWindow, true);
                    break;
                default:
                    CapMessageBox.Show("Failed to load archive information\r\nApplication will be closed.", "Archive Player", MessageBoxButton.OK, MessageBoxImage.Hand, Application.Current.MainWindow, true);
                    break;
            }
        }

        /// <summary>
        /// Returns false when not fully initialized, or when there was nothing left to release. In
        /// the second case the state becomes Terminated at once and the callback is never called.
        /// </summary>
        public bool Terminate( ReplyCbk<MqsResult> terminateReplyCallback )
        {
            if (m_eStatus != Status.Initialized)
                return false;
            if (GoOnTerminate() == false)
            {
                m_eStatus                   = Status.Terminated;
                return false;
            }

            m_TerminateReplyCallback    = terminateReplyCallback;
            m_eStatus                   = Status.Terminating;
            return true;
        }

        /// <summary>Returns true if we are still waiting for some termination, or false if we are ready ready to be unloaded</summary>
        private bool GoOnTerminate()
        {
            // Steps run in order: the database is deactivated first, then the site is
            // disconnected. Each reply calls this method again to move on to the next step.
            if (m_Database != null && m_Database.RequestDeactivate(OnReplyDeactivateDatabase))
            {
                m_Logger.RepeatedInfo("CapDevicesList: Waiting for m_Database.RequestDeactivate()\n", m_DebugEntity);
                return true;
            }
            if (m_Site != null && m_Site.RequestDisconnect(OnReplyDisconnectFromSite))
            {
                m_Logger.RepeatedInfo("CapDevicesList: Waiting for m_Site.RequestDisconnect()\n", m_DebugEntity);
                return true;
            }
            return false;
        }

        private void OnReplyDeactivateDatabase( MqsResult eResult )
        {
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyDeactivateDatabase()\n");
            m_Database.Dispose();
            m_Database  = null;
            if( GoOnTerminate() == false )
            {
                if( m_TerminateReplyCallback != null )
                    m_TerminateReplyCallback( MqsResult.MqsResultSuccess );
            }
        }

        private void OnReplyDisconnectFromSite( MqsResult eResult )
        {
            m_Logger.RepeatedInfo("CapDevicesList: OnReplyDisconnectFromSite()\n");
            m_Site.Dispose();
            m_Site = null;
            // An Initializing status here means the disconnect came from a failed load, not from
            // Terminate, so the initialize callback receives the error.
            if (m_eStatus == Status.Initializing)
            {
                m_eStatus = Status.Terminated;
                if (m_InitializeReplyCallback != null)
                    m_InitializeReplyCallback(MqsResult.MqsResultUndefinedError);
            }
            else if (m_eStatus == Status.Terminating)
            {
                m_eStatus = Status.Terminated;
                if (m_TerminateReplyCallback != null)
                    m_TerminateReplyCallback(MqsResult.MqsResultSuccess);
            }
        }

        /// <summary>
        /// m_PlaybackInterface must be set before any box is clicked. A selection also requires
        /// m_Database to be non-null.
        /// </summary>
        private void OnDbDeviceSelectionChanged(CapDbDevice sender)
        {
            MqsResult addRemoveResult = MqsResult.MqsResultUndefinedError;
            if (sender.Selected)
            {
                addRemoveResult = m_PlaybackInterface.AddPlaybackDevice( sender.DeviceInfo, m_Database.AssistantSiteIP, 
                                                                         m_Database.AssistantSiteType, m_Database.AssistantSiteID,
                                                                         m_Database.DbInformation );
            }
            else
            {
                addRemoveResult = m_PlaybackInterface.RemovePlaybackDevice( sender.DeviceInfo );
            }

            //  See if the controller has rejected our change - this happens if it has not equalled our UI
            //  and we need to make the controller and this UI the same - if the operation succeeded then everything is okay
            //  Also treat busy as okay as well, for this same reason
            if (addRemoveResult != MqsResult.MqsResultSuccess  && addRemoveResult != MqsResult.MqsResultServerBusy)
            {
                sender.Selected = !sender.Selected;
            }
        }

        public List<CapDeviceInfo> GetDevices()
        {
            List<CapDeviceInfo> devices = new List<CapDeviceInfo>();
            for (int i = 0; i < m_listOfDevices.Children.Count; i++)
            {
                // The cast holds because only CapDbDevice rows are ever added to this panel.
                CapDbDevice tmpDevice = (CapDbDevice)m_listOfDevices.Children[i];
                devices.Add(tmpDevice.DeviceInfo);
            }
            return devices;
        }

        public void SetActiveDevices(List<CapDeviceInfo> activeDevices)
        {
            foreach (CapDbDevice dev in m_listOfDevices.Children)
            {
                bool found = false;
                foreach (CapDeviceInfo di in activeDevices)
                {
                    if (dev.DeviceInfo.Equals(di))
                    {
                        found = true;
                        break;
                    }
                }
                // Checked and active are both set from the list, which overrides any selection the
                // user made.
                dev.Selected = found;
                dev.Active = found;
            }
        }
    }
}
