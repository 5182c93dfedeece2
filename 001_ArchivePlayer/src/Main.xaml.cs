/*
 * Runs the main window of an archive playback application. Start-up is a chain of steps that
 * brings up a recorder, a hosted video area, login, a device list and settings. Teardown is a
 * second chain that releases them with the recorder last. GoOnInitialize and GoOnTerminate are
 * switch-based state machines. Each step either finishes at once and advances the shared state
 * counter itself, or sends a request whose reply callback advances the counter and re-enters the
 * machine. m_eCurrentState controls whether the window may close. Around these chains sit event
 * relays between the video area, the playback controller and the device list, plus winmm volume
 * control and full-screen switching driven by storyboards and a keyboard hook.
 */
using System;

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

using System.Runtime.InteropServices; // for DllImport
using System.Windows.Interop; // for HwndSource

using ValnebexNet;
using ValnebexNet.ManagedUtil;
using ValnebexDotNet;

using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Threading;
using System.Windows.Markup;

using ApiWinFormsBase;

namespace ArchivePlayer
{
    /// <summary>
    /// Interaction logic for Main.xaml
    /// </summary>
    public partial class CapMain : CapWindowBase
    {
        /// <summary>
        /// Steps of the start-up chain. Each step advances the state with ++, so the numeric
        /// values, not the case order in GoOnInitialize, fix the sequence: recorder, video area,
        /// login, device list, settings, bookmark settings, masking settings, done. The video area
        /// (2) therefore exists before login (3) and before the device list (4) receives it as
        /// playback interface. InitializeSettings may jump straight to Done.
        /// </summary>
        enum InitializationState
        {
            Notstarted                      = 0,
            Recorder                        = 1,
            VideoArea                       = 2,
            Login                           = 3,
            DevicesList                     = 4,
            Settings                        = 5,
            GetBookmarkSettings             = 6,
            GetMaskingSettings              = 7,
            Done                            = 8
        };

        /// <summary>
        /// Overall lifecycle. OnClosing cancels closing in eInitializing and eInitialized, so the
        /// window closes only before start-up begins or after GoOnTerminate has switched to
        /// eTerminating or eTerminated.
        /// </summary>
        enum State
        {
            eTerminated                     = 0,
            eInitializing                   = 1,
            eInitialized                    = 2,
            eTerminating                    = 3
        };

        /// <summary>
        /// Teardown steps, advanced with ++ in this order: settings, video area, device list, then
        /// the recorder. The recorder comes last because the settings object, video area and device
        /// list were all built on it.
        /// </summary>
        enum TerminationState
        {
            Notstarted                      = 0,
            Settings                        = 1,
            VideoArea                       = 2,
            DevicesList                     = 3,
            Recorder                        = 4,
            Done                            = 5
        };

        /// <summary>
        /// Win32 virtual-key code of Escape, compared with the key codes the keyboard hook reports.
        /// </summary>
        private const int       VK_ESCAPE               = 0x1B;

        // Win32 API functions
        [DllImport("winmm.dll")]
        public static extern int waveOutGetVolume(System.IntPtr hwo, out uint dwVolume);
        /// <summary>
        /// The volume word is split per channel: the low 16 bits are the left channel and the high
        /// 16 bits the right, each in 0..0xFFFF. Both calls here pass a zero handle.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern int waveOutSetVolume(System.IntPtr hwo, uint dwVolume);

	    /// <summary>
	    /// Created in InitializeRecorder and handed to the video area, login dialog, device list,
	    /// settings and authentication dialog. It is disposed and nulled either when its terminate
	    /// request cannot be sent or in the terminate reply.
	    /// </summary>
	    private ValnebexDotNet.CvnRecorder2            m_Recorder;
	    /// <summary>
	    /// Exists only when the device list reports both an assistant site id and IP. It stays null
	    /// otherwise, and TerminateSettings then skips its step.
	    /// </summary>
	    private ValnebexDotNet.CvnSettings             m_Settings;
        private MQS_DebugStream                     m_DebugStream;
        private Logger                              m_Logger;
	    /// <summary>
	    /// Read by OnClosing to decide whether a close request is cancelled.
	    /// </summary>
	    private State                               m_eCurrentState;
        /// <summary>
        /// Shared counter for GoOnInitialize; every step handler or its reply advances it before
        /// re-entering.
        /// </summary>
        private InitializationState                 m_eInitializationState;
        /// <summary>
        /// Shared counter for GoOnTerminate. It stays Notstarted until teardown begins, which
        /// OnButtonCloseClick uses to ignore repeated clicks.
        /// </summary>
        private TerminationState                    m_eTerminationState;

        // the view finder & playback control buttons of the main form
	    private CapVideoArea                        m_VideoArea;
        /// <summary>
        /// Set true as soon as the begin storyboard starts, not when it completes, so a second
        /// full-screen click during the animation is ignored.
        /// </summary>
        private bool                                m_bIsInFullScreen;
        /// <summary>
        /// Reports key presses to OnKeyHooked; only Escape while in full screen triggers any
        /// action.
        /// </summary>
        private CapKeyboardHooker                   m_KeyboardHooker;
        private Storyboard                          m_sbBeginFullScreen;
        private Storyboard                          m_sbEndFullScreen;
        /// <summary>
        /// Created lazily when the begin-full-screen storyboard completes. It is released and set
        /// to null when leaving full screen.
        /// </summary>
        private CapFullScreenSplash                 m_FullScreenSplash;

        // to be read from configuration file
        bool                                        m_bStartedAutoPlay;
        /// <summary>
        /// Bookmark settings XML from the settings reply; also passed to the video area.
        /// </summary>
        private string                              m_sBookmarkSettingsXml;
        /// <summary>
        /// Starts at E_ResultType and then holds whatever the masking reply returned. Only
        /// E_MaskingDataRemoved blocks playback in OnInitializationCompleted. If the settings steps
        /// are skipped, it keeps its start value, which does not block.
        /// </summary>
        private MqsResult                           m_eMaskingResult;
        /// <summary>
        /// When true, the authentication check runs for database devices without asking the
        /// operator.
        /// </summary>
        bool                                        m_bCheckDBAuthentication;
        /// <summary>
        /// Initial value of the video area's ShowAuthentication; defaults to true unless the
        /// configuration has "0".
        /// </summary>
        bool                                        m_bShowAuthentication;
        /// <summary>
        /// Selects between RequestLogin with the stored credentials and the interactive login
        /// dialog.
        /// </summary>
        bool                                        m_bAutoLogin;
        /// <summary>
        /// When true, all found devices are added for playback after start-up and the first
        /// non-empty layout starts playing.
        /// </summary>
        bool                                        m_bStartPlayAutomaticlly;
        /// <summary>
        /// Read from the configuration only when auto login is on; empty otherwise.
        /// </summary>
        string                                      m_sUserName;
        /// <summary>
        /// Holds the decoded password; filled only when auto login is on and a Password node
        /// exists.
        /// </summary>
        string                                      m_sPassword;

        //###########################################################################
        public CapMain()
        {
	        // The recorder and video area start null; InitializeRecorder refuses to run when a
	        // recorder already exists.
	        m_Recorder                              = null;
	        m_VideoArea                             = null;
	        m_eCurrentState                         = State.eTerminated;
            m_eInitializationState                  = InitializationState.Notstarted;
            m_eTerminationState                     = TerminationState.Notstarted;
	        // Masking result before any reply arrives; see the field comment for how it is tested
	        // later.
	        m_eMaskingResult                        = MqsResult.E_ResultType;

            // The hook is wired in the constructor, so Escape presses are reported for the whole
            // window lifetime. OnKeyHooked ignores them outside full screen.
            m_KeyboardHooker = new CapKeyboardHooker();
            m_KeyboardHooker.OnKeyHooked += new CapKeyboardHooker.KeyHookedEventHandler(OnKeyHooked);

	        // The stream is initialized before it is published as the "DebugStream" resource
	        // below. InitializeComponent must follow that publication.
	        m_DebugStream                           = new MQS_DebugStream();
            m_DebugStream.Initialize(null, "ArchivePlayer");
	        m_Logger                                = new Logger();

            Application.Current.Resources.Add("DebugStream", m_DebugStream);

            // NOTE that we must call this after our DebugStream is added to the ResourceDictionary
            // because it is used in the XAML file.
            InitializeComponent();

            // move to the upper left corner
            this.Left = 0;
            // Places the window at the top-left corner of the screen before it is shown.
            this.Top = 0;

            // The window starts in normal (not full-screen) mode.
            m_bIsInFullScreen = false;

            // read flags from configuration file
            ReadPlayerDefinitions();

            // get access to animations
            m_sbBeginFullScreen = (Storyboard)FindResource("BeginFullScreen");
            // Both storyboards come from the window's XAML resources. FindResource throws if a key
            // is missing, so the constructor would fail.
            m_sbEndFullScreen = (Storyboard)FindResource("EndFullScreen");

            // Only the begin animation has a completion handler, which shows the splash once the
            // animation ends. Leaving full screen closes the splash immediately in
            // SwitchFromFullScreen, so the end animation needs none.
            m_sbBeginFullScreen.Completed += new EventHandler( OnBeginFullScreenCompleted);

            // disable playback control since it is not needed at this point
            m_PlaybackController.IsEnabled = false;

            // catch any exception that is not handeled otherwise
            Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(OnUnhandledException);
        }

        /// <summary>
        /// Logs the message, source, stack trace and dispatcher thread name. e.Handled is left
        /// unset, so WPF still treats the exception as unhandled after this handler returns.
        /// </summary>
        private void OnUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            m_Logger.Error("Catched application exception\n", m_DebugStream);
            // A thread without a name formats as an empty string here.
            m_Logger.Error(String.Format("Thread which generated the exception is: {0}\n", e.Dispatcher.Thread.Name), m_DebugStream);
            m_Logger.Error(String.Format("Exception Message: {0}\n", e.Exception.Message), m_DebugStream);
            m_Logger.Error(String.Format("Exception Source: {0}\n", e.Exception.Source), m_DebugStream);
            m_Logger.Error(String.Format("Exception StackTrace: {0}\n", e.Exception.StackTrace), m_DebugStream);
        }


        //###########################################################################
        protected override void OnClosed(EventArgs e)
        {
            // The debug stream is shut down only after the base close logic. It is then nulled, so
            // it must not be used by anything that runs after OnClosed.
            base.OnClosed(e);
            m_DebugStream.Terminate();
            m_DebugStream.Dispose();
            m_DebugStream = null;
        }

        //###########################################################################
        // Since HWND handlings only after the window has been loaded the initialization cannot
        // begin in OnInitialized but only in OnSourceInitialized.
        // Starting actual initialization of functionality to OnLoaded is a little late
        // since OnLoaded appears after the wpf view is painted.
        protected override void OnSourceInitialized(EventArgs e)
        {
            // Checking for another running instance here, before start-up begins, keeps
            // m_eCurrentState at eTerminated. OnClosing therefore does not cancel the Close below.
            base.OnSourceInitialized(e);

            // check whether some application is running that prohibits running this application 
            // because it interferes with this application
            // If such an application is found a messagebox is shown and this application terminates
            string sRunningApp = FindProhibitiveRunningApp();
            // On a conflict the message box names both this process and the conflicting one; then
            // the window closes and the application shuts down. GoOnInitialize never runs on this
            // path.
            if (sRunningApp != null)
            {
                Process currentProcess = Process.GetCurrentProcess();
                CapMessageBox.Show(
                    String.Format("Application '{0}' can not start\r\nbecause '{1}' is already running!", 
                            currentProcess.ProcessName,
                            sRunningApp),
                    "Archive Player", MessageBoxButton.OK, MessageBoxImage.Hand, Application.Current.MainWindow, true);
                Close();
                Application.Current.Shutdown();
            }
            else
            {
                // initialize volume slider
                InitializeVolumeSlider();
                // and initialize other components
                StartWaitAnimation();
                GoOnInitialize();
            }
        }

        /// <summary>
        /// Scans every running process. It returns the name of the first one that either shares
        /// this process's name with a different id, or has a second fixed name. Example: a second
        /// instance of this player finds the first one and returns this player's own process name.
        /// Returns null when no match is found.
        /// </summary>
        string FindProhibitiveRunningApp()
        {
            Process currentProcess = Process.GetCurrentProcess(); 
            string sCurrentProcessName = currentProcess.ProcessName;
            int nCurrentProcessId = currentProcess.Id;

             Process[] runningProcesses = Process.GetProcesses();
             foreach (Process process in runningProcesses)
             {
                // find processes with the same name, but different id
                string sProcessName = process.ProcessName;
                if ((sProcessName == sCurrentProcessName && process.Id != nCurrentProcessId) ||
                    sProcessName == "QSApp") // special case: our cop is running
                {
                    return sProcessName;
                }
             }
             return null;
        }

        //###########################################################################
        private void InitializeVolumeSlider()
        {
            uint dwCurrentVolume = 0;
            // The slider range 0..0xFFFF matches one channel's 16-bit volume word.
            m_sliderVolume.Maximum = 0xffff;
            waveOutGetVolume(System.IntPtr.Zero, out dwCurrentVolume);
            // The ushort cast keeps only the low word, that is the left channel. For example, a
            // system volume of 0x40008000 puts the slider at 0x8000.
            m_sliderVolume.Value = (ushort)dwCurrentVolume;
        }

        //###########################################################################
        private void OnVolumeValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ushort nVol = (ushort)m_sliderVolume.Value;
            // The slider value is truncated to 16 bits and copied into both halves. For example,
            // 32768.7 becomes 0x8000, giving 0x80008000, so left and right get the same level.
            uint dwVolume = (uint)nVol & 0xffff | ((uint)nVol << 16);
            waveOutSetVolume(System.IntPtr.Zero, dwVolume); // for both channels (right, left)
        }

        //###########################################################################
        private void ReadPlayerDefinitions()
        {
            // Every flag gets its default first, so a missing file, a failed load or missing nodes
            // all leave usable values.
            XmlNode nodeList = null;
            string cfgFile = "";
            XmlDocument xmlDoc = null;

            // default values unless specified otherwise
            m_bCheckDBAuthentication = false;
            m_bShowAuthentication = true;
            m_bAutoLogin = false;
            m_sUserName = "";
            m_sPassword = "";
            m_bStartPlayAutomaticlly = false;

            // Resolves the configuration file inside the configuration directory. The helper is
            // disposed on both exit paths: after a load failure and at the normal end.
            FileManipulation fileManipulation = new FileManipulation();
            // The configuration file name is resolved against the ValnebexNet configuration
            // directory.
            fileManipulation.GetViconnetFullPath(FileManipulation.MQS_PathType.WPF_VICONNET_CFG, "ArchivePlayer.cfg", ref cfgFile);
            // No configuration file means the defaults set above stay in force.
            if (fileManipulation.DoesFileExist(cfgFile))
            {
                xmlDoc = new XmlDocument();
                try
                {
                    // Any exception from loading or parsing the XML is caught below and logged,
                    // and the defaults remain.
                    xmlDoc.Load(cfgFile);
                }
                catch
                {
                    m_Logger.Error("CapMain.ReadPlayerDefinitions: Failed to load the xml file\n", m_DebugStream);
                    fileManipulation.Dispose();
                    return; // Use default values
                }

                // Read the various configuration flags
                nodeList = xmlDoc.DocumentElement.SelectSingleNode("CheckDBAuthentication");
                if (nodeList != null && nodeList.InnerText == "1")
                    m_bCheckDBAuthentication = true;

                nodeList = xmlDoc.DocumentElement.SelectSingleNode("ShowAuthenticationMark");
                if (nodeList != null && nodeList.InnerText == "0")
                    m_bShowAuthentication = false;

                nodeList = xmlDoc.DocumentElement.SelectSingleNode("StartPlayingDataAutomaticaly");
                if (nodeList != null && nodeList.InnerText == "1")
                    m_bStartPlayAutomaticlly = true;

                nodeList = xmlDoc.DocumentElement.SelectSingleNode("LoginAutomaticly");
                if (nodeList != null && nodeList.InnerText == "1")
                    m_bAutoLogin = true;


                // Credentials are read only when auto login is enabled, so they stay empty
                // otherwise.
                if (m_bAutoLogin)
                {
                    nodeList = xmlDoc.DocumentElement.SelectSingleNode("UserName");
                    if (nodeList != null)
                        m_sUserName = nodeList.InnerText;

                    nodeList = xmlDoc.DocumentElement.SelectSingleNode("Password");
                    if (nodeList != null)
                    {
                        // The stored password is base64 text of bytes that were each XORed with
                        // one fixed constant. Decoding reverses this: base64-decode, XOR each byte
                        // with the same constant, then convert the bytes to text with the system
                        // default ANSI encoding.
                        byte[] abytEncrypt = System.Convert.FromBase64String(nodeList.InnerText);
                        for (int n = 0; n < abytEncrypt.Length; n++)
                            abytEncrypt[n] ^= 0x35;
                        m_sPassword = System.Text.Encoding.Default.GetString(abytEncrypt);
                    }
                }
            }
            fileManipulation.Dispose();
        }

        //###########################################################################
        private void GoOnInitialize()
        {
	        // Runs the current step. Synchronous steps advance the counter and recurse;
	        // asynchronous steps return and let their reply callback do so. A failing step calls
	        // GoOnTerminate instead of advancing.
	        switch (m_eInitializationState)
	        {
	        // The first call moves the lifecycle to eInitializing and falls straight through to
	        // the Recorder step.
	        case InitializationState.Notstarted:
		        m_eCurrentState = State.eInitializing;
		        m_eInitializationState++;
		        GoOnInitialize();
		        break;
	        // Only a failure to send the request is handled here: the user is told and the
	        // application shuts down. On success the counter advances in
	        // OnReplyInitializeRecorder.
	        case InitializationState.Recorder:
		        if (!InitializeRecorder())
                {
                    StopWaitAnimation();
                    CapMessageBox.Show("Failed to load archive playback application\r\nApplication will be closed.", 
                        "Archive Player", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    Close();
                    Application.Current.Shutdown();
                }
		        break;
	        // Login, InitializeDevicesList, InitializeVideoArea and the settings steps each
	        // advance the counter themselves or through their reply.
	        case InitializationState.Login:
		        Login();
		        break;
	        case InitializationState.DevicesList:
		        InitializeDevicesList();
		        break;
	        case InitializationState.VideoArea:
		        InitializeVideoArea();
		        break;
	        case InitializationState.Settings:
		        InitializeSettings();
		        break;
	        case InitializationState.GetBookmarkSettings:
		        GetBookmarkSettings();
		        break;
	        case InitializationState.GetMaskingSettings:
		        GetMaskingSettings();
		        break;
	        // Reached only after the masking reply, or directly from InitializeSettings when no
	        // assistant site exists.
	        case InitializationState.Done:
		        OnInitializationCompleted();
		        break;
	        }
        }

        //###########################################################################
        private void OnInitializationCompleted()
        {
            // Set only if at least one device is a database device; it decides whether the
            // authentication question is asked.
            bool bHasDatabaseDevices = false;

	        // The state is set before the checks below. On their failure branches GoOnTerminate
	        // moves it from eInitialized to eTerminating.
	        m_eCurrentState = State.eInitialized;

            // Remove our wait animator
            StopWaitAnimation();

            // check if any device was found
            List<CapDeviceInfo> ListOfDevices = m_DevicesList.GetDevices();
            // A null or empty device list ends the application through the normal termination
            // chain.
            if (ListOfDevices == null || ListOfDevices.Count == 0)
	        {
		        CapMessageBox.Show(
                    "No devices are available for Archive Playing.\r\nApplication will be closed.",
                    "Archive Player", MessageBoxButton.OK, MessageBoxImage.Exclamation, this);	
				GoOnTerminate();
	        }
            else if (m_eMaskingResult == MqsResult.E_MaskingDataRemoved)
	        {
                CapMessageBox.Show(
                    "Masking data has been removed,\r\n    playback is not allowed",
                    "Archive Player", MessageBoxButton.OK, MessageBoxImage.Exclamation, this);
				GoOnTerminate();
	        }
            else
            {
                // Only if there is at least one database device we check for DB authentication
                foreach (CapDeviceInfo device in ListOfDevices)
                {
                    // The loop stops at the first database device; one is enough to offer the
                    // check.
                    if (device.DeviceAddress.deviceAddress.deviceType == MqsDeviceType.DEVICE_DB)
                    {
                        bHasDatabaseDevices = true;
                        break;
                    }
                }
 	            if (bHasDatabaseDevices)
                {
                    // if this is specified in configuration file or the operator selects YES
                    // we check the authentication of all database devices
                    if (m_bCheckDBAuthentication ||
                        CapMessageBox.Show(
                            "Do you want your archive frames to be checked\r\nfor authentication?",
                            "Archive Player", MessageBoxButton.YesNo, MessageBoxImage.Question, this)
                          == MessageBoxResult.Yes)
	                {
			            // A modal dialog that checks every listed device, using the recorder and
			            // the device list's site and database data. Start-up continues after it
			            // closes.
			            CapCheckDbAuthentication dlgCheckAuthentication =
				           new CapCheckDbAuthentication(m_Recorder, ListOfDevices,
                                    m_DevicesList.AssistantSiteIp, 
                                    m_DevicesList.AssistantSiteType, 
                                    m_DevicesList.AssistantSiteId,
                                    m_DevicesList.DbInformation);
			            dlgCheckAuthentication.Owner = this;
			            dlgCheckAuthentication.ShowDialog();
	                }
                }

                // Adds every found device to playback. The resulting layout change enables the
                // controller and, with this flag, starts playing.
                if (m_bStartPlayAutomaticlly)
                {
                    //AddDevicesForPlayback includes PlaybackLayoutChanged which in turn enables the playbackController
                    m_VideoArea.AddPlaybackDevices(
                        ListOfDevices,
                        m_DevicesList.AssistantSiteIp,
                        m_DevicesList.AssistantSiteType,
                        m_DevicesList.AssistantSiteId,
                        m_DevicesList.DbInformation);
                }
            }
        }

        //###########################################################################
        private bool InitializeRecorder()
        {
    	    // Returns false only when the request cannot be sent. The actual outcome arrives later
    	    // in OnReplyInitializeRecorder.
    	    bool result;
			string sDir = "";
            // If the player is started from CD then the ArchivePlayer folder must be deleted.
            if (m_Recorder != null)
                return false;

            // When the program runs from a CD, the diagnostics directory is removed first: its
            // contents are made writable, cleared, and then the directory is deleted. A missing
            // directory is skipped.
            if (ValnebexNet.ManagedUtil.Debug.IsRunningFromCD())
            {
                FileManipulation fileManipulation = new FileManipulation();
                fileManipulation.GetViconnetFullPath(FileManipulation.MQS_PathType.WPF_DIAGNOSTICS, null, ref sDir);
                if (fileManipulation.DoesDirectoryExist(sDir))
                {
                    fileManipulation.SetAllDirContentsWritable(sDir);
                    fileManipulation.ClearDirectory(sDir, false);
                    fileManipulation.RemoveDirectory(sDir);
                }
                fileManipulation.Dispose();
            }

	        // If the request cannot be sent, the new recorder is disposed and nulled, so a later
	        // attempt starts from a clean field.
	        m_Recorder = new ValnebexDotNet.CvnRecorder2(true);
            result = m_Recorder.RequestInitialize(new ReplyCbk<MqsResult>(OnReplyInitializeRecorder));
            if (!result)
            {
		        m_Recorder.Dispose();
		        m_Recorder = null;
		        return false;
	        }
	        return true;
        }
        //###########################################################################
        private void OnReplyInitializeRecorder(MqsResult eResult)
        {
	        // A failed reply starts termination directly, without a message to the user.
	        if (eResult != MqsResult.E_NoError)
	        {
                GoOnTerminate();
                return;
	        }

            m_eInitializationState++;
	        GoOnInitialize();
        }

        //###########################################################################
        private bool Login()
        {
            // Nullable because both RequestLogin and ShowDialog return bool?.
            bool? bResult;

            // We need the RequestLogin only for getting the authority level and configuration flags needed by some archive functions etc.
            // We don't need to give the identification and check it - unless automatic login is activated
            if (m_bAutoLogin)
            {
                // Only a false return falls back to the dialog. True or null returns at once and
                // waits for OnReplyLogin to continue the chain.
                bResult = m_Recorder.RequestLogin(m_sUserName, m_sPassword, new ReplyCbk<DataReply<MqsAuthorizationInfo>>(OnReplyLogin));
                if (bResult == false)
                {
                    // ignore the error and show the login windows
                    bResult = ShowLoginDialog();
                }
                else
                    return true;
            }
            else
            {
                // The wait animation is stopped while the modal dialog is shown and restarted
                // after it closes.
                StopWaitAnimation();
                bResult = ShowLoginDialog();
                StartWaitAnimation();
            }
            // A false dialog result terminates. True or null advances to the next step.
            if (bResult == false)	
            {
		        GoOnTerminate();
		        return false;
            }
	        // go on
            m_eInitializationState++;
    	    GoOnInitialize();
    	    return true;
        }

        //###########################################################################
        private bool? ShowLoginDialog()
        {
            // The dialog receives the recorder; its DialogResult decides whether start-up
            // continues.
            CapLogin dlgLogin = new CapLogin(m_Recorder);
            dlgLogin.Owner = this;
            return dlgLogin.ShowDialog();
        }

        //###########################################################################
        private void OnReplyLogin(DataReply<MqsAuthorizationInfo> reply)
        {
            MqsResult   eResult  = reply.Result;
            MqsAuthorizationInfo authInfo = reply.Data;
	        // On error the user is told, then the dialog decides: false terminates, anything else
	        // restarts the animation and advances. A successful reply advances directly.
	        if (eResult != MqsResult.E_NoError)	
	        {
                // ignore the error and show the login windows
                StopWaitAnimation();
                CapMessageBox.Show("Auto login failed.",
                   "ValnebexNet Archive Player",
                   MessageBoxButton.OK,
                   MessageBoxImage.Hand,
                   this);
                bool? result = ShowLoginDialog();
                if (result == false)
                {
                    GoOnTerminate();
                    return;
                }
                StartWaitAnimation();
            }
            // no error go on
            m_eInitializationState++;
            GoOnInitialize();
        }

        //###########################################################################
        private void InitializeVideoArea()
        {
            // The video area is built on the recorder, this window and the debug stream, and is
            // placed as the child of the host element.
            m_VideoArea = new CapVideoArea(m_Recorder, this, m_DebugStream);

            m_Host.Child = m_VideoArea;
            // Keeping both the video area and its host out of tab order and focus leaves keyboard
            // focus with the WPF window.
            m_VideoArea.TabStop = false;
            m_Host.Focusable = false;
            // Set before SetAuthenticationButtonText, which reads it to choose the button caption.
            m_VideoArea.ShowAuthentication = m_bShowAuthentication;
            SetAuthenticationButtonText();

            // set all event handlers on playback interface of the video area
            m_VideoArea.PlaybackLimitsChanged += new CapVideoArea.PlaybackLimitsChangedEventHandler(OnPlaybackLimitsChanged);
            m_VideoArea.PlaybackLayoutChanged += new CapVideoArea.PlaybackLayoutChangedEventHandler(OnPlaybackLayoutChanged);
            m_VideoArea.PlaybackTimeChanged += new CapVideoArea.CurrentPlaybackTimeChangedEventHandler(OnCurrentPlaybackTimeChanged);
            m_VideoArea.PlaybacksStopped += new CapVideoArea.PlaybacksStoppedEventHandler(OnPlaybacksStopped);

            // pass playback interface to devices list and playback controller
            m_DevicesList.SetPlaybackInterface(m_VideoArea);
            m_PlaybackController.SetPlaybackInterface(m_VideoArea);

            m_eInitializationState++;
            GoOnInitialize();
        }

        //###########################################################################
        private void InitializeSettings()
        {
            // Both the site id and the site IP must be present. A missing value skips every
            // settings step.
            if (m_DevicesList.AssistantSiteId != null && m_DevicesList.AssistantSiteIp != null)
            {
                // The settings object is keyed to the device list's assistant site before it is
                // activated.
                m_Settings = new CvnSettings(m_Recorder, MqsStatusEventFlags.SfNewBookmark, true);
                m_Settings.SetSiteKeyData(m_DevicesList.AssistantSiteType, m_DevicesList.AssistantSiteId, m_DevicesList.AssistantSiteIp);

                // A failure to send disposes the settings object at once, so TerminateSettings
                // later skips it.
                bool result = m_Settings.RequestActivate(new ReplyCbk<MqsResult>(OnReplyActivateSettings));
                if (!result)
                {
                    m_Settings.Dispose();
                    m_Settings = null;
                    GoOnTerminate();
                }
            }
            else
            {
                // Jumps directly to Done, skipping the bookmark and masking steps. m_Settings
                // stays null and the masking result keeps its start value.
                m_eInitializationState=InitializationState.Done;
                GoOnInitialize();
            }
        }
        //###########################################################################
        private void OnReplyActivateSettings(MqsResult eResult)
        {
	        // A failed activation disposes and nulls the settings object before terminating, so
	        // TerminateSettings skips it.
	        if (eResult != MqsResult.E_NoError)
	        {
		        m_Settings.Dispose();
		        m_Settings = null;
		        GoOnTerminate();
		        return;
	        }
            m_eInitializationState++;
	        GoOnInitialize();
        }

        //###########################################################################
        private void GetBookmarkSettings()
        {
            // A failure to send terminates; on success the reply advances the chain.
            bool result = m_Settings.RequestGetBookmarkSettings(true, 
					        new CvnSettings.GetBookmarkSettingsReplyCallback(
						        OnReplyGetBookmarkSettings));
	        if (!result)
		        GoOnTerminate();
        }

        //###########################################################################
        private void OnReplyGetBookmarkSettings(MqsResult eResult, string sBookmarkSettingsXml)
        {
	        // An error reply terminates start-up without a message.
	        if (eResult != MqsResult.E_NoError)
	        {
		        GoOnTerminate();
		        return;
	        }
	        // The XML is stored even when empty. The two display flags change only for non-empty
	        // XML, otherwise the video area keeps its own defaults.
	        m_sBookmarkSettingsXml = sBookmarkSettingsXml;
            m_VideoArea.BookmarkSettingsXml = sBookmarkSettingsXml;
            if (!String.IsNullOrEmpty(m_sBookmarkSettingsXml))
            {
                m_VideoArea.DisplayBookmarkText = CqwBookmarkUtil.IsDisplayTextDefinedInSettings(m_sBookmarkSettingsXml);
                m_VideoArea.DisplayBookmarkTextBorder = CqwBookmarkUtil.IsBorderAroundTextDefinedInSettings(m_sBookmarkSettingsXml);
            }
            m_eInitializationState++;
	        GoOnInitialize();
        }

        //###########################################################################
        private void GetMaskingSettings()
        {
            // Asks for masking settings with a null first argument; a failure to send terminates.
            bool result = m_Settings.RequestGetCameraMaskingSettings(null, true, 
					        new CvnSettings.GetCameraMaskingSettingsReplyCallback(
						        OnReplyGetMaskingSettings));
	        if (!result)
		        GoOnTerminate();
        }

        //###########################################################################
        private void OnReplyGetMaskingSettings(MqsResult eResult, string sBookmarkSettingsXml)
        {
	        // Every result advances the chain; the stored value is tested later in
	        // OnInitializationCompleted.
	        m_eMaskingResult = eResult;	// save result for later usage
	        // We ignore further the result. 
	        // A missing BoomarkSetting is handled by the frame display componenet
            m_eInitializationState++;
	        GoOnInitialize();
        }

        //###########################################################################
        private void OnPlaybacksStopped()
        {
	        // call the (new) playback controller directly
	        m_PlaybackController.HandlePlaybackEndOfFile();
        }
        //###########################################################################
        private void OnCurrentPlaybackTimeChanged(DateTime playbackTime)
        {   // send the event to the playback control (formerly involved first the video area)
            // Relays each time update from the video area straight to the playback controller.
            m_PlaybackController.SetCurrentPlaybackTime(playbackTime);
        }
        //###########################################################################
        private void OnPlaybackLayoutChanged(List<CapDeviceInfo> aDevices)
        {
            // An empty or null layout resets and disables the controller. Any device enables it.
            if (aDevices == null || aDevices.Count == 0)
            {
                m_PlaybackController.Reset();
                m_PlaybackController.IsEnabled = false;
            }
            else
            {
                m_PlaybackController.IsEnabled = true;

                // auto start paying back if neccessary
                if (m_bStartPlayAutomaticlly && !m_bStartedAutoPlay)
                {
                    m_bStartedAutoPlay = true;
                    m_PlaybackController.Play();
                }
            }
            // send the layout change to the devices list
            // in order to allow for highlighting devices that are currently played back
            m_DevicesList.SetActiveDevices(aDevices);
        }
        //###########################################################################
        private void OnPlaybackLimitsChanged(TimePair playbackTime)
        {
            // Passes the pair's two times to the controller in their stored order.
            m_PlaybackController.SetPlaybackLimits(playbackTime.time1, playbackTime.time2);
        }

        //###########################################################################
        void InitializeDevicesList()
        {
            // Hands the recorder to the device list. A failure to send terminates; on success the
            // reply advances.
            bool result = m_DevicesList.Initialize(m_Recorder, new ReplyCbk<MqsResult>(OnReplyInitializeDevicesList));
            if (!result)
            {
		        GoOnTerminate();
            }
        }

        //###########################################################################
        void OnReplyInitializeDevicesList(MqsResult eResult)
        {
	        // Advances whatever the reply's result. An empty device list is caught later in
	        // OnInitializationCompleted.
	        m_eInitializationState++;
	        GoOnInitialize();
        }

        //###########################################################################
        void GoOnTerminate()
        {
	        // Mirrors GoOnInitialize: each step either advances and recurses, or waits for its
	        // reply. A failure to send a request skips to the next step instead of stopping.
	        switch (m_eTerminationState)
	        {
	        // Moving to eTerminating stops OnClosing from cancelling, so the final Close can
	        // succeed.
	        case TerminationState.Notstarted:
    		    StartWaitAnimation();
                m_eCurrentState = State.eTerminating;
                m_eTerminationState++;
                GoOnTerminate();
		        break;
	        // Settings, video area, device list and recorder are released in that order, ending at
	        // Done.
	        case TerminationState.Settings:
    		    TerminateSettings();
		        break;
	        case TerminationState.VideoArea:
    		    TerminateVideoArea();
		        break;
	        case TerminationState.DevicesList:
    		    TerminateDevicesList();
		        break;
	        case TerminationState.Recorder:
    		    TerminateRecorder();
		        break;
	        // Done marks the lifecycle terminated and closes the window.
	        case TerminationState.Done:
    		    OnTerminationCompleted();
		        break;
	        }
        }

        //###########################################################################
        protected override void OnClosing(CancelEventArgs e)
        {
            // Don't allow the window to be closed if we are initializing or initialized.
            if (m_eCurrentState == State.eInitialized || m_eCurrentState == State.eInitializing)
                e.Cancel = true;
            // The base handler still runs when closing is cancelled, so subscribers see the cancel
            // flag.
            base.OnClosing(e);
        }

        //###########################################################################
        private void OnTerminationCompleted()
        {
            // The state must reach eTerminated before Close, or OnClosing would see an earlier
            // state.
            m_eCurrentState = State.eTerminated;
            Close();
        }

        //###########################################################################
        private void TerminateSettings()
        {
            // A null settings object, when settings were never created or were already disposed,
            // is skipped at once.
            if (m_Settings == null)
            {
                m_eTerminationState++;
                GoOnTerminate();
            }
            else
            {
		        // If deactivation cannot be requested, the object is disposed here and the chain
		        // moves on without waiting.
		        bool bResult = m_Settings.RequestDeactivate(new ReplyCbk<MqsResult>(OnReplyDeactivateSettings));
		        if (!bResult)
		        {
			        m_Settings.Dispose();
			        m_Settings = null;
			        m_eTerminationState++;
			        GoOnTerminate();
		        }
            }
        }
        //###########################################################################
        private void OnReplyDeactivateSettings(MqsResult eResult)
        {
	        // The object is disposed whatever the reply result.
	        m_Settings.Dispose();
	        m_Settings = null;
	        m_eTerminationState++;
	        GoOnTerminate();
        }

        //###########################################################################
        private void TerminateVideoArea()
        {
	        // A missing video area maps to MQS_RESULT_COMPLETED_IMMEDIATELY, which differs from
	        // E_NoError, so the step advances at once. Only E_NoError from RequestTerminate means:
	        // wait for OnReplyTerminateVideoArea.
	        MqsResult uResult = m_VideoArea == null ? MqsResult.MQS_RESULT_COMPLETED_IMMEDIATELY : m_VideoArea.RequestTerminate(
					        new ReplyCbk<MqsResult>(OnReplyTerminateVideoArea));
	        if (uResult != MqsResult.E_NoError)
	        {
                m_eTerminationState++;
                GoOnTerminate();
	        }
        }

        //###########################################################################
        private void OnReplyTerminateVideoArea(MqsResult eResult)
        {
    	    // The wait animation is started again before the next step runs.
    	    m_eTerminationState++;
            StartWaitAnimation();
	        GoOnTerminate();
        }

        //#######################CAPTION#####################
        private void OnButtonCloseClick(object sender, RoutedEventArgs e)
        {
            // request terminate; general terminate is done on termination of recorder object.
            // A click while termination is under way leaves the running step to its reply.
            if (m_eTerminationState == TerminationState.Notstarted)
                GoOnTerminate();
        }

        //###########################################################################
        private void TerminateDevicesList()
        {
	        // If the device list cannot start terminating, the chain advances without waiting for
	        // a reply.
	        bool result = m_DevicesList.Terminate(new ReplyCbk<MqsResult>(OnReplyTerminateDevicesList));
	        if (!result)
	        {
                m_eTerminationState++;
                GoOnTerminate();
	        }
        }

        //###########################################################################
        private void OnReplyTerminateDevicesList(MqsResult eResult)
        {
    	    // Advances whatever the reply's result.
    	    m_eTerminationState++;
	        GoOnTerminate();
        }

        //###########################################################################
        private void TerminateRecorder()
        {
	        // If the request cannot be sent, the recorder is disposed here instead of in the
	        // reply.
	        bool bResult = m_Recorder.RequestTerminate(new ReplyCbk<MqsResult>(OnReplyTerminateRecorder));
	        if (!bResult)
	        {
		        m_Recorder.Dispose();
		        m_Recorder = null;
                m_eTerminationState++;
        		GoOnTerminate();
	        }
        }

        //###########################################################################
        private void OnReplyTerminateRecorder(MqsResult eResult)
        {
	        // The recorder is disposed whatever the reply result; the next step is Done.
	        m_Recorder.Dispose();
	        m_Recorder = null;
	        m_eTerminationState++;
	        GoOnTerminate();
        }

        //#######################CAPTION#####################
        private void OnButtonMinimizeClick(object sender, RoutedEventArgs e)
        {
			// Only minimizes the window; playback state is untouched.
			this.WindowState = WindowState.Minimized;
        }

        //#######################CAPTION#####################
        private void OnButton1(object sender, RoutedEventArgs e)
        {
            // The layout buttons set the count of video rectangles to 1, 4, 6, 9 or 16. They
            // require the video area to exist.
            m_VideoArea.NumberOfRectangles = 1;
        }

        //#######################CAPTION#####################
        private void OnButton4(object sender, RoutedEventArgs e)
        {
            m_VideoArea.NumberOfRectangles = 4;
        }

        //#######################CAPTION#####################
        private void OnButton6(object sender, RoutedEventArgs e)
        {
            m_VideoArea.NumberOfRectangles = 6;
        }

        //#######################CAPTION#####################
        private void OnButton9(object sender, RoutedEventArgs e)
        {
            m_VideoArea.NumberOfRectangles = 9;
        }

        //#######################CAPTION#####################
        private void OnButton16(object sender, RoutedEventArgs e)
        {
            m_VideoArea.NumberOfRectangles = 16;
        }

        //#######################CAPTION#####################
        private void OnButtonFs(object sender, RoutedEventArgs e)
        {
            // Also reachable from the toolbar; the switch itself ignores repeat calls.
            SwitchToFullScreen();
        }

        //###########################################################################
        private void SwitchToFullScreen()
        {
            // The flag guards against starting the animation twice.
            if (!m_bIsInFullScreen)
            {
                // start storyboard animation
                m_sbBeginFullScreen.Begin(this);

                m_bIsInFullScreen = true;
            }
        }

        //###########################################################################
        private void OnBeginFullScreenCompleted(object sender, EventArgs e)
        {
            // An existing splash is reused instead of a new window being created.
            if (m_FullScreenSplash == null)
                m_FullScreenSplash = new CapFullScreenSplash();
            // otherwise another window is created which is awkward, although possible
            m_FullScreenSplash.Owner = this;
            //  and show it
            m_FullScreenSplash.Show();
        }

        //###########################################################################
        private void OnKeyHooked(int nKeyCode, int nFlags, ref bool bHandled)
        {
            // Escape acts only in full screen; bHandled is left as it came in.
            if (nKeyCode == VK_ESCAPE && m_bIsInFullScreen)
                HandleEscKeyDown();
        }

        //#######################CAPTION#####################
        private void OnButtonBackFromFullScreen(object sender, RoutedEventArgs e)
        {
            SwitchFromFullScreen();
        }

    	//###########################################################################
	    private void HandleEscKeyDown()
	    {
            // Escape and the back button share one exit path.
            SwitchFromFullScreen();
    	}

        //###########################################################################
        private void SwitchFromFullScreen()
        {
            // The flag guards against running the end animation when not in full screen.
            if (m_bIsInFullScreen)
            {
                // start storyboard animation
                m_sbEndFullScreen.Begin(this);
                m_bIsInFullScreen = false;
                // close the fullscreen window
                if (m_FullScreenSplash != null)
                {
                    // Close is called only on a visible splash; the reference is dropped either
                    // way, so the next switch creates a new one.
                    if (m_FullScreenSplash.IsVisible) // splash window might have been closed by Windows
                        m_FullScreenSplash.Close();
                    m_FullScreenSplash = null;
                }
            }
        }

        //#######################CAPTION#####################
        void OnButtonMaximize(object sender, RoutedEventArgs e)
        {
            // The maximize and restore buttons swap visibility, so only the one that applies is
            // shown.
            WindowState = WindowState.Maximized;

            this.m_btnMaximize.Visibility = Visibility.Collapsed;
            this.m_btnRestore.Visibility = Visibility.Visible;
        }
        //#######################CAPTION#####################
        void OnButtonRestore(object sender, RoutedEventArgs e)
        {
            // Returns to the normal window state and shows the maximize button again.
            WindowState = WindowState.Normal;

            this.m_btnRestore.Visibility = Visibility.Collapsed;
            this.m_btnMaximize.Visibility = Visibility.Visible;
        }
        //#######################CAPTION#####################
        protected override void OnWindowLockChanged()
        {
            // The video area follows the window's lock only once it exists and its native handle
            // has been created.
            base.OnWindowLockChanged();
            if (m_VideoArea != null && m_VideoArea.IsHandleCreated)
            {
                if (IsLocked) m_VideoArea.Lock();
                else m_VideoArea.Unlock();
            }
        }

        //#######################CAPTION#####################
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // The mouse point is tested against a rectangle at the window origin with the
            // product-info element's size. Only clicks inside that rectangle start a drag.
            Point mousePosition = Mouse.GetPosition(this);
            Rect infosRect = new Rect(0, 0, m_ProductInfo.ActualWidth, m_ProductInfo.ActualHeight);

            if (infosRect.Contains(mousePosition))
                DragMove();
        }

        private void OnProductInfoMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press on the product-info element drags the window directly.
            this.DragMove();
            return;
        }
        private void OnShowAuthenticationMark(object sender, RoutedEventArgs e)
        {
            // Toggles the mark on the video area, then refreshes the caption to match.
            m_VideoArea.ShowAuthentication = !m_VideoArea.ShowAuthentication;
            // toggle the title of the button
            SetAuthenticationButtonText();
        }
        private void SetAuthenticationButtonText()
        {
            // Reads the video area, so it is valid only after InitializeVideoArea.
            if (m_VideoArea.ShowAuthentication)
                this.m_btnShowAuthentication.Content = "Hide Authentication Mark";
            else
                this.m_btnShowAuthentication.Content = "Show Authentication Mark";
        }
        //###########################################################################
        private void PreventEjectCd(bool bPrevent)
        {
            // query logical drives of system to get a harddisk drive letter
            string[] aLogDrives = Environment.GetLogicalDrives();

            // only prevent eject if running from CD
            if (!ValnebexNet.ManagedUtil.Debug.IsRunningFromCD())
                return;


            // This point is reached only when running from a CD. The drive root of the executing
            // assembly's path is what the eject lock targets.
            FileManipulation fileManipulation = new FileManipulation();
            // get the full path of our assembly
            Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
            // get the root path of the full path
            String sRootPath = Path.GetPathRoot(thisExe.Location);
            // use this root path, e.g "D:\", to access the devices
            fileManipulation.PreventEjectForCdrom(sRootPath, bPrevent);
            // The helper is disposed once the eject setting has been applied.
            fileManipulation.Dispose();
        }

    }
}
