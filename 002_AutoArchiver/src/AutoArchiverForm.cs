/*
 * Runs an archive of recorded devices to a chosen drive and keeps its schedule and credentials in
 * an ini file. On load the form initializes a recorder requester and reads the ini. It then logs
 * in, either through a Login dialog or with the stored credentials, and lists drives and database
 * devices. With autostart checked and no error, it begins archiving at once. Progress events are
 * marshalled to the UI thread, where they drive the progress bar; when archiving stops the
 * archiver is released. The timer, Save & Exit, archive completion and FormClosing all end in
 * TerminateValnebex, and shared flags feed SetButtonsState.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using ValnebexDotNet;

namespace AutoArchiver
{
    public partial class AutoArchiverForm : Form
    {
        /// <summary>
        /// Owned by this form and created in InitializeValnebex. The archiver and the database
        /// requester are built on it.
        /// </summary>
        CvnRecorderRequester _valnebexRecorder;
        /// <summary>
        /// Rebuilt by each StartArchive and set back to null after a failed start, a failed
        /// archive, completion, abort or teardown.
        /// </summary>
        CvnSyncArchiver _archiver = null;
        CvnDatabaseRequester _dbRequester = null;
        /// <summary>
        /// Filled by RetrieveDevices with one descriptor per database device. StartArchive hands
        /// the whole list to the archiver, and SetButtonsState needs it non-empty to enable Start
        /// Archive.
        /// </summary>
        List<DBDeviceDescriptor> _devList = new List<DBDeviceDescriptor>();
        /// <summary>
        /// True from a successful StartArchiving until completion, failure or abort. It enables
        /// Abort and disables Start Archive.
        /// </summary>
        bool _bIsArchiveInProcess = false;
        /// <summary>
        /// Mirrors whether _cbDrives has a selection, kept up to date by OnDriveChanged.
        /// </summary>
        bool _bIsDriveSelected = false;
        /// <summary>
        /// Set once by TerminateValnebex, to guard against a second teardown from the timer, Save
        /// &amp; Exit, progress completion and FormClosing.
        /// </summary>
        bool _bTerminated = false;
        /// <summary>
        /// Set by a failed site connect, database activation, device listing, size estimate or
        /// archive start, or by rejected stored credentials. No code in this form clears it, so one
        /// failure blocks autostart and makes every later StartArchive return false.
        /// </summary>
        bool _bErrorState = false;
        MqsMySiteInfo _mySiteInfo;
        /// <summary>
        /// Drive path read from the ini. RetrieveDevices compares it with each listed drive's
        /// drivePath to preselect one, and a FakeComboDrive shows it after a failed login.
        /// </summary>
        string _strDrive = null;
        /// <summary>
        /// Stays null when the executable path has fewer than three separators.
        /// </summary>
        string _iniFileName;
        /// <summary>
        /// Event log source used by StartArchive and OnProgressEvent. The constructor registers it
        /// under the Application log when it is missing.
        /// </summary>
        string _sSource = "AutoArchiver";
        /// <summary>
        /// True exactly while the recorder exists. It becomes false after a failed Initialize and
        /// after TerminateValnebex.
        /// </summary>
        bool ValnebexInitialized
        {
            get { return _valnebexRecorder != null; }
        }
        public AutoArchiverForm()
        {
            InitializeComponent();

            Assembly assembly = Assembly.GetExecutingAssembly();
            string sIniPath = assembly.Location;

            // The settings file sits three folder levels above the executable. For example,
            // C:\A\B\bin\AutoArchiver.exe becomes C:\A\ plus
            // VnData\Settings\Config\AutoArchiver.ini. If the path has fewer than three
            // separators, _iniFileName stays null.
            int iEndIndex = sIniPath.LastIndexOf(Path.DirectorySeparatorChar);
            if (iEndIndex != -1)
            {
                sIniPath = sIniPath.Substring(0, iEndIndex);
                iEndIndex = sIniPath.LastIndexOf(Path.DirectorySeparatorChar);
                if (iEndIndex != -1)
                {
                    sIniPath = sIniPath.Substring(0, iEndIndex);
                    iEndIndex = sIniPath.LastIndexOf(Path.DirectorySeparatorChar);
                    if (iEndIndex != -1)
                    {
                        sIniPath = sIniPath.Substring(0, iEndIndex + 1);
                        sIniPath += "VnData\\Settings\\Config\\";
                        _iniFileName = sIniPath + Assembly.GetExecutingAssembly().GetName().Name;
                        _iniFileName += ".ini";
                    }
                }
            }
            // The source must exist before the first EventLog.WriteEntry that names it.
            if (!EventLog.SourceExists(_sSource))
            {
                EventLog.CreateEventSource(_sSource, "Application");
            }
        }
        void OnUserNotifyEvent(MqsUserNotification un)
        {
            MqsFileEvents msgID = un.msgID;
            string additionalString = un.additionalString;
        }

        /// <summary>
        /// Turns a dotted string into four bytes and initializes the recorder against that address,
        /// blocking on the returned task. Each part goes through Convert.ToByte, so a non-numeric
        /// part or one above 255 throws before the recorder is created. Returns whether Initialize
        /// succeeded.
        /// </summary>
        public bool InitializeValnebex(string ipAddress)
        {
            IPAddress theIPAddress;
            byte[] ipAddressBytes = new byte[4];
            string ipString = ipAddress.Trim();

            if (ipString.Any())
            {
                var parts = ipString.Split('.');
                // For an input with four parts this yields four bytes, one per part in order.
                ipAddressBytes = parts.Select(s => Convert.ToByte(s)).ToArray();
            }

            _valnebexRecorder = new CvnRecorderRequester();

            theIPAddress = new IPAddress(ipAddressBytes);

            // Initialize 
            _statusStrip.Items.Clear();
            _statusStrip.Items.Add(" -- Initializing Valnebex...");
            DateTime now = DateTime.Now;
            int nowSeconds = now.Second;
            Process p = Process.GetCurrentProcess();
            String sName = p.ProcessName;
            // Initialize is given the current process name. Reading .Result blocks the UI thread
            // until the task finishes.
            Task<MqsResult> result = _valnebexRecorder.Initialize(sName, null, null, theIPAddress);
            MqsResult mqsResult = result.Result;
            // On failure the recorder is disposed and nulled, so ValnebexInitialized reads false
            // and OnFormLoad closes the form.
            if (mqsResult != MqsResult.Success)
            {
                Trace.TraceError("InitializeValnebex: valnebexRecorder.Initialize failed");
                _valnebexRecorder.Dispose();
                _valnebexRecorder = null;
            }
            else
            {
                MqsNucleusInfo nn = _valnebexRecorder.GetNucleusInfo();
                byte[] ba = nn.nucleusIP.GetAddressBytes();
                byte[] submask = ba.Skip(12).ToArray();

                // Pings from the recorder are answered through OnPingEvent.
                _valnebexRecorder.PingEvent += OnPingEvent;
            }
            string s = " -- InitializeValnebex: " + (ValnebexInitialized ? "OK" : "Failed");
            _statusStrip.Items.Clear();
            _statusStrip.Items.Add(s);
            SetButtonsState();
            return mqsResult == MqsResult.Success;
        }
        /// <summary>
        /// Answers each ping with DoPong, echoing the same session ID and ping value.
        /// </summary>
        private void OnPingEvent(IntPtr sessionID, UInt32 pingValue)
        {
            _valnebexRecorder.DoPong(sessionID, pingValue);
        }

        /// <summary>
        /// Chooses between the Login dialog and the stored credentials. With stored credentials
        /// that pass, it may start archiving at once; with ones that fail, it shows an error and
        /// keeps the form open.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            InitializeValnebex("0.0.0.0");
            if (!ValnebexInitialized)
            {
                // Initialization failed, so the form closes before the ini is read or any
                // requester is made.
                Close();
                return;
            }
            // ReadIni fills the controls and _strDrive. An empty user name after it selects the
            // Login dialog path below.
            ReadIni();
            _mySiteInfo = _valnebexRecorder.GetMySiteInfo();

            _valnebexRecorder.UserNotifyEvent += OnUserNotifyEvent;

            if(String.IsNullOrEmpty(_txtUserName.Text))
            {
                // The dialog uses the same recorder. The credentials it returns are put in the
                // text boxes so a later WriteIni can store them.
                Login login = new Login(_valnebexRecorder);
                DialogResult res = login.ShowDialog(this);
                if (res != DialogResult.OK)
                {
                    MessageBox.Show(this, "Login failed or cancelled! Closing application", "AutoArchiver", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                    return;
                }
                String userName, userPwd;
                login.GetCredentials(out userName, out userPwd);
                _txtUserName.Text = userName;
                _txtPassword.Text = userPwd;
                RetrieveDevices();
            }
            else
            {
                // Stored credentials are checked with a blocking login through a requester that is
                // disposed at the end of this block.
                using (CvnNetRequester netRequester = new CvnNetRequester(_valnebexRecorder))
                {
                    Task<DataReply<MqsAuthorizationInfo>> loginTask = netRequester.Login(_txtUserName.Text, _txtPassword.Text);
                    var loginReply = loginTask.Result;
                    if (loginReply != null && loginReply.Result == MqsResult.Success)
                    {
                        RetrieveDevices();
                        // If autostart cannot begin archiving, the 30-second timer is started, and
                        // its first tick tears down and closes the form. The timer also runs when
                        // an error is already flagged with autostart off.
                        if (_chkAutoStart.Checked && !_bErrorState)
                        {
                            if (!StartArchive())
                            {
                                _timer.Start();
                            }
                            else
                            {
                                SetButtonsState();
                            }
                        }
                        else if (_bErrorState)
                        {
                            _timer.Start();
                        }
                    }
                    else
                    {
                        // The stored credentials were rejected, so no drives are listed. The
                        // stored drive path is shown as a single FakeComboDrive, selected and
                        // locked. This lets Save & Exit write it back while the user corrects the
                        // credentials.
                        _bErrorState = true;
                        _cbDrives.Items.Add(new FakeComboDrive(_strDrive));
                        _cbDrives.SelectedIndex = 0;
                        _cbDrives.Enabled = false;
                        _statusStrip.Items.Clear();
                        _statusStrip.Items.Add("Error: Wrong credentials");
                        SetButtonsState();
                    }
                }
            }
        }

        /// <summary>
        /// Reads the keys in this order: Autostart, Drive, EndTime, Hours, User, Password. It
        /// returns false at the first credential that cannot be decrypted, so a bad User entry
        /// leaves Password unread. Missing keys keep the designer defaults, except EndTime.
        /// </summary>
        bool ReadIni()
        {
            IniFile ini = new IniFile(_iniFileName);
            if (ini.KeyExists("Autostart")) 
            {
                string s = ini.Read("Autostart");
                // Any stored value other than "1" unchecks autostart.
                if (s == "1")
                {
                    _chkAutoStart.Checked = true;
                }
                else 
                {
                    _chkAutoStart.Checked = false;
                } 
            }
            if (ini.KeyExists("Drive"))
            {
                _strDrive = ini.Read("Drive");
            }
            // EndTime is parsed as a TimeSpan and placed on today's date; for example "23:30:00"
            // gives today at 23:30. A missing or unparsable value gives midnight today.
            if (ini.KeyExists("EndTime"))
            {
                string s = ini.Read("EndTime");
                TimeSpan ts;
                if (TimeSpan.TryParse(s, out ts))
                {
                    DateTime now = DateTime.Now;
                    _dateTimePicker.Value = new DateTime(now.Year, now.Month, now.Day, ts.Hours, ts.Minutes, ts.Seconds);
                }
                else
                {
                    DateTime now = DateTime.Now;
                    _dateTimePicker.Value = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                }
            }
            else
            {
                DateTime now = DateTime.Now;
                _dateTimePicker.Value = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            }
            if (ini.KeyExists("Hours"))
            {
                string s = ini.Read("Hours");
                uint hours;
                // The parsed number must lie in the control's 1 to 999 range; NumericUpDown.Value
                // throws for anything outside it.
                if (UInt32.TryParse(s, out hours))
                {
                    _txtHours.Value = hours;
                }
            }
            if (ini.KeyExists("User"))
            {
                string s = ini.Read("User");
                // Decrypted with the current-user scope, matching how WriteIni protects it. A
                // CryptographicException and any other exception each show their own status
                // message.
                try
                {
                    // decrypted
                    var unprotectedData = DataProtectionExtensions.Unprotect(s, null, DataProtectionScope.CurrentUser);
                    _txtUserName.Text = unprotectedData;
                }
                catch (CryptographicException)
                {
                    _statusStrip.Items.Clear();
                    _statusStrip.Items.Add("Error in encryption user");
                    return false;
                }
                catch (Exception)
                {
                    _statusStrip.Items.Clear();
                    _statusStrip.Items.Add("Exception in encryption user");
                    return false;
                }
            }
            if (ini.KeyExists("Password"))
            {
                string s = ini.Read("Password");
                try
                {
                    // decrypted
                    var unprotectedData = DataProtectionExtensions.Unprotect(s, null, DataProtectionScope.CurrentUser);
                    _txtPassword.Text = unprotectedData;
                }
                catch (CryptographicException)
                {
                    _statusStrip.Items.Clear();
                    _statusStrip.Items.Add("Error in encryption pwd");
                    return false;
                }
                catch (Exception)
                {
                    _statusStrip.Items.Clear();
                    _statusStrip.Items.Add("Exception in encryption pwd");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Writes every setting back and always returns true. When no drive is selected, the Drive
        /// key is not written, and whatever value the file already holds stays.
        /// </summary>
        bool WriteIni()
        {
            IniFile ini = new IniFile(_iniFileName);

            if (_chkAutoStart.Checked) { ini.Write("Autostart", "1"); }
            else { ini.Write("Autostart", "0"); }

            if (_cbDrives.SelectedIndex != -1)
            {
                // The selected item is either a real ComboDrive from RetrieveDevices or the
                // FakeComboDrive placeholder added after a failed login, so both are tried.
                ComboDrive drive = (_cbDrives.SelectedItem as ComboDrive);
                if (drive != null)
                {
                    ini.Write("Drive", drive.DriveInfo.drivePath);
                }
                else
                {
                    FakeComboDrive drive1 = _cbDrives.SelectedItem as FakeComboDrive;
                    if (drive1 != null)
                    {
                        ini.Write("Drive", drive1.DrivePath);
                    }
                }
            }

            DateTime val = _dateTimePicker.Value;

            // Only hours and minutes are stored; for example a picker at 23:30:45 is written as
            // "23:30:00", which ReadIni parses back.
            TimeSpan ts = new TimeSpan(val.Hour, val.Minute, 0);
            ini.Write("EndTime", ts.ToString());

            // The decimal value is written as a whole number such as "24", which UInt32.TryParse
            // in ReadIni accepts.
            ini.Write("Hours", _txtHours.Value.ToString());

            // Both credentials are protected with the current-user scope, so only the same user
            // account can read them back.
            string s = DataProtectionExtensions.Protect(_txtUserName.Text, null, DataProtectionScope.CurrentUser);
            ini.Write("User", s);
            string p = DataProtectionExtensions.Protect(_txtPassword.Text, null, DataProtectionScope.CurrentUser);
            ini.Write("Password", p);
            return true;
        }
        /// <summary>
        /// Works in two stages, reading drives from the own site and then devices from the
        /// database. A failed connect sets _bErrorState and skips the device stage. It ends by
        /// locking the settings group when autostart, a user name, a selected drive and no error
        /// all hold.
        /// </summary>
        void RetrieveDevices()
        {
            // Get ist of drives
            MqsSiteAddress site = new MqsSiteAddress(_mySiteInfo.siteType, _mySiteInfo.siteID);
            using (var netRequester = new CvnSyncSite(_valnebexRecorder))
            {
                if (netRequester.Connect(site) == MqsResult.Success)
                {
                    ContextDataReply<MqsDriveInformation[], UInt32> driveInfoReply =
                        netRequester.GetListOfDrives(true);
                    if (driveInfoReply != null)
                    {
                        var driveInfo = driveInfoReply.Data;
                        foreach (var drive in driveInfoReply.Data)
                        {
                            // Compact-flash and local-mirror drives are excluded from the choice.
                            if (drive.driveType != MqsDriveType.MQS_DT_COMPACTFLASH &&
                                drive.driveType != MqsDriveType.MQS_DT_TOWERS_LOCAL_MIRROR)
                            {
                                _cbDrives.Items.Add(new ComboDrive(drive));
                            }
                        }
                        // Preselects the stored drive by an exact path match. Setting SelectedItem
                        // raises OnDriveChanged, which sets _bIsDriveSelected.
                        if (_strDrive != null)
                        {
                            foreach (ComboDrive item in _cbDrives.Items)
                            {
                                if (_strDrive == item.DriveInfo.drivePath)
                                {
                                    _cbDrives.SelectedItem = item;
                                    break;
                                }
                            }
                        }
                    }
                    // Only a connected site is disconnected; the requester itself is disposed by
                    // the using block either way.
                    netRequester.Disconnect();
                }
                else
                {
                    _bErrorState = true;
                }
            }

            // Get list of devices
            if (!_bErrorState)
            {
                _dbRequester = new CvnDatabaseRequester(_valnebexRecorder);

                MqsSiteAddress siteAddr = new MqsSiteAddress(_mySiteInfo.siteType, _mySiteInfo.siteID);
                MqsDBInformation dbInfo = new MqsDBInformation("", "AVDB", "", false);
                DatabaseDescriptor dbDesc = new DatabaseDescriptor(siteAddr, dbInfo);

                // Activation blocks on the task. On failure the requester is disposed and nulled
                // so teardown skips it.
                Task<MqsResult> result = _dbRequester.Activate(dbDesc);
                MqsResult mqsResult = result.Result;
                if (mqsResult != MqsResult.Success)
                {
                    _dbRequester.Dispose();
                    _dbRequester = null;
                    _bErrorState = true;
                }
                else
                {
                    var dbTxListReq = _dbRequester.GetListOfDbTxs();
                    if (dbTxListReq.Result.Result == MqsResult.Success)
                    {
                        // Each transmitter is queried with the next index, so the first gets 0 and
                        // the second 1. The index advances even when a query fails.
                        uint txIndex = 0;
                        foreach(var txSite in dbTxListReq.Result.Data)
                        {
                            MqsSiteAddress dbTx = new MqsSiteAddress(txSite.siteType, txSite.siteID);
                            var dbListDevReq = _dbRequester.GetListOfDbDevices(dbTx, txIndex++);
                            if (dbListDevReq.Result.Result == MqsResult.Success)
                            {
                                foreach(var devId in dbListDevReq.Result.Data)
                                {
                                    DBDeviceDescriptor dDesc = new DBDeviceDescriptor(dbDesc, devId.deviceAddress);
                                    _devList.Add(dDesc);
                                    // Every device also goes into the hidden list box, labelled
                                    // with its name and its transmitter's name.
                                    _lbDevices.Items.Add(new ComboDevice(dDesc, devId.name, txSite.name));
                                }
                            }
                            else
                            {
                                _bErrorState = true;
                            }
                        }
                    }
                }
            }
            if(_chkAutoStart.Checked && !String.IsNullOrEmpty(_txtUserName.Text) && 
                _cbDrives.SelectedIndex != -1 && !_bErrorState)
            {
                // Unchecking autostart re-enables the group through OnCheckChanged.
                _gbSettings.Enabled = false;
            }
            SetButtonsState();
        }
        void OnArchive(object sender, EventArgs e) 
        {
            StartArchive();
        }
        /// <summary>
        /// Needs a selected drive. It replaces any earlier archiver, activates it for all listed
        /// devices of the own site, estimates the size of the time window, checks that size against
        /// free space, and starts. Returns true only when archiving is running and no error is
        /// flagged, including an error left from earlier. A FakeComboDrive selection is not a
        /// ComboDrive, so nothing is started and no message is shown.
        /// </summary>
        bool StartArchive()
        {
            if (_cbDrives.SelectedIndex != -1)
            {
                if (_archiver != null)
                {
                    _archiver.Deactivate();
                    _archiver.Dispose();
                    _archiver = null;
                }
                _archiver = new CvnSyncArchiver(_valnebexRecorder);
                // Progress events are routed through ProgressEventHandler, which posts them to the
                // UI thread.
                _archiver.ArchivingProgressEvent += new CvnArchiver.ArchivingProgressEventHandler(ProgressEventHandler);

                if (_archiver != null)
                {
                    // archiver created
                    MqsSiteAddress siteAddress = new MqsSiteAddress(_mySiteInfo.siteType, _mySiteInfo.siteID);
                    MqsResult res = _archiver.Activate(_devList, siteAddress);
                    if (res == MqsResult.Success)
                    {

                        ComboDrive drive = _cbDrives.SelectedItem as ComboDrive;
                        if (drive != null)
                        {
                            DateTime now = DateTime.Now;
                            DateTime val = _dateTimePicker.Value;

                            // The window ends today at the picker's hour and minute and starts
                            // Hours earlier. For example, 06:00 with 8 hours covers 22:00 the day
                            // before up to 06:00 today; 00:00 with 24 hours covers the whole
                            // previous day.
                            DateTime dtEnd = new DateTime(now.Year, now.Month, now.Day, val.Hour, val.Minute, 0);
                            DateTime dtStart = dtEnd - new TimeSpan((int)_txtHours.Value, 0, 0);
                            CvnSyncArchiver.EstimatedSizeReplyData replyData = _archiver.GetEstimatedSize(dtStart, dtEnd);
                            System.UInt64 size = replyData.sizeInBytes;
                            // Free space is built from two 32-bit halves. For example, high 1 and
                            // low 0 give 4,294,967,296 bytes.
                            long diskSize = (long)drive.DriveInfo.nAvailableSizeHigh << 32 | drive.DriveInfo.nAvailableSizeLow;
                            string msg;
                            _statusStrip.Items.Clear();
                            // sizeInBytes is unsigned, so the <= 0 test only matches an estimate
                            // of exactly zero.
                            if (replyData.result != MqsResult.Success ||
                                replyData.sizeInBytes <= 0)
                            {
                                _bErrorState = true;
                                if (replyData.result != MqsResult.Success)
                                {
                                    msg = "GetEstimatedSize failed: Error";
                                    EventLog.WriteEntry(_sSource, msg, EventLogEntryType.Error);
                                }
                                else
                                {
                                    msg = "GetEstimatedSize: No data";
                                    EventLog.WriteEntry(_sSource, msg, EventLogEntryType.Warning);
                                }
                                _archiver.Deactivate();
                                _archiver.Dispose();
                                _archiver = null;
                            }
                            else if(replyData.sizeInBytes > (ulong)diskSize)
                            {
                                msg = "Start Archiving failed: No free space on disk";
                                EventLog.WriteEntry(_sSource, msg, EventLogEntryType.Error);
                                _bErrorState = true;
                            }
                            else
                            {
                                // The "u" format gives "yyyy-MM-dd HH:mm:ssZ". Its colons become
                                // dots because Windows file names cannot contain colons, so the
                                // name reads "Archive - yyyy-MM-dd HH.mm.ssZ".
                                string fileName = "Archive - ";
                                fileName += dtStart.ToString("u");
                                fileName = fileName.Replace(":", ".");
                                MqsResult resArchive = _archiver.StartArchiving(dtStart, dtEnd, drive.DriveInfo, fileName, false);
                                if (resArchive != MqsResult.Success)
                                {
                                    _bErrorState = true;
                                    if(resArchive == MqsResult.NoData)
                                    {
                                        msg = "Start Archiving failed: No data";
                                        EventLog.WriteEntry(_sSource, msg, EventLogEntryType.Warning);
                                    }
                                    else
                                    {
                                        msg = "Start Archiving failed: Error";
                                        EventLog.WriteEntry(_sSource, msg, EventLogEntryType.Error);
                                    }
                                    _archiver.Deactivate();
                                    _archiver.Dispose();
                                    _archiver = null;
                                }
                                else
                                {
                                    msg = "Start Archiving...";
                                    _bIsArchiveInProcess = true;
                                    EventLog.WriteEntry(_sSource, msg, EventLogEntryType.Information);
                                }
                            }
                            _statusStrip.Items.Add(msg);
                        }
                    }
                }
            }
            return !_bErrorState && _bIsArchiveInProcess;
        }
        /// <summary>
        /// Events may arrive on a non-UI thread, so BeginInvoke queues the work for the UI thread
        /// without waiting.
        /// </summary>
        void ProgressEventHandler(ArchivingProgressData progress, MqsResult result)
        {
            BeginInvoke(new UpdateProgressHandler(OnProgressEvent), new object[] { progress, result });
        }

        private delegate void UpdateProgressHandler(ArchivingProgressData progress, MqsResult result);

        /// <summary>
        /// Runs on the UI thread. Events still queued after an abort or teardown find _archiver
        /// null and are dropped. A failed result cancels the archive, and the Writing stage counts
        /// as completion. Once archiving has stopped, the archiver is released, and with autostart
        /// the form tears down.
        /// </summary>
        void OnProgressEvent(ArchivingProgressData progress, MqsResult result)
        {
            if (_archiver == null)
            {
                return;
            }
            if (result != MqsResult.Success)
            {
                _archiver.CancelArchiving();
                _statusStrip.Items.Clear();
                _statusStrip.Items.Add("Archive failed");
                _bErrorState = true;
                _bIsArchiveInProcess = false;
                EventLog.WriteEntry(_sSource, "Archive failed", EventLogEntryType.Error);
            }
            else
            {
                string site = progress.siteName + ": " + progress.deviceName;
                switch (progress.stage)
                {
                    case MqsArchivingStage.Transferring:
                        // percentForArchive is truncated to an int. ProgressBar.Value must stay
                        // within the bar's default 0 to 100 range.
                        _pbProgress.Value = (int)progress.percentForArchive;
                        break;
                    case MqsArchivingStage.Indexing:
                        _pbProgress.Value = (int)progress.percentForArchive;
                        break;
                    // Reaching the Writing stage ends archiving and is reported as completed.
                    case MqsArchivingStage.Writing:
                        _archiver.EndArchiving();
                        _pbProgress.Value = 100;
                        _bIsArchiveInProcess = false;
                        _statusStrip.Items.Clear();
                        _statusStrip.Items.Add("Archive completed");
                        EventLog.WriteEntry(_sSource, "Archive completed", EventLogEntryType.Information);
                        break;
                    default:
                        break;
                }
            }
            // Transferring and Indexing leave _bIsArchiveInProcess true, so the archiver is kept
            // between those events.
            if (!_bIsArchiveInProcess)
            {
                _archiver.Deactivate();
                _archiver.Dispose();
                _archiver = null;
                SetButtonsState();
                if (_chkAutoStart.Checked && !_bTerminated)
                {
                    TerminateValnebex();
                }
            }
        }
        /// <summary>
        /// Abort is enabled only while _bIsArchiveInProcess, so _archiver is expected to exist
        /// here. With autostart on, the 30-second timer is started, and its first tick closes the
        /// application.
        /// </summary>
        void OnAbortArchive(object sender, EventArgs e) 
        {
            // Disabled first so a second click cannot reach the archiver after it is nulled below.
            _btnAbort.Enabled = false;

            _archiver.CancelArchiving();
            _bIsArchiveInProcess = false;
            _archiver.Deactivate();
            _archiver.Dispose();
            _archiver = null;
            
            _statusStrip.Items.Clear();
            _statusStrip.Items.Add("Archive aborted");
            _pbProgress.Value = 0;
            SetButtonsState();
            if (_chkAutoStart.Checked)
            {
                _timer.Start();
            }
        }
        void OnChanged(object sender, EventArgs e) 
        {
            SetButtonsState();
        }

        /// <summary>
        /// Unchecking unlocks the settings group for editing; checking the box again does not lock
        /// it.
        /// </summary>
        void OnCheckChanged(object sender, EventArgs e)
        {
            if (!_chkAutoStart.Checked) 
            {
                _gbSettings.Enabled = true;
            }
            SetButtonsState();
        }
        void OnDriveChanged(object sender, EventArgs e)
        {
            if (_cbDrives.SelectedIndex != -1)
            {
                _bIsDriveSelected = true;
            }
            else
            {
                _bIsDriveSelected = false;
            }
            SetButtonsState();
        }
        /// <summary>
        /// Start Archive needs a selected drive, at least one device and no running archive. Abort
        /// is enabled only while archiving. Save &amp; Exit ends up enabled exactly when a user
        /// name is entered and a drive is selected.
        /// </summary>
        void SetButtonsState()
        {
            if (_bIsDriveSelected && _devList.Count > 0 && !_bIsArchiveInProcess)
            {
                _btnArchive.Enabled = true;
            }
            else
            {
                _btnArchive.Enabled = false;
            }
            if (_bIsArchiveInProcess)
            {
                _btnAbort.Enabled = true;
            }
            else
            {
                _btnAbort.Enabled = false;
            }
            if (_chkAutoStart.Checked && !String.IsNullOrEmpty(_txtUserName.Text) &&
                _cbDrives.SelectedIndex != -1 && !_bErrorState)
            {
                _btnSaveAndExit.Enabled = true;
            }
            else if (!String.IsNullOrEmpty(_txtUserName.Text) && (_cbDrives.SelectedIndex != -1))
            {
                _btnSaveAndExit.Enabled = true;
            }
            else
            {
                _btnSaveAndExit.Enabled = false;
            }
        }

        void OnSaveAndExit(object sender, EventArgs e)
        {
            // Settings are written before TerminateValnebex, because that call closes the form.
            WriteIni();
            if (!_bTerminated)
            {
                TerminateValnebex();
            }
        }
        void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // TerminateValnebex sets _bTerminated before it calls Close, so the nested FormClosing
            // raised by that Close skips teardown. The outer close event is then cancelled.
            if (!_bTerminated && TerminateValnebex())
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Objects built on _valnebexRecorder are released before the recorder itself is terminated.
        /// Returns true only on the first call, which also closes the form.
        /// </summary>
        public bool TerminateValnebex()
        {
            if (!_bTerminated)
            {
                _bTerminated = true;
                _statusStrip.Items.Clear();
                _statusStrip.Items.Add(" -- Terminating Valnebex...");

                _lbDevices.Items.Clear();
                _lbDevices.Dispose();
                _lbDevices = null;
                if (_archiver != null)
                {
                    _archiver.Deactivate();
                    _archiver.Dispose();
                    _archiver = null;
                }
                if (_devList != null)
                {
                    _devList.Clear();
                    _devList = null;
                }
                if (_dbRequester != null)
                {
                    // The database requester is deactivated and the recorder terminated by
                    // blocking on each task before they are disposed.
                    Task<MqsResult> result = _dbRequester.Deactivate();
                    MqsResult mqsResult = result.Result;

                    _dbRequester.Dispose();
                    _dbRequester = null;
                }
                if (_valnebexRecorder != null)
                {
                    Task<MqsResult> result = _valnebexRecorder.Terminate();
                    MqsResult mqsResult = result.Result;
                    _valnebexRecorder.Dispose();
                    _valnebexRecorder = null;
                }
                Close();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Ticks every 30 seconds as set in the designer. With autostart checked, the first tick
        /// tears down and closes the form. If autostart has been unchecked meanwhile, the timer
        /// stops and the form stays open for editing.
        /// </summary>
        void OnTimer(object sender, EventArgs e)
        {
            if (_chkAutoStart.Checked)
            {
                if (!_bTerminated)
                {
                    TerminateValnebex();
                }
            }
            else
            {
                _timer.Stop();
            }
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
        }
    }
}
