/*
 * Windows Forms wizard that collects web server protocol, port and SSL settings, writes them to an
 * INI file and runs an external configurator process on that file. The constructor's parameter
 * file picks the mode: a form with controls, or a silent run driven through RunSilent from the
 * settings loaded into m_ifsSilent. Both paths follow the same order: stop services, validate, run
 * the subclass step, save the INI, launch the process, then restart whichever services
 * StopServices found running. In GUI mode a worker thread polls the process's output file and
 * pushes progress to the controls through the SynchronizationContext captured in the constructor;
 * in silent mode RunSilent waits for the process and scores the output itself. Virtual Specific*
 * members let subclasses join each step, and messages in silent mode are buffered in memory and
 * appended to the output file by CloseLogFile when the form is disposed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using Microsoft.Win32;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using WizardUtilities;
using Gajatko.IniFiles;

namespace RennoNo
{
    /// <summary>
    /// Form that works in one of two modes chosen at construction: with controls, or without any
    /// once a silent settings file loads. Subclasses extend it through the virtual Specific*
    /// members, which are called at fixed points of each flow.
    /// </summary>
    public class BaseWizard : Form
    {
        #region Nested Types

        /// <summary>
        /// Result of RunSilent; the shown code returns only eOK or eFailed from it.
        /// </summary>
        public enum ReturnCode : int
        {
            eOK = 0,
            eFailed = 1,
            eCanceled = 2,
        }

        /// <summary>
        /// Settings held as strings and named after their INI keys. Every field starts at a
        /// default, so a key missing from a file keeps that value after LoadIniFile.
        /// </summary>
        protected class IniFileStruct
        {
            /// <summary>
            /// "0" means HTTP only, "1" HTTPS only and "2" both, as DataValidateSilent reads it and
            /// SaveToConfigurationFile writes it.
            /// </summary>
            public string ws_protocol          = "0";
            public string ws_http_port         = "80";
            public string ws_https_port        = "443";
            /// <summary>
            /// "1" asks for a self-signed certificate. With "0", the certificate and key paths must
            /// name existing files whenever HTTPS is used.
            /// </summary>
            public string ws_create_ssl_cert   = "1";
            public string ws_certificate_file  = "";
            public string ws_key_file          = "";
            public string ws_nucleus_ip        = "";            
            public string ws_admin_email        = "admin@webserver.example";
            public string ws_run_load_balancer = "0";
            public string ws_worker_servers    = "";
            public string ws_worker_servers_ssl= "";
            public string ws_video_quality     = "1";
        }

        /// <summary>
        /// Snapshot handed to the worker thread at launch, so the worker keeps the process, output
        /// path and delete flag of its own run even if the fields change later.
        /// </summary>
        protected class RunConfigurationProcessInfo
        {
            public RunConfigurationProcessInfo(Process procConfiguration, string strTempFile, bool bDeleteOutFileAtEnd)
            {
                m_procConfiguration = procConfiguration;
                m_strTempFile = strTempFile;
                m_bDeleteOutFileAtEnd = bDeleteOutFileAtEnd;
            }

            public Process ProcConfiguration
            {
                get { return m_procConfiguration; }
            }

            public string TempFile
            {
                get { return m_strTempFile; }
            }

            public bool DeleteOutFileAtEnd
            {
                get { return m_bDeleteOutFileAtEnd; }
            }

            protected Process m_procConfiguration = null;
            protected string m_strTempFile = null;
            protected bool m_bDeleteOutFileAtEnd = true;
        }
        #endregion



        #region Public Methods

        /// <summary>
        /// False when a silent settings file loaded. In that case no controls exist and messages go
        /// to the in-memory log.
        /// </summary>
        public bool UseGui 
        {
            get
            {
                return m_bUseGui;
            }
        }

        /// <summary>
        /// Setting an explicit output path also marks the file to be kept after the run.
        /// </summary>
        public string OutFile
        {
            set
            {
                // Null or empty values are ignored, leaving the previous path and delete flag
                // unchanged.
                if (string.IsNullOrEmpty(value)) return;

                string folder = null;
                try
                {
                    // GetDirectoryName throws on a malformed path. The catch turns that into an
                    // empty folder, so the value is dropped below.
                    folder = Path.GetDirectoryName(value);
                }
                catch (Exception) { }

                // Only paths with a folder part are taken. "C:\logs\run.log" yields "C:\logs" and
                // is stored, while a bare "run.log" yields an empty folder and is ignored.
                if (string.IsNullOrEmpty(folder)) return;

                m_strOutFile = value;
                // A file given here is kept: CloseLogFile and the worker delete only files flagged
                // for deletion.
                m_bDeleteOutFileAtEnd = false;
            }

            get
            {
                return m_strOutFile;
            }
        }

        #endregion 



        #region Egineering Methods

        /// <summary>
        /// Order matters here. The log writer exists before anything can call ShowMessage,
        /// LoadSilentConfiguration sets m_bUseGui before the controls are built or skipped, and the
        /// subclass hook runs after the base controls exist. A null or empty paramfile, a missing
        /// file or an unreadable one all end in GUI mode.
        /// </summary>
        public BaseWizard(string paramfile)
        {
            // Messages in non-GUI mode are buffered here. The stream grows past its initial
            // capacity as needed and is written out only by CloseLogFile.
            m_memoryLog = new MemoryStream(nMemoryStreamInitialBytes);
            m_streamLog = new StreamWriter(m_memoryLog);

            m_bWebServiceInstalled = ServiceFunctions.IsServiceInstalled(strWebServiceName);

            // Also sets m_bUseGui and m_bUseDefaultSettings as side effects.
            m_ifsSilent = LoadSilentConfiguration(paramfile);

            if(m_bUseGui)
            { 
                // Skipped in silent mode, so every control field stays null there; code reachable
                // in that mode must not touch controls.
                InitializeComponent();
            }

            Specific_InitializeComponent();

            // Captured on the constructing thread. The worker thread runs control updates on that
            // thread through it.
            m_synchronizationContext = SynchronizationContext.Current;
        }

        /// <summary>
        /// In GUI mode a real message box is shown. Otherwise caption and text are appended to the
        /// memory log and OK is returned whatever the buttons. A YesNo question asked silently
        /// therefore matches neither Yes nor No: ContinueWithConfiguration returns false, and the
        /// worker's No test does not close the form.
        /// </summary>
        protected DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if(m_bUseGui)
                return MessageBox.Show(text, caption, buttons, icon);
            
            if (m_streamLog != null)
                m_streamLog.WriteLine("\n{0} : \n{1}\n", caption, text);

            return System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// Copies a log to a Logs folder one level above the executable's folder, overwriting any
        /// earlier copy. File.Copy does not create that folder, and every failure is swallowed, so
        /// finishing a run or closing never stops here.
        /// </summary>
        protected void BackupLogFile(string strOutFile)
        {
            if(string.IsNullOrEmpty(m_strOutFile))
                return;
            
            if( !File.Exists(m_strOutFile) )
            {
            }
            else
            {
                try
                {
                    // Built from the base directory with forward slashes plus a relative segment;
                    // Windows path APIs accept both separators.
                    string strBackup = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/") + @"../Logs/WebConfiguratorProcess.log";
                    File.Copy(strOutFile, strBackup, true);
                }
                catch (Exception) { }            
            }
        }

        /// <summary>
        /// Finishes logging in this order: in non-GUI mode append the buffered messages to the
        /// output file, back that file up, then delete it if it is a temporary file. After the
        /// first call the writers are null, so the buffered text is written at most once.
        /// </summary>
        protected void CloseLogFile()
        {
            if (!m_bUseGui && !string.IsNullOrEmpty(m_strOutFile) && m_streamLog != null && m_memoryLog != null)
            {
                try
                {
                    // FileMode.Append creates the file if it is missing and otherwise adds after
                    // what the configurator process wrote.
                    using (FileStream logFile = new FileStream(m_strOutFile, FileMode.Append))
                    {
                        // Flush first. StreamWriter holds text in its own buffer, and without this
                        // step the last messages would be missing from the memory stream being
                        // copied.
                        m_streamLog.Flush();
                        m_memoryLog.WriteTo(logFile);
                        logFile.Close();
                    }
                }
                catch (Exception) { }
            }

            if (!string.IsNullOrEmpty(m_strOutFile))
            {
                BackupLogFile(m_strOutFile);

                // Only a file flagged for deletion, such as the temporary file from
                // RunConfigurationProcess, is removed; a path given through OutFile stays.
                if (m_bDeleteOutFileAtEnd)
                {
                    File.Delete(m_strOutFile);
                    m_strOutFile = null;
                }
            }

            if (m_streamLog != null && m_memoryLog != null)
            {
                m_streamLog.Close();
                m_memoryLog.Close();

                m_streamLog = null;
                m_memoryLog = null;
            }
        }

        /// <summary>
        /// Reads the "setup" and "load_balancer" sections. Each key uses the struct's current value
        /// as its fallback, so a file without ws_https_port still yields "443". Any exception while
        /// loading or reading returns null, which callers treat as no usable file.
        /// </summary>
        protected IniFileStruct LoadIniFile(string path)
        {
            IniFileStruct ifs = new IniFileStruct();

            try
            {
                IniFile iniFile = IniFile.FromFile(path);
                ifs.ws_protocol         = iniFile["setup"]["ws_protocol",         ifs.ws_protocol];
                ifs.ws_http_port        = iniFile["setup"]["ws_http_port",        ifs.ws_http_port];
                ifs.ws_https_port       = iniFile["setup"]["ws_https_port",       ifs.ws_https_port];
                ifs.ws_create_ssl_cert  = iniFile["setup"]["ws_create_ssl_cert",  ifs.ws_create_ssl_cert];
                ifs.ws_certificate_file = iniFile["setup"]["ws_certificate_file", ifs.ws_certificate_file];
                ifs.ws_key_file         = iniFile["setup"]["ws_key_file",         ifs.ws_key_file];
                ifs.ws_nucleus_ip       = iniFile["setup"]["ws_nucleus_ip",       ifs.ws_nucleus_ip];
                ifs.ws_admin_email      = iniFile["setup"]["ws_admin_email",      ifs.ws_admin_email];
                ifs.ws_run_load_balancer = iniFile["load_balancer"]["ws_run_load_balancer", ifs.ws_run_load_balancer];
                ifs.ws_worker_servers   = iniFile["load_balancer"]["ws_worker_servers",   ifs.ws_worker_servers];
                ifs.ws_worker_servers_ssl = iniFile["load_balancer"]["ws_worker_servers_ssl",   ifs.ws_worker_servers_ssl];
                ifs.ws_video_quality    = iniFile["setup"]["ws_video_quality",    ifs.ws_video_quality];
            }
            catch(Exception)
            {
                return null;
            }

            return ifs;
        }

        /// <summary>
        /// Decides the mode. A null or empty path, or a missing file, gives GUI mode and a null
        /// result. The word "default" in any letter case gives silent mode on a fresh struct with
        /// m_bUseDefaultSettings set. An existing file gives silent mode only if it parses;
        /// otherwise it falls back to GUI mode with null. SpecificLoadFromConfigurationFile runs
        /// here only in silent mode.
        /// </summary>
        protected virtual IniFileStruct LoadSilentConfiguration(string path)
        {
            // Reset first, so every early return leaves GUI mode with default settings off.
            m_bUseDefaultSettings = false;
            m_bUseGui = true;

            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            // ToLower makes "Default" and "DEFAULT" match as well.
            if(path.ToLower().Equals("default"))
            {
                m_bUseGui = false;
                m_bUseDefaultSettings = true;
                IniFileStruct ifs = new IniFileStruct();
                SpecificLoadFromConfigurationFile(ifs);
                return ifs;
            }

            if (!File.Exists(path))
            {
                return null;
            }

            IniFileStruct result = LoadIniFile(path);
            m_bUseGui = (result == null)?true:false;

            if(!m_bUseGui)
                SpecificLoadFromConfigurationFile(result);

            return result;
        }

        /// <summary>
        /// Silent counterpart of Configure. It takes the same steps, but it blocks until the
        /// configurator exits or times out and then scores the output itself. Each failure path
        /// restarts the services recorded by StopServices before returning eFailed, and exceptions
        /// from StartServices are swallowed so a return code is always produced.
        /// </summary>
        public virtual ReturnCode RunSilent()
        {
            // Must come first: it records which services were running, and every StartServices
            // call below restarts only those.
            bool bWebServiceAndWampRunning = StopServices();

            // Returns false at once when m_ifsSilent is null.
            bool bValidateGood = DataValidateSilent();
            if (!bValidateGood)
            {
                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return ReturnCode.eFailed;
            }

            bool specificConfiguration = SpecificConfiguration();
            if (!specificConfiguration)
            {
                ShowMessage(GetSpecificConfigurationName()+" Failed!", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Error);

                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return ReturnCode.eFailed;
            }

            // An empty result means there is no file to hand to the configurator.
            string strIniFile = SaveToConfigurationFile();
            if (string.IsNullOrEmpty(strIniFile))
            {
                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return ReturnCode.eFailed;
            }

            ShowMessage("Configuration started at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "\n", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Information);

            // In silent mode no monitor thread is started, so this method does the waiting below.
            Process procConfiguration = RunConfigurationProcess(strIniFile);

            if (procConfiguration == null)
            {
                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return ReturnCode.eFailed;
            }

            // Waits at most nConfigurationProcessTimeout milliseconds, which is 90 seconds. On
            // timeout the method reports and returns without reading the output file.
            bool bConfigurationExited = procConfiguration.WaitForExit(nConfigurationProcessTimeout);
            if (bConfigurationExited)
            {
                m_bRunningProcess = false;

                // Same scoring as the worker thread: OK and Failure entries in the output file are
                // counted against the subclass's expected line count.
                int nExpextedLines = CalculateExpectedLines();
                string strStatusStringFromFile = GetStatusStringFromOutputFile(m_strOutFile);
                // Worked example with 20 expected lines: 19 counted entries give 100*19/20 = 95,
                // which passes below, while 18 give 90 and fail.
                int nProgress = CheckProcessProgress( strStatusStringFromFile, nExpextedLines );

                ShowMessage("Configuration finished at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "\n", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Information);

                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                // The same bar as the window's run: below 95 percent the configuration is not complete.
                return nProgress < 95 ? ReturnCode.eFailed : ReturnCode.eOK;
            }
            else
            {
                ShowMessage("Configuration timed out at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "\n", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Error);

                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return ReturnCode.eFailed;
            }
        }

        #endregion



        #region Design & Graphic Methods
        /// <summary>
        /// Use the gradient background?
        /// </summary>
        protected bool bUseGradientBackground = true;
        #endregion 



        #region Logical Methods

        /// <summary>
        /// Subclass hook called from the constructor in both modes, after the base controls exist
        /// in GUI mode; in silent mode the base controls are null.
        /// </summary>
        protected virtual void Specific_InitializeComponent()
        {
 
        }

        /// <summary>
        /// Runs during Load after the base defaults are set but before the saved settings are
        /// loaded, so values from the file can replace what it sets.
        /// </summary>
        protected virtual void Specific_Load(object sender, EventArgs e)
        {
 
        }

        /// <summary>
        /// Load handler, wired only in GUI mode. It sets the starting state, lets the subclass add
        /// its own, then fills the controls from the saved INI. The result is ignored, so a missing
        /// or unreadable file leaves the defaults in place.
        /// </summary>
        protected void BaseWizard_Load(object sender, EventArgs e)
        {
            // Cleared only around the message boxes at the end of a run.
            TopMost = true;

            // set initial protocol
            radioButtonHTTPandHTTPS.Checked = true;

            // disable abort button
            buttonAbort.Enabled = false;

            // enable exit button
            buttonExit.Enabled = true;

            // make the status text box invisible
            textBoxOutput.Visible = false;

            // center form
            CenterToScreen();

            Specific_Load(sender, e);

            // load configuration into form
            bool bLoaded = LoadFromConfigurationFile();
        }

        /// <summary>
        /// Last step of DataValidate, reached only when all base checks pass.
        /// </summary>
        protected virtual bool SpecificDataValidate()
        {
            return true;
        }

        /// <summary>
        /// Checks the controls in a fixed order: certificate and key files unless self-signed is
        /// checked, then, for each protocol in use, the port's form and whether it is free. The
        /// first failure shows a message and returns false. An empty port box is allowed and tested
        /// as the default port, so an empty HTTPS box is checked as 443.
        /// </summary>
        protected bool DataValidate()
        {
            // The combined radio button counts for both protocols, so with it selected both sets
            // of checks below run.
            bool bUseHTTP  = radioButtonHTTP.Checked         || radioButtonHTTPandHTTPS.Checked;
            bool bUseHTTPS = radioButtonHTTPS.Checked || radioButtonHTTPandHTTPS.Checked;

            if(bUseHTTPS)
            {
                // check cerificate file
                if (!checkBoxSelfSigned.Checked && (string.IsNullOrEmpty(textBoxCertificate.Text) || !File.Exists(textBoxCertificate.Text)))
                {   
                    ShowMessage("A valid SSL certificate file must be specified in order to use HTTPS protocol!", "Missing SSL Certificate...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // check key file
                if (!checkBoxSelfSigned.Checked && (string.IsNullOrEmpty(textBoxKey.Text) || !File.Exists(textBoxKey.Text)))
                {
                    ShowMessage("A valid SSL key file must be specified in order to use HTTPS protocol!", "Missing SSL Certificate...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            string strErrorText = null;
            string strPort = null;
            if(bUseHTTP)
            {
                // check if port valid
                strErrorText = ValidatePort(textBoxHttpPort.Text);
                if (!string.IsNullOrEmpty(strErrorText))
                {
                    ShowMessage(strErrorText, "HTTP port trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }


                // check if port available
                strPort = string.IsNullOrEmpty(textBoxHttpPort.Text) ? strDefaultHttpPort : textBoxHttpPort.Text;
                // Reached only after ValidatePort accepted the text, or after the empty text was
                // replaced by the default; int.Parse depends on that.
                if (!WizardUtilities.UserStringValidation.IsPortAvailable(int.Parse(strPort)))
                {
                    ShowMessage("HTTP port " + strPort + " is unavailable for use!", "HTTP port trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            if(bUseHTTPS)
            {
                // check if port valid
                strErrorText = ValidatePort(textBoxHttpsPort.Text);
                if (!string.IsNullOrEmpty(strErrorText))
                {
                    ShowMessage(strErrorText, "HTTPS port trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }


                // check if port available
                strPort = string.IsNullOrEmpty(textBoxHttpsPort.Text) ? strDefaultHttpsPort : textBoxHttpsPort.Text;
                if (!WizardUtilities.UserStringValidation.IsPortAvailable(int.Parse(strPort)))
                {
                    ShowMessage("HTTPS port " + strPort + " is unavailable for use!", "HTTPS port trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return SpecificDataValidate();
        }

        protected virtual bool SpecificDataValidateSilent()
        {
            return true;
        }

        /// <summary>
        /// Same checks as DataValidate, read from m_ifsSilent instead of the controls. Protocol "0"
        /// checks HTTP, "1" checks HTTPS and "2" checks both; any other code checks neither, and
        /// only the subclass hook runs. When ws_create_ssl_cert is "0", both SSL files must exist.
        /// </summary>
        protected bool DataValidateSilent()
        {
            if (m_ifsSilent == null)
                return false;

            bool bUseHTTP = m_ifsSilent.ws_protocol == "0" || m_ifsSilent.ws_protocol == "2";
            bool bUseHTTPS = m_ifsSilent.ws_protocol == "1" || m_ifsSilent.ws_protocol == "2";

            if(bUseHTTPS)
            {
                // check cerificate file
                if (m_ifsSilent.ws_create_ssl_cert.Equals("0") && (string.IsNullOrEmpty(m_ifsSilent.ws_certificate_file) || ! File.Exists(m_ifsSilent.ws_certificate_file)))
                {   
                    ShowMessage("A valid SSL certificate file must be specified in order to use HTTPS protocol!", "Missing SSL Certificate...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // check key file
                if (m_ifsSilent.ws_create_ssl_cert.Equals("0") && (string.IsNullOrEmpty(m_ifsSilent.ws_key_file) || ! File.Exists(m_ifsSilent.ws_key_file)) )
                {
                    ShowMessage("A valid SSL key file must be specified in order to use HTTPS protocol!", "Missing SSL Certificate...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            string strErrorText = null;
            string strPort = null;
            if(bUseHTTP)
            {
                // check if port valid
                strErrorText = ValidatePort(m_ifsSilent.ws_http_port);
                if (!string.IsNullOrEmpty(strErrorText))
                {
                    ShowMessage(strErrorText, "HTTP port trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }


                // check if port available
                strPort = string.IsNullOrEmpty(m_ifsSilent.ws_http_port) ? strDefaultHttpPort : m_ifsSilent.ws_http_port;
                if (!WizardUtilities.UserStringValidation.IsPortAvailable(int.Parse(strPort)))
                {
                    ShowMessage("HTTP port " + strPort + " is unavailable for use!", "HTTP port trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            if(bUseHTTPS)
            {
                // check if port valid
                strErrorText = ValidatePort(m_ifsSilent.ws_https_port);
                if (!string.IsNullOrEmpty(strErrorText))
                {
                    ShowMessage(strErrorText, "HTTPS port trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }


                // check if port available
                strPort = string.IsNullOrEmpty(m_ifsSilent.ws_https_port) ? strDefaultHttpsPort : m_ifsSilent.ws_https_port;
                if (!WizardUtilities.UserStringValidation.IsPortAvailable(int.Parse(strPort)))
                {
                    ShowMessage("HTTPS port " + strPort + " is unavailable for use!", "HTTPS port trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }

            return SpecificDataValidateSilent();
        }

        /// <summary>
        /// Called with the loaded struct in silent mode and at the end of LoadFromConfigurationFile
        /// in GUI mode, so subclasses can read their own fields.
        /// </summary>
        protected virtual void SpecificLoadFromConfigurationFile(IniFileStruct ifs)
        {

        }

        /// <summary>
        /// Fills the controls from the saved INI, applying only usable values: ports that pass
        /// IsValidPort and file paths that exist. Anything else leaves the control as it was.
        /// Returns false when no path resolves or the file does not parse.
        /// </summary>
        protected bool LoadFromConfigurationFile()
        {
            string strPath = GetOrCreateConfigIniFilePath();
            if (string.IsNullOrEmpty(strPath))
                return false;

            IniFileStruct ifs = LoadIniFile(strPath);
            if (ifs == null)
                return false;

            // Checking a radio button raises its CheckedChanged handler, which shows or hides the
            // matching port and SSL controls. Codes other than "0" and "1" select both protocols.
            if(ifs.ws_protocol == "0")// only HTTP
                radioButtonHTTP.Checked = true;
            else if(ifs.ws_protocol == "1")// only HTTPS
                radioButtonHTTPS.Checked = true;
            else // both HTTP and HTTPS
                radioButtonHTTPandHTTPS.Checked = true;

            if (WizardUtilities.UserStringValidation.IsValidPort(ifs.ws_http_port))
                textBoxHttpPort.Text = ifs.ws_http_port;

            if (WizardUtilities.UserStringValidation.IsValidPort(ifs.ws_https_port))
                textBoxHttpsPort.Text = ifs.ws_https_port;

            // Any value other than "1" clears the self-signed box, and its handler then enables
            // the file buttons again.
            if (!ifs.ws_create_ssl_cert.Equals("1"))
                checkBoxSelfSigned.Checked = false;
            else
                checkBoxSelfSigned.Checked = true;

            if (File.Exists(ifs.ws_certificate_file))
                textBoxCertificate.Text = ifs.ws_certificate_file;
            
            if (File.Exists(ifs.ws_key_file))
                textBoxKey.Text = ifs.ws_key_file;

            // The e-mail has no base control. It is kept in m_strAdminEmail, which falls back to
            // the default when the value is blank or IsValidEmail rejects it.
            if (string.IsNullOrWhiteSpace(ifs.ws_admin_email) || !WizardUtilities.UserStringValidation.IsValidEmail(ifs.ws_admin_email))
                m_strAdminEmail = strDefaultEmail;
            else
                m_strAdminEmail = ifs.ws_admin_email;

            SpecificLoadFromConfigurationFile(ifs);

            return true;
        }

        /// <summary>
        /// Passed by ref, so an override may edit the struct or replace it before it is written. In
        /// silent mode the struct is m_ifsSilent itself, so edits also show up in that field.
        /// </summary>
        protected virtual void SpecificSaveToConfigurationFile(ref IniFileStruct ifs)
        {
            
        }

        /// <summary>
        /// Writes the settings to the INI path and returns that path. It returns an empty string
        /// when nothing was written: in default-settings mode, in silent mode without settings,
        /// when no path resolves, or when saving throws. GUI values come from the controls and
        /// silent values from m_ifsSilent, and the subclass hook runs just before writing.
        /// </summary>
        protected string SaveToConfigurationFile()
        {
            if (m_bUseDefaultSettings)
                return string.Empty;

            if (!m_bUseGui && m_ifsSilent == null)
                return string.Empty;

            string strPath = GetOrCreateConfigIniFilePath();
            if (string.IsNullOrEmpty(strPath))
            {
                ShowMessage("There is a problem with ValnebexNet setup, or the wizard was launched from the wrong directory!", "Problem with ValnebexNet setup...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return string.Empty;
            }

            IniFileStruct ifs = null;
            if (m_bUseGui)
            {
                // A fresh struct. Fields not set from the controls below, such as ws_nucleus_ip
                // and the load balancer keys, keep their class defaults unless the subclass hook
                // sets them.
                ifs = new IniFileStruct();

                // Starts as both protocols and is narrowed by whichever single-protocol button is
                // checked.
                ifs.ws_protocol = "2";
                if(radioButtonHTTP.Checked)
                    ifs.ws_protocol = "0";
                else if(radioButtonHTTPS.Checked)
                    ifs.ws_protocol = "1";

                // Empty port boxes are saved as the default ports, matching what validation
                // tested.
                ifs.ws_http_port = strDefaultHttpPort;
                if(!string.IsNullOrEmpty(textBoxHttpPort.Text))
                    ifs.ws_http_port = textBoxHttpPort.Text;

                ifs.ws_https_port = strDefaultHttpsPort;
                if(!string.IsNullOrEmpty(textBoxHttpsPort.Text))
                    ifs.ws_https_port = textBoxHttpsPort.Text;

                ifs.ws_create_ssl_cert  = checkBoxSelfSigned.Checked?"1":"0";
                ifs.ws_certificate_file = textBoxCertificate.Text;
                ifs.ws_key_file         = textBoxKey.Text;
            }
            else
            {
                ifs = m_ifsSilent;
            }

            SpecificSaveToConfigurationFile(ref ifs);

            try
            {
                // Built from a new IniFile holding only the keys assigned below.
                IniFile iniFile = new IniFile();
                iniFile["setup"]["ws_protocol"]         = ifs.ws_protocol;
                iniFile["setup"]["ws_http_port"]        = ifs.ws_http_port;
                iniFile["setup"]["ws_https_port"]       = ifs.ws_https_port;
                iniFile["setup"]["ws_create_ssl_cert"]  = ifs.ws_create_ssl_cert;
                iniFile["setup"]["ws_nucleus_ip"]       = ifs.ws_nucleus_ip;
                iniFile["setup"]["ws_admin_email"]      = ifs.ws_admin_email;
                iniFile["setup"]["ws_certificate_file"] = ifs.ws_certificate_file;
                iniFile["setup"]["ws_key_file"]         = ifs.ws_key_file;

                iniFile["load_balancer"]["ws_run_load_balancer"] = ifs.ws_run_load_balancer;
                iniFile["load_balancer"]["ws_worker_servers"]    = ifs.ws_worker_servers;
                iniFile["load_balancer"]["ws_worker_servers_ssl"] =ifs.ws_worker_servers_ssl;
                
                iniFile["setup"]["ws_video_quality"]    = ifs.ws_video_quality;

                iniFile.Save(strPath);
            }
            catch (Exception)
            {
                return string.Empty;
            }

            return strPath;
        }



        /// <summary>
        /// Records whether each service was running in fields that StartServices reads later, so it
        /// must run before StartServices. If the web service was running, only it is stopped; the
        /// strWampName service is stopped only when the web service was not running. A failed stop
        /// is reported, but the method still returns true.
        /// </summary>
        protected bool StopServices()
        {
            m_bWebServiceRunning = ServiceFunctions.IsServiceRunning(strWebServiceName);
            m_bWampRunning = ServiceFunctions.IsServiceRunning(strWampName);

            if (m_bUseGui && (m_bWebServiceRunning || m_bWampRunning))
                MessageBoxAutoClose.Show("Stopping running services...", "This might take a few seconds", MessageBoxButtons.OK, MessageBoxIcon.Information, new TimeSpan(0, 0, 2));

            if (m_bWebServiceRunning)
            {
                if (!ServiceFunctions.StopService(strWebServiceName, nServerActionTimeout))
                    ShowMessage("Could not stop " + strWebServiceName + " after " + nServerActionTimeout + " mSec.", "StopServices trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (m_bWampRunning)
            {
                if (!ServiceFunctions.StopService(strWampName, nServerActionTimeout))
                    ShowMessage("Could not stop " + strWampName + " after " + nServerActionTimeout + " mSec.", "StopServices trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return true;
        }

        /// <summary>
        /// Mirrors StopServices using the states it recorded, so it starts only what was running
        /// before; with nothing recorded it does nothing. Returns true even after a reported
        /// failure.
        /// </summary>
        protected bool StartServices()
        {
            if (m_bUseGui && (m_bWebServiceRunning || m_bWampRunning))
                MessageBoxAutoClose.Show("Starting stopped services...", "This might take a few seconds", MessageBoxButtons.OK, MessageBoxIcon.Information, new TimeSpan(0, 0, 2));

            if (m_bWebServiceRunning)
            {
                if (!ServiceFunctions.StartService(strWebServiceName, nServerActionTimeout))
                    ShowMessage("Could not start " + strWebServiceName + " after " + nServerActionTimeout + " mSec.", "StartServices trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (m_bWampRunning)
            {
                if (!ServiceFunctions.StartService(strWampName, nServerActionTimeout))
                    ShowMessage("Could not start " + strWampName + " after " + nServerActionTimeout + " mSec.", "StartServices trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return true;
        }

        /// <summary>
        /// Launches the configurator executable from the base directory with three quoted
        /// arguments: the INI path, the base directory with forward slashes, and the output file it
        /// writes progress to. It shows a message and returns null when the INI or the executable
        /// is missing or the launch fails. In GUI mode it also puts the buttons into running state
        /// and starts the monitor thread; in silent mode the caller waits.
        /// </summary>
        protected Process RunConfigurationProcess(string strIniFile)
        {
            if (string.IsNullOrEmpty(strIniFile) || !File.Exists(strIniFile))
            {
                ShowMessage("Can't locate web configuration initialization file!", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;                
            }

            string strBaseDir    = AppDomain.CurrentDomain.BaseDirectory;
            string strConfigApp  = strBaseDir + @"VnWebConfiguratorProcess.exe";

            if (!File.Exists(strConfigApp))
            {
                ShowMessage("Can't locate VnWebConfiguratorProcess.exe!", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            string strBasePath = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/");
            // A path that is already set is reused and marked to keep. Otherwise
            // Path.GetTempFileName creates a new empty file, which is marked for deletion.
            if(m_strOutFile != null) // if OutFile property is filled, log will not be deleted at the end
            {
                m_bDeleteOutFileAtEnd = false;
            }
            else // internal temporary log, will be deleted at the end
            {
                m_strOutFile = Path.GetTempFileName();
                m_bDeleteOutFileAtEnd = true;
            }
            // For example, "C:\cfg\a.ini", base "C:\app\" and out file "C:\tmp\x.tmp" give the
            // arguments "C:\cfg\a.ini" "C:/app/" "C:\tmp\x.tmp".
            string strParams = string.Format("{0} {1}", "\"" + strIniFile + "\" \"" + strBasePath + "\"", "\"" + m_strOutFile + "\"");

            // run the process
            bool bRunStatus = true;
            Process procConfiguration = null;
            ProcessStartInfo processStartInfo = new ProcessStartInfo(strConfigApp, strParams);
            // The window is hidden; progress is read from the output file, not from the console.
            processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

            try
            {
                procConfiguration = Process.Start(processStartInfo);
                if (procConfiguration == null)
                {
                    bRunStatus = false;
                }
            }
            catch
            {
                bRunStatus = false;
            }

            if( !bRunStatus )
            {
                ShowMessage("Failed to launch VnWebConfiguratorProcess.exe!", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }

            // Set before the worker starts, because WhileProcessRunning returns at once while this
            // is false.
            m_bRunningProcess = true;

            // If in GUI mode
            if (m_bUseGui)
            {
                buttonConfigure.Enabled = false;
                buttonAbort.Enabled = true;
                buttonExit.Enabled = false;
                textBoxOutput.Text = "";

                // reset progress bar
                progressBarConfiguration.ForeColor = Color.LimeGreen;
                progressBarConfiguration.Value = 0;


                m_thrWhileProcessRunning = new Thread(new ParameterizedThreadStart(WhileProcessRunning));
                m_thrWhileProcessRunning.Name = "WhileProcessRunningThread";
                // The info object takes the path and delete flag as they are now, so the worker
                // keeps or deletes the file of this run.
                m_thrWhileProcessRunning.Start(new RunConfigurationProcessInfo(procConfiguration, m_strOutFile, m_bDeleteOutFileAtEnd));
            }

            return bRunStatus ?procConfiguration :null;
        }

        /// <summary>
        /// Number of OK or Failure entries the configurator is expected to write. The base value of
        /// zero makes CheckProcessProgress report full progress for any non-empty output.
        /// </summary>
        protected virtual int CalculateExpectedLines()
        {
            return 0;
        }

        /// <summary>
        /// Scores progress from 0 to nCheckProcessProgressPeriod (100) by counting whole-word "OK"
        /// and "Failure" entries against the expected count, using integer division and a cap. For
        /// example, 12 OK and 3 Failure of 20 expected give 100*15/20 = 75, and 25 entries of 20
        /// give 125, which is capped to 100. Empty output gives 0.
        /// </summary>
        protected int CheckProcessProgress(string strStatus, int nExpextedLines)
        {
            if (string.IsNullOrEmpty(strStatus))
                return 0;

            if (nExpextedLines == 0)
                return nCheckProcessProgressPeriod;

            // The \b word boundaries keep words such as "OKAY" or "Failures" from counting.
            int nOks = Regex.Matches(strStatus, @"\bOK\b").Count;
            int nFailures = Regex.Matches(strStatus, @"\bFailure\b").Count;
            // Failures count as progress too, so a finished run with failures can still reach 100;
            // only missing entries lower the score.
            int nProgress = Math.Min(nCheckProcessProgressPeriod, nCheckProcessProgressPeriod * (nOks + nFailures) / nExpextedLines);
            return nProgress;
        }

        /// <summary>
        /// Reads the whole file in one go. Any error, such as a missing file, yields an empty
        /// string, which CheckProcessProgress scores as 0.
        /// </summary>
        protected string GetStatusStringFromOutputFile(string strFile)
        {
            string strStatus = "";

            try
            {
                using (StreamReader streamReader = new StreamReader(new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    strStatus = streamReader.ReadToEnd();
                }
            }
            catch (Exception) { }

            return strStatus;
        }

        /// <summary>
        /// Monitor thread body for GUI runs. It polls the output file every
        /// nCheckProcessProgressPeriod milliseconds until the process exits or Abort sets
        /// m_bStopProcess, pushing progress and text to the controls through Send, which blocks
        /// until the UI thread has run the update. It then scores the final output, restarts
        /// services and finishes the UI: kill if still running, back up and possibly delete the
        /// log, show the result dialog. The running flags are cleared last.
        /// </summary>
        protected void WhileProcessRunning(object obj)
        {
            if (!m_bRunningProcess)
                return;

            string strStartConfig = "Configuration started at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "\n";
            string strStatus = "";
            string strFinish = "";
            int nExpextedLines = CalculateExpectedLines();

            RunConfigurationProcessInfo info = obj as RunConfigurationProcessInfo;

            // m_bStopProcess is set on the UI thread by buttonAbort_Click and only read here, so
            // an abort is seen within one poll period.
            while (!m_bStopProcess && !info.ProcConfiguration.HasExited)
            {
                strStatus = GetStatusStringFromOutputFile(info.TempFile);

                try
                {
                    m_synchronizationContext.Send(new SendOrPostCallback(delegate(object state)
                    {
                        // Skips the update once the form is hidden or closed.
                        if(Visible)
                        {
                            // The value stays within 0..100 because CheckProcessProgress caps it.
                            progressBarConfiguration.Value = CheckProcessProgress(strStatus, nExpextedLines);
                            progressBarConfiguration.Invalidate();
                            textBoxOutput.Text = strStartConfig + strStatus;
                            textBoxOutput.SelectionStart = textBoxOutput.Text.Length;
                            textBoxOutput.ScrollToCaret();
                            textBoxOutput.Invalidate();
                        }
                    }), null);
                }
                catch (Exception) { } //if form was closed, exception might be thrown

                Thread.Sleep(nCheckProcessProgressPeriod);
            }


            strStatus = GetStatusStringFromOutputFile(info.TempFile);

            int nFinalProgress = CheckProcessProgress(strStatus, nExpextedLines);


            // Counts runs that ended without an abort; buttonExit_Click reads this.
            if (!m_bStopProcess)
                ++m_uSuccessfulConfigCount;

            if(m_bStopProcess)
                strFinish = "\nConfiguration aborted at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
            else
                strFinish = "\nConfiguration finished at " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();

            // An abort or a score under 95 counts as incomplete. With 40 expected lines, 38
            // entries give 95 and pass, while 37 give 92 and fail.
            bool bNotComplete = m_bStopProcess || (nFinalProgress < 95);

            string strFinishedMessage = "Configuration complete!";
            if(m_bStopProcess)
                strFinishedMessage = "Configuration aborted!";
            else if(nFinalProgress < 95)
                strFinishedMessage = "Configuration not complete!";
            
            try
            {
                // Called on this worker thread, outside the UI callback.
                bool bWebServiceAndWampStarted = StartServices();
            }
            catch(Exception) {}

            try
            {
                m_synchronizationContext.Send(new SendOrPostCallback(delegate(object state)
                {
                    if(Visible)
                    {
                        // final updates
                        progressBarConfiguration.Value = nFinalProgress;

                        if (bNotComplete)
                        {
                            progressBarConfiguration.ForeColor = Color.Red;
                            progressBarConfiguration.Invalidate();
                        }

                        // Reached after an abort, when the loop ended with the process still
                        // running.
                        if (!info.ProcConfiguration.HasExited)
                        {
                            info.ProcConfiguration.Kill();
                        }

                        // backup log file to Log folder
                        BackupLogFile(info.TempFile);

                        // remove temporary log file 
                        if(info.DeleteOutFileAtEnd) File.Delete(info.TempFile);


                        textBoxOutput.Text = strStartConfig + strStatus + strFinish;
                        textBoxOutput.SelectionStart = textBoxOutput.Text.Length;
                        textBoxOutput.ScrollToCaret();

                        // TopMost is off while the result box is shown and is set again
                        // afterwards.
                        TopMost = false;

                        if (!bNotComplete)
                        {
                            MessageBox.Show("Configuration complete.", labelCaption.Text + ": " + strFinishedMessage, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            Close();
                        }
                        else
                        {
                            // Answering Yes keeps the form open for another run, with the buttons
                            // reset below.
                            if (ShowMessage("Do you wish to resume configuration?\n(Press No to exit application)", labelCaption.Text + ": " + strFinishedMessage, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                Close();
                        }

                        TopMost = true;

                        buttonConfigure.Enabled = true;
                        buttonAbort.Enabled     = false;
                        buttonExit.Enabled      = true;
                    }
                }), null);
            }
            catch(Exception){} //if form was closed, exception might be thrown

            // Cleared last, after the UI work, so buttonConfigure_Click refuses a new run until
            // this thread has finished.
            m_bRunningProcess = false;
            m_bStopProcess = false;

        }

        /// <summary>
        /// The executable's folder must contain ValnebexNet.dll. The program folder is taken two
        /// levels up. Under it, VNData\Settings\WebConfig\Ini is created if missing, and the path
        /// of WebServerConfig.ini inside it is returned. Returns null on any missing level or
        /// exception.
        /// </summary>
        protected string GetOrCreateConfigIniFilePath()
        {
            try
            {
                string strConfigPath = AppDomain.CurrentDomain.BaseDirectory;
                if (!File.Exists(strConfigPath + "\\ValnebexNet.dll")) return null;

                // V2 folder
                string strV2Path = Utilities.RelativeToAbsolutePath(strConfigPath + "\\..");
                if (!Directory.Exists(strV2Path)) return null;

                // ValnebexNet folder
                string strProgramFilesPath = Utilities.RelativeToAbsolutePath(strV2Path + "\\..");
                if (!Directory.Exists(strProgramFilesPath)) return null;

                string strValnebexDataPath = strProgramFilesPath + "\\VNData";
                if (!Directory.Exists(strValnebexDataPath))
                    Directory.CreateDirectory(strValnebexDataPath);

                // Checked again after CreateDirectory, so a level that still does not exist ends
                // the walk with null instead of a later failure.
                if (!Directory.Exists(strValnebexDataPath)) return null;

                string strValnebexDataSettingsPath = strValnebexDataPath + "\\Settings";
                if (!Directory.Exists(strValnebexDataSettingsPath))
                    Directory.CreateDirectory(strValnebexDataSettingsPath);

                if (!Directory.Exists(strValnebexDataSettingsPath)) return null;

                string strValnebexDataSettingsWebPath = strValnebexDataSettingsPath + "\\WebConfig";
                if (!Directory.Exists(strValnebexDataSettingsWebPath))
                    Directory.CreateDirectory(strValnebexDataSettingsWebPath);

                if (!Directory.Exists(strValnebexDataSettingsWebPath)) return null;

                string strValnebexDataSettingsWebIniPath = strValnebexDataSettingsWebPath + "\\Ini";
                if (!Directory.Exists(strValnebexDataSettingsWebIniPath))
                    Directory.CreateDirectory(strValnebexDataSettingsWebIniPath);

                if (!Directory.Exists(strValnebexDataSettingsWebIniPath)) return null;

                return strValnebexDataSettingsWebIniPath + "\\WebServerConfig.ini";
            }
            catch (Exception)
            {
                return null;
            }
        }

       /// <summary>
       /// When bUseGradientBackground is set, paints a vertical gradient from ControlLight to
       /// ControlDarkDark over the client area through an off-screen bitmap. The bitmap and its
       /// Graphics are disposed after each paint. Otherwise the default background is drawn.
       /// </summary>
       protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (bUseGradientBackground)
            {
                // create a bitmap of this window
                Bitmap bmpGradient = new Bitmap(this.Width, this.Height);
                Graphics gosGradient = Graphics.FromImage(bmpGradient);
                // fill in the bitmap with the gradient
                GradientFill.Fill(gosGradient, this.ClientRectangle, SystemColors.ControlLight, SystemColors.ControlDarkDark, GradientFill.FillDirection.Vertical);
                // draw the gradient bitmap onto this window
                e.Graphics.DrawImage(bmpGradient, 0, 0);
                gosGradient.Dispose();
                bmpGradient.Dispose();
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }
        #endregion



        #region Wizard Logical Methods

        /// <summary>
        /// Reads the service's key under HKEY_LOCAL_MACHINE and returns true only when its
        /// DisplayName is non-blank and equals the given name exactly, letter case included.
        /// Registry.GetValue returns null for a missing key, and the blank test handles that.
        /// </summary>
        protected bool IsServiceInstalled(string strServiceName)
        {
            string strPath = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\services\" + strServiceName;
            string strDisplayName = (string)Registry.GetValue(strPath, "DisplayName", string.Empty);
            return !string.IsNullOrWhiteSpace(strDisplayName) && strDisplayName.Equals(strServiceName);
        }

        /// <summary>
        /// Returns null for acceptable input, including empty text, which callers read as "use the
        /// default port"; otherwise it returns the error text to show.
        /// </summary>
        protected string ValidatePort(string strPort)
        {
            if (string.IsNullOrEmpty(strPort))
            {
                return null;
            }

            if (!UserStringValidation.IsValidPort(strPort))
            {
                return "port must be a number in the range [1...65535]";
            }

            return null;
        }

        /// <summary>
        /// Validating handler shared by both port boxes; it sets or clears the error icon on the
        /// sender. Because the form's AutoValidate is EnableAllowFocusChange, cancelling flags the
        /// error without holding focus in the box.
        /// </summary>
        protected void textPort_Validating(object sender, CancelEventArgs e)
        {
            string strPort = ValidatePort(((TextBox)sender).Text);
            if (string.IsNullOrEmpty(strPort))
            {
                errorProviderProtocol.SetError((TextBox)sender, null);
                e.Cancel = false;
            }
            else
            {
                errorProviderProtocol.SetError((TextBox)sender, strPort);
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Picks the dialog's start folder: the folder of the current file if that file exists,
        /// otherwise Downloads under the user profile, falling back to the Documents folder when
        /// Downloads is missing.
        /// </summary>
        protected string GetInitialDirForOpenFile(string strInitialFile)
        {
            string strInitialDir = "";
            if (!string.IsNullOrEmpty(strInitialFile) && File.Exists(strInitialFile))
            {
                strInitialDir = Path.GetDirectoryName(strInitialFile);
            }
            else
            {
                strInitialDir = Environment.ExpandEnvironmentVariables("%USERPROFILE%");
                strInitialDir += @"\Downloads";
                if (!Directory.Exists(strInitialDir))
                    strInitialDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                else if (!Directory.Exists(strInitialDir))
                    strInitialDir = Environment.ExpandEnvironmentVariables("%TEMP%");
            }

            return strInitialDir;
        }

        /// <summary>
        /// Changes the box only when the dialog returns OK. A name that does not exist clears it,
        /// and Cancel leaves it as it was.
        /// </summary>
        protected void UpdateFileTextBoxFromOpenFileDialog(TextBox tb, OpenFileDialog ofd)
        {
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                if (ofd.FileName != null && File.Exists(ofd.FileName))
                {
                    tb.Text = ofd.FileName;
                }
                else
                {
                    tb.Text = "";
                }
            }
        }

        /// <summary>
        /// CheckFileExists makes the dialog itself reject names of missing files. FilterIndex is
        /// 1-based, so 1 selects the certificate filter.
        /// </summary>
        protected void buttonCertificate_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = "cer";
            ofd.Title = "Choose location of SSL certificate file...";
            ofd.Filter = "Certificate files (*.crt; *.cer)|*.crt;*.cer|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.CheckFileExists = true;
            ofd.InitialDirectory = GetInitialDirForOpenFile(textBoxCertificate.Text);
            
            UpdateFileTextBoxFromOpenFileDialog(textBoxCertificate, ofd);
        }

        /// <summary>
        /// Same flow as the certificate picker, with the key filter and the key box.
        /// </summary>
        protected void buttonKey_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.DefaultExt = "key";
            ofd.Title = "Choose location of SSL key file...";
            ofd.Filter = "Key files (*.key; *.pem)|*.key;*.pem|All files (*.*)|*.*";
            ofd.FilterIndex = 1;
            ofd.CheckFileExists = true;
            ofd.InitialDirectory = GetInitialDirForOpenFile(textBoxKey.Text);

            UpdateFileTextBoxFromOpenFileDialog(textBoxKey, ofd);
        }

        /// <summary>
        /// Hook run after each protocol button's change, whether that button was checked or
        /// unchecked. A single switch therefore calls it twice: once for the button losing the
        /// check and once for the button gaining it.
        /// </summary>
        protected virtual void Protocol__CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each protocol handler changes the layout only when its own button becomes checked; the
        /// event also fires for the button being unchecked, which only reaches the hook.
        /// </summary>
        protected void radioButtonHTTPandHTTPS_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonHTTPandHTTPS.Checked)
            {
                textBoxHttpPort.Enabled = true;
                textBoxHttpPort.Visible = true;
                textBoxHttpsPort.Enabled = true;
                textBoxHttpsPort.Visible = true;
                // The file buttons stay disabled while the self-signed box is checked, matching
                // checkBoxSelfSigned_CheckedChanged.
                buttonCertificate.Enabled = !checkBoxSelfSigned.Checked;
                buttonCertificate.Visible = true;
                textBoxCertificate.Visible = true;
                buttonKey.Enabled = !checkBoxSelfSigned.Checked;
                buttonKey.Visible = true;
                textBoxKey.Visible = true;
                checkBoxSelfSigned.Enabled = true;

            }

            Protocol__CheckedChanged(sender, e);
        }

        protected void radioButtonHTTPS_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonHTTPS.Checked)
            {
                // With HTTPS only, the HTTP port box is hidden and disabled, and DataValidate
                // skips it too.
                textBoxHttpPort.Enabled = false;
                textBoxHttpPort.Visible = false;
                textBoxHttpsPort.Enabled = true;
                textBoxHttpsPort.Visible = true;
                buttonCertificate.Enabled = !checkBoxSelfSigned.Checked;
                buttonCertificate.Visible = true;
                textBoxCertificate.Visible = true;
                buttonKey.Enabled = !checkBoxSelfSigned.Checked;
                buttonKey.Visible = true;
                textBoxKey.Visible = true;
                checkBoxSelfSigned.Enabled = true;
            }

            Protocol__CheckedChanged(sender, e);
        }

        protected void radioButtonHTTP_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonHTTP.Checked)
            {
                textBoxHttpPort.Enabled = true;
                textBoxHttpPort.Visible = true;
                textBoxHttpsPort.Enabled = false;
                textBoxHttpsPort.Visible = false;
                buttonCertificate.Enabled = checkBoxSelfSigned.Checked;
                buttonCertificate.Visible = false;
                textBoxCertificate.Visible = false;
                buttonKey.Enabled = checkBoxSelfSigned.Checked;
                buttonKey.Visible = false;
                textBoxKey.Visible = false;
                // With HTTP only, no SSL controls are visible and the self-signed box cannot be
                // changed.
                checkBoxSelfSigned.Enabled = false;
            }

            Protocol__CheckedChanged(sender, e);
        }

        /// <summary>
        /// Subclass step run after validation and before the INI is saved. Returning false ends the
        /// run with a message naming GetSpecificConfigurationName().
        /// </summary>
        protected virtual bool SpecificConfiguration()
        {
            return true;
        }

        protected virtual string GetSpecificConfigurationName()
        {
            return string.Empty;
        }

        /// <summary>
        /// GUI run. Unlike RunSilent, an exception while stopping services is reported but does not
        /// stop the run, and the method returns as soon as the process has started; the monitor
        /// thread finishes the run and restarts services. Each earlier failure restarts the
        /// services and returns false.
        /// </summary>
        protected bool Configure()
        {
            // stop WamServer service
            // stop WebVideoServer
            try
            {
                bool bWebServiceAndWampRunning = StopServices();
            }
            catch (Exception ex)
            {
                ShowMessage("StopServices could not stop due to: " + ex.Message, "ServiceFunctions trouble...", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            bool bValidateGood = DataValidate();
            if (!bValidateGood)
            {
                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return false;
            }

            bool specificConfiguration = SpecificConfiguration();
            if (!specificConfiguration)
            {
                ShowMessage(GetSpecificConfigurationName() + " Failed!", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Error);

                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return false;
            }

            string strIniFile = SaveToConfigurationFile();
            if (string.IsNullOrEmpty(strIniFile))
            {
                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return false;
            }

            bool run = (RunConfigurationProcess(strIniFile) != null);
            if (!run)
            {
                try
                {
                    bool bWebServiceAndWampStarted = StartServices();
                }
                catch (Exception) { }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Confirmation before a run; only a Yes answer lets it proceed.
        /// </summary>
        protected virtual bool ContinueWithConfiguration()
        {
            if (ShowMessage("Continue?", "Configuration Process...", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                return true;

            return false;
        }

        /// <summary>
        /// Ignores clicks while a run is active, so only one configurator process and monitor
        /// thread exist at a time.
        /// </summary>
        protected void buttonConfigure_Click(object sender, EventArgs e)
        {
            if (m_bRunningProcess)
                return;


            if (!ContinueWithConfiguration())
                return;

            if (!Configure())
                ShowMessage("Configuration Failed!", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Error);            
        }


        /// <summary>
        /// Asks the monitor thread to stop and waits briefly. If the thread ends in time, the flags
        /// and buttons are reset here.
        /// </summary>
        protected void buttonAbort_Click(object sender, EventArgs e)
        {
            if (!m_bRunningProcess)
                return;

            m_bStopProcess = true;

            if (m_thrWhileProcessRunning != null)
            {
                // Waits at most 500 ms. If the worker is still finishing, it resets the flags and
                // the buttons itself when it ends.
                bool joined = m_thrWhileProcessRunning.Join(500);
                if (!joined)
                    return;
                m_thrWhileProcessRunning = null;
            }

            m_bRunningProcess = false;
            m_bStopProcess = false;

            buttonConfigure.Enabled = true;
            buttonAbort.Enabled     = false;
            buttonExit.Enabled      = true;
        }

        /// <summary>
        /// Shows or hides the output box and switches the button's caption to match.
        /// </summary>
        protected void checkBoxStatus_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxStatus.Checked)
            {
                textBoxOutput.Visible = true;
                checkBoxStatus.Text = "hide <<";
            }
            else
            {
                textBoxOutput.Visible = false;
                checkBoxStatus.Text = "status >>";
            }
            
            Invalidate();
        }
        #endregion 



        #region Wizard Design Auto Generated

        /// <summary>
        /// True when m_strOutFile is a temporary file to remove after the run. Set by
        /// RunConfigurationProcess and the OutFile setter.
        /// </summary>
        protected bool         m_bDeleteOutFileAtEnd    = true;
        /// <summary>
        /// True from launch until the monitor thread or Abort clears it; while true, a new
        /// Configure click is refused.
        /// </summary>
        protected bool         m_bRunningProcess        = false;
        /// <summary>
        /// Abort request read by the monitor loop; reset to false when the run ends.
        /// </summary>
        protected bool         m_bStopProcess           = false;

        protected bool         m_bWebServiceInstalled   = false;
        /// <summary>
        /// This flag and the next one hold the running states recorded by StopServices, which
        /// StartServices uses to decide what to restart.
        /// </summary>
        protected bool         m_bWampRunning           = false;
        protected bool         m_bWebServiceRunning     = false;
        /// <summary>
        /// Starts true; LoadSilentConfiguration decides the final value.
        /// </summary>
        protected bool         m_bUseGui                = true;
        /// <summary>
        /// Set when the settings word "default" is given; SaveToConfigurationFile then writes
        /// nothing.
        /// </summary>
        protected bool         m_bUseDefaultSettings  = false;

        /// <summary>
        /// Runs that ended without an abort; the Exit button warns while this is zero.
        /// </summary>
        protected uint         m_uSuccessfulConfigCount = 0;

        /// <summary>
        /// Monitor thread of the current GUI run, joined by Abort.
        /// </summary>
        protected Thread       m_thrWhileProcessRunning   = null;

        /// <summary>
        /// The default ports are used when a port box or setting is empty, both in validation and
        /// when saving.
        /// </summary>
        protected const string strDefaultHttpPort    = "80";
        protected const string strDefaultHttpsPort   = "443";
        protected const string strDefaultEmail       = "admin@webserver.example";

        /// <summary>
        /// Nested sturcture that has all the data received from the silent ini file
        /// </summary>
        protected IniFileStruct m_ifsSilent = null;

        protected string       m_strOutFile            = null;
        protected string       m_strAdminEmail = strDefaultEmail;

        protected const string strWampName          = "VNWamp";
        protected const string strWebServiceName    = "VNWebVideoServer";
        /// <summary>
        /// Milliseconds allowed for each service stop or start, which is 60 seconds.
        /// </summary>
        protected const int    nServerActionTimeout = 60000;
        /// <summary>
        /// Milliseconds RunSilent waits for the configurator, which is 90 seconds.
        /// </summary>
        protected const int    nConfigurationProcessTimeout = 90000;

        /// <summary>
        /// Used both as the poll sleep in milliseconds and as the full-progress value 100 in
        /// CheckProcessProgress.
        /// </summary>
        protected const int    nCheckProcessProgressPeriod = 100;

        /// <summary>
        /// Starting capacity of the memory log in bytes; the stream grows as needed.
        /// </summary>
        protected const int    nMemoryStreamInitialBytes = 10000;
        /// <summary>
        /// Message buffer for non-GUI mode, closed and set to null by CloseLogFile.
        /// </summary>
        protected MemoryStream      m_memoryLog     = null;
        protected StreamWriter      m_streamLog     = null;

        protected SynchronizationContext m_synchronizationContext;



        private GroupBox        groupBoxProtocol;
        protected RadioButton   radioButtonHTTPandHTTPS;
        protected RadioButton   radioButtonHTTPS;
        protected RadioButton   radioButtonHTTP;

        private GroupBox        groupBoxSslFile;
        private TextBox         textBoxCertificate;
        private Button          buttonCertificate;
        private Label           labelCertificate;
        private Button          buttonKey;
        private Label           labelKey;
        private TextBox         textBoxKey;
        private Button          buttonConfigure;

        private Label           labelHttpsPort;
        private TextBox         textBoxHttpsPort;
        private Label           labelHttpPort;
        private TextBox         textBoxHttpPort;

        private ErrorProvider   errorProviderProtocol;
        /// <summary>
        /// Its text is used as the caption prefix of the result dialogs.
        /// </summary>
        protected Label         labelCaption;
        private ToolTip         toolTipCertificate;
        private ToolTip         toolTipKey;
        private TextBox         textBoxOutput;
        private ColorProgressBar progressBarConfiguration;
        private System.ComponentModel.IContainer components = null;

        private Button          buttonAbort;

        private CheckBox        checkBoxStatus;
        private ErrorProvider   errorProviderSpecificActions;
        private GroupBox        groupBoxConfiguration;
        /// <summary>
        /// Hidden by default; subclasses can place their own controls here.
        /// </summary>
        protected Panel         panelSpecificActions;
        private FlowLayoutPanel flowLayoutPanelMain;

        protected CheckBox checkBoxSelfSigned;
        private Button buttonExit;


        #region windows forms generated code

        /// <summary>
        /// Closes the log through CloseLogFile before disposing components, so silent-mode messages
        /// reach the output file whenever Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            CloseLogFile();

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout, run only in GUI mode. It builds the controls, stacks the caption,
        /// protocol group, SSL group, subclass panel, button group and output box top to bottom in
        /// a flow panel, and wires every event handler used above, including Load and FormClosed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components             = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseWizard));

            groupBoxProtocol            = new GroupBox();
            labelHttpsPort              = new Label();
            textBoxHttpsPort            = new TextBox();
            labelHttpPort               = new Label();
            textBoxHttpPort             = new TextBox();
            radioButtonHTTPandHTTPS     = new RadioButton();
            radioButtonHTTPS            = new RadioButton();
            radioButtonHTTP             = new RadioButton();

            groupBoxSslFile             = new GroupBox();
            checkBoxSelfSigned          = new CheckBox();
            buttonKey                   = new Button();
            buttonCertificate           = new Button();
            labelKey                    = new Label();
            textBoxKey                  = new TextBox();
            labelCertificate            = new Label();
            textBoxCertificate          = new TextBox();

            buttonConfigure             = new Button();

            errorProviderProtocol       = new ErrorProvider(this.components);
            labelCaption                = new Label();
            toolTipCertificate          = new System.Windows.Forms.ToolTip(this.components);
            toolTipKey                  = new System.Windows.Forms.ToolTip(this.components);
            textBoxOutput               = new TextBox();
            buttonAbort = new Button();

            checkBoxStatus = new CheckBox();
            errorProviderSpecificActions = new ErrorProvider(this.components);
            progressBarConfiguration = new ColorProgressBar();
            groupBoxConfiguration = new GroupBox();
            buttonExit = new Button();
            panelSpecificActions = new Panel();
            flowLayoutPanelMain = new FlowLayoutPanel();

            groupBoxSslFile.SuspendLayout();
            groupBoxProtocol.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderProtocol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSpecificActions)).BeginInit();
            this.groupBoxConfiguration.SuspendLayout();
            this.flowLayoutPanelMain.SuspendLayout();
            this.SuspendLayout();
            //-------------------------
            // buttonConfigure
            //-------------------------
            this.buttonConfigure.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonConfigure.ForeColor = System.Drawing.Color.Black;
            this.buttonConfigure.Image = ((System.Drawing.Image)(resources.GetObject("buttonConfigure.Image")));
            this.buttonConfigure.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonConfigure.Location = new System.Drawing.Point(17, 18);
            this.buttonConfigure.Name = "buttonConfigure";
            this.buttonConfigure.Size = new System.Drawing.Size(124, 50);
            this.buttonConfigure.TabIndex = 2;
            this.buttonConfigure.Text = "Save && exit";
            this.buttonConfigure.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonConfigure.UseVisualStyleBackColor = true;
            this.buttonConfigure.Click += new System.EventHandler(this.buttonConfigure_Click);
            // 
            // groupBoxSslFile
            // 
            this.groupBoxSslFile.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxSslFile.Controls.Add(this.checkBoxSelfSigned);
            this.groupBoxSslFile.Controls.Add(this.buttonKey);
            this.groupBoxSslFile.Controls.Add(this.buttonCertificate);
            this.groupBoxSslFile.Controls.Add(this.labelKey);
            this.groupBoxSslFile.Controls.Add(this.textBoxKey);
            this.groupBoxSslFile.Controls.Add(this.labelCertificate);
            this.groupBoxSslFile.Controls.Add(this.textBoxCertificate);
            this.groupBoxSslFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.groupBoxSslFile.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBoxSslFile.Location = new System.Drawing.Point(3, 163);
            this.groupBoxSslFile.Name = "groupBoxSslFile";
            this.groupBoxSslFile.Size = new System.Drawing.Size(370, 126);
            this.groupBoxSslFile.TabIndex = 2;
            this.groupBoxSslFile.TabStop = false;
            this.groupBoxSslFile.Text = "Select SSL Files :";
            // 
            // checkBoxSelfSigned
            // 
            this.checkBoxSelfSigned.AutoSize = true;
            this.checkBoxSelfSigned.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.checkBoxSelfSigned.Location = new System.Drawing.Point(13, 28);
            this.checkBoxSelfSigned.Name = "checkBoxSelfSigned";
            this.checkBoxSelfSigned.Size = new System.Drawing.Size(362, 17);
            this.checkBoxSelfSigned.TabIndex = 3;
            this.checkBoxSelfSigned.Text = "Check to create a self signed SSL certificate (or select an existing one).";
            this.checkBoxSelfSigned.TextAlign = ContentAlignment.MiddleRight;
            this.checkBoxSelfSigned.UseVisualStyleBackColor = true;
            this.checkBoxSelfSigned.CheckedChanged += new System.EventHandler(this.checkBoxSelfSigned_CheckedChanged);
            // 
            // buttonKey
            // 
            this.buttonKey.BackColor = System.Drawing.SystemColors.Control;
            this.buttonKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonKey.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonKey.Image = ((System.Drawing.Image)(resources.GetObject("buttonKey.Image")));
            this.buttonKey.Location = new System.Drawing.Point(321, 87);
            this.buttonKey.Name = "buttonKey";
            this.buttonKey.Size = new System.Drawing.Size(28, 23);
            this.buttonKey.TabIndex = 2;
            this.buttonKey.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonKey.UseVisualStyleBackColor = true;
            this.buttonKey.Click += new System.EventHandler(this.buttonKey_Click);
            // 
            // buttonCertificate
            // 
            this.buttonCertificate.BackColor = System.Drawing.SystemColors.Control;
            this.buttonCertificate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonCertificate.ForeColor = System.Drawing.SystemColors.ControlText;
            this.buttonCertificate.Image = ((System.Drawing.Image)(resources.GetObject("buttonCertificate.Image")));
            this.buttonCertificate.Location = new System.Drawing.Point(321, 56);
            this.buttonCertificate.Name = "buttonCertificate";
            this.buttonCertificate.Size = new System.Drawing.Size(28, 23);
            this.buttonCertificate.TabIndex = 2;
            this.buttonCertificate.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonCertificate.UseVisualStyleBackColor = true;
            this.buttonCertificate.Click += new System.EventHandler(this.buttonCertificate_Click);
            // 
            // labelKey
            // 
            this.labelKey.AutoSize = true;
            this.labelKey.BackColor = System.Drawing.Color.Transparent;
            this.labelKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelKey.Location = new System.Drawing.Point(11, 90);
            this.labelKey.Name = "labelKey";
            this.labelKey.Size = new System.Drawing.Size(25, 13);
            this.labelKey.TabIndex = 1;
            this.labelKey.Text = "Key";
            // 
            // textBoxKey
            // 
            this.textBoxKey.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.textBoxKey.Location = new System.Drawing.Point(67, 87);
            this.textBoxKey.Name = "textBoxKey";
            this.textBoxKey.ReadOnly = true;
            this.textBoxKey.Size = new System.Drawing.Size(240, 20);
            this.textBoxKey.TabIndex = 0;
            this.textBoxKey.TextChanged += new System.EventHandler(this.textBoxKey_TextChanged);
            // 
            // labelCertificate
            // 
            this.labelCertificate.AutoSize = true;
            this.labelCertificate.BackColor = System.Drawing.Color.Transparent;
            this.labelCertificate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelCertificate.Location = new System.Drawing.Point(11, 59);
            this.labelCertificate.Name = "labelCertificate";
            this.labelCertificate.Size = new System.Drawing.Size(54, 13);
            this.labelCertificate.TabIndex = 1;
            this.labelCertificate.Text = "Certificate";
            // 
            // textBoxCertificate
            // 
            this.textBoxCertificate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.textBoxCertificate.Location = new System.Drawing.Point(67, 56);
            this.textBoxCertificate.Name = "textBoxCertificate";
            this.textBoxCertificate.ReadOnly = true;
            this.textBoxCertificate.Size = new System.Drawing.Size(240, 20);
            this.textBoxCertificate.TabIndex = 0;
            this.textBoxCertificate.TextChanged += new System.EventHandler(this.textBoxCertificate_TextChanged);
            // 
            // groupBoxProtocol
            // 
            this.groupBoxProtocol.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxProtocol.BackgroundImageLayout = ImageLayout.Center;
            this.groupBoxProtocol.Controls.Add(this.labelHttpsPort);
            this.groupBoxProtocol.Controls.Add(this.textBoxHttpsPort);
            this.groupBoxProtocol.Controls.Add(this.labelHttpPort);
            this.groupBoxProtocol.Controls.Add(this.textBoxHttpPort);
            this.groupBoxProtocol.Controls.Add(this.radioButtonHTTPandHTTPS);
            this.groupBoxProtocol.Controls.Add(this.radioButtonHTTPS);
            this.groupBoxProtocol.Controls.Add(this.radioButtonHTTP);
            this.groupBoxProtocol.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.groupBoxProtocol.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBoxProtocol.Location = new System.Drawing.Point(3, 30);
            this.groupBoxProtocol.Margin = new Padding(3, 10, 3, 3);
            this.groupBoxProtocol.Name = "groupBoxProtocol";
            this.groupBoxProtocol.Size = new System.Drawing.Size(370, 127);
            this.groupBoxProtocol.TabIndex = 1;
            this.groupBoxProtocol.TabStop = false;
            this.groupBoxProtocol.Text = "Protocol to use :";
            // 
            // labelHttpsPort
            // 
            this.labelHttpsPort.AutoSize = true;
            this.labelHttpsPort.BackColor = System.Drawing.Color.Transparent;
            this.labelHttpsPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelHttpsPort.Location = new System.Drawing.Point(12, 90);
            this.labelHttpsPort.Name = "labelHttpsPort";
            this.labelHttpsPort.Size = new System.Drawing.Size(65, 13);
            this.labelHttpsPort.TabIndex = 8;
            this.labelHttpsPort.Text = "HTTPS Port";
            // 
            // textBoxHttpsPort
            // 
            this.textBoxHttpsPort.BackColor = System.Drawing.Color.MistyRose;
            this.textBoxHttpsPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.textBoxHttpsPort.Location = new System.Drawing.Point(93, 87);
            this.textBoxHttpsPort.Name = "textBoxHttpsPort";
            this.textBoxHttpsPort.Size = new System.Drawing.Size(37, 20);
            this.textBoxHttpsPort.TabIndex = 7;
            this.textBoxHttpsPort.Validating += new System.ComponentModel.CancelEventHandler(this.textPort_Validating);
            // 
            // labelHttpPort
            // 
            this.labelHttpPort.AutoSize = true;
            this.labelHttpPort.BackColor = System.Drawing.Color.Transparent;
            this.labelHttpPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelHttpPort.Location = new System.Drawing.Point(12, 64);
            this.labelHttpPort.Name = "labelHttpPort";
            this.labelHttpPort.Size = new System.Drawing.Size(58, 13);
            this.labelHttpPort.TabIndex = 6;
            this.labelHttpPort.Text = "HTTP Port";
            // 
            // textBoxHttpPort
            // 
            this.textBoxHttpPort.BackColor = System.Drawing.Color.Honeydew;
            this.textBoxHttpPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.textBoxHttpPort.Location = new System.Drawing.Point(93, 63);
            this.textBoxHttpPort.Name = "textBoxHttpPort";
            this.textBoxHttpPort.Size = new System.Drawing.Size(37, 20);
            this.textBoxHttpPort.TabIndex = 5;
            this.textBoxHttpPort.Validating += new System.ComponentModel.CancelEventHandler(this.textPort_Validating);
            // 
            // radioButtonHTTPandHTTPS
            // 
            this.radioButtonHTTPandHTTPS.AutoSize = true;
            this.radioButtonHTTPandHTTPS.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonHTTPandHTTPS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.radioButtonHTTPandHTTPS.Location = new System.Drawing.Point(240, 28);
            this.radioButtonHTTPandHTTPS.Name = "radioButtonHTTPandHTTPS";
            this.radioButtonHTTPandHTTPS.Size = new System.Drawing.Size(114, 17);
            this.radioButtonHTTPandHTTPS.TabIndex = 0;
            this.radioButtonHTTPandHTTPS.TabStop = true;
            this.radioButtonHTTPandHTTPS.Text = "HTTP and HTTPS";
            this.radioButtonHTTPandHTTPS.UseVisualStyleBackColor = false;
            this.radioButtonHTTPandHTTPS.CheckedChanged += new System.EventHandler(this.radioButtonHTTPandHTTPS_CheckedChanged);
            // 
            // radioButtonHTTPS
            // 
            this.radioButtonHTTPS.AutoSize = true;
            this.radioButtonHTTPS.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonHTTPS.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.radioButtonHTTPS.Location = new System.Drawing.Point(128, 28);
            this.radioButtonHTTPS.Name = "radioButtonHTTPS";
            this.radioButtonHTTPS.Size = new System.Drawing.Size(61, 17);
            this.radioButtonHTTPS.TabIndex = 0;
            this.radioButtonHTTPS.TabStop = true;
            this.radioButtonHTTPS.Text = "HTTPS";
            this.radioButtonHTTPS.UseVisualStyleBackColor = false;
            this.radioButtonHTTPS.CheckedChanged += new System.EventHandler(this.radioButtonHTTPS_CheckedChanged);
            // 
            // radioButtonHTTP
            // 
            this.radioButtonHTTP.AutoSize = true;
            this.radioButtonHTTP.BackColor = System.Drawing.Color.Transparent;
            this.radioButtonHTTP.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.radioButtonHTTP.Location = new System.Drawing.Point(15, 28);
            this.radioButtonHTTP.Name = "radioButtonHTTP";
            this.radioButtonHTTP.Size = new System.Drawing.Size(54, 17);
            this.radioButtonHTTP.TabIndex = 0;
            this.radioButtonHTTP.TabStop = true;
            this.radioButtonHTTP.Text = "HTTP";
            this.radioButtonHTTP.UseVisualStyleBackColor = false;
            this.radioButtonHTTP.CheckedChanged += new System.EventHandler(this.radioButtonHTTP_CheckedChanged);
            // 
            // errorProviderProtocol
            // 
            this.errorProviderProtocol.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
            this.errorProviderProtocol.ContainerControl = this;
            this.errorProviderProtocol.DataMember = "groupBoxProtocol";
            // 
            // labelCaption
            // 
            this.labelCaption.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right)));
            this.labelCaption.AutoSize = true;
            this.labelCaption.BackColor = System.Drawing.Color.Transparent;
            this.labelCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.labelCaption.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelCaption.Location = new System.Drawing.Point(3, 0);
            this.labelCaption.Name = "labelCaption";
            this.labelCaption.Size = new System.Drawing.Size(383, 20);
            this.labelCaption.TabIndex = 0;
            this.labelCaption.Text = "Configuration";
            this.labelCaption.TextAlign = ContentAlignment.TopCenter;
            // 
            // toolTipCertificate
            // 
            this.toolTipCertificate.AutoPopDelay = 2000;
            this.toolTipCertificate.InitialDelay = 200;
            this.toolTipCertificate.IsBalloon = true;
            this.toolTipCertificate.ReshowDelay = 200;
            this.toolTipCertificate.ShowAlways = true;
            // 
            // toolTipKey
            // 
            this.toolTipKey.AutoPopDelay = 2000;
            this.toolTipKey.InitialDelay = 200;
            this.toolTipKey.IsBalloon = true;
            this.toolTipKey.ReshowDelay = 200;
            this.toolTipKey.ShowAlways = true;
            // 
            // textBoxOutput
            // 
            this.textBoxOutput.BackColor = System.Drawing.SystemColors.WindowText;
            this.textBoxOutput.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.textBoxOutput.Location = new System.Drawing.Point(3, 571);
            this.textBoxOutput.Multiline = true;
            this.textBoxOutput.Name = "textBoxOutput";
            this.textBoxOutput.ReadOnly = true;
            this.textBoxOutput.ScrollBars = ScrollBars.Vertical;
            this.textBoxOutput.Size = new System.Drawing.Size(370, 92);
            this.textBoxOutput.TabIndex = 5;
            this.textBoxOutput.Visible = false;
            // 
            // buttonAbort
            // 
            this.buttonAbort.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonAbort.ForeColor = System.Drawing.Color.Red;
            this.buttonAbort.Image = ((System.Drawing.Image)(resources.GetObject("buttonAbort.Image")));
            this.buttonAbort.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonAbort.Location = new System.Drawing.Point(155, 18);
            this.buttonAbort.Name = "buttonAbort";
            this.buttonAbort.Size = new System.Drawing.Size(90, 50);
            this.buttonAbort.TabIndex = 3;
            this.buttonAbort.Text = "Abort";
            this.buttonAbort.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonAbort.UseVisualStyleBackColor = true;
            this.buttonAbort.Click += new System.EventHandler(this.buttonAbort_Click);
            // 
            // checkBoxStatus
            // 
            this.checkBoxStatus.Appearance = Appearance.Button;
            this.checkBoxStatus.AutoSize = true;
            this.checkBoxStatus.FlatStyle = FlatStyle.System;
            this.checkBoxStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.checkBoxStatus.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBoxStatus.Location = new System.Drawing.Point(301, 80);
            this.checkBoxStatus.Name = "checkBoxStatus";
            this.checkBoxStatus.Size = new System.Drawing.Size(60, 23);
            this.checkBoxStatus.TabIndex = 5;
            this.checkBoxStatus.Text = "status >>";
            this.checkBoxStatus.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBoxStatus.UseVisualStyleBackColor = true;
            this.checkBoxStatus.CheckedChanged += new System.EventHandler(this.checkBoxStatus_CheckedChanged);
            // 
            // errorProviderSpecificActions
            // 
            this.errorProviderSpecificActions.BlinkStyle = ErrorBlinkStyle.AlwaysBlink;
            this.errorProviderSpecificActions.ContainerControl = this;
            this.errorProviderSpecificActions.DataMember = "panelSpecificActions";
            // 
            // progressBarConfiguration
            // 
            this.progressBarConfiguration.ForeColor = System.Drawing.Color.LimeGreen;
            this.progressBarConfiguration.Location = new System.Drawing.Point(9, 80);
            this.progressBarConfiguration.Name = "progressBarConfiguration";
            this.progressBarConfiguration.Size = new System.Drawing.Size(282, 23);
            this.progressBarConfiguration.TabIndex = 4;
            // 
            // groupBoxConfiguration
            // 
            this.groupBoxConfiguration.BackColor = System.Drawing.Color.Transparent;
            this.groupBoxConfiguration.Controls.Add(this.buttonExit);
            this.groupBoxConfiguration.Controls.Add(this.buttonConfigure);
            this.groupBoxConfiguration.Controls.Add(this.buttonAbort);
            this.groupBoxConfiguration.Controls.Add(this.progressBarConfiguration);
            this.groupBoxConfiguration.Controls.Add(this.checkBoxStatus);
            this.groupBoxConfiguration.Location = new System.Drawing.Point(3, 450);
            this.groupBoxConfiguration.Name = "groupBoxConfiguration";
            this.groupBoxConfiguration.Size = new System.Drawing.Size(370, 115);
            this.groupBoxConfiguration.TabIndex = 4;
            this.groupBoxConfiguration.TabStop = false;
            // 
            // buttonExit
            // 
            this.buttonExit.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.buttonExit.ForeColor = System.Drawing.Color.Black;
            this.buttonExit.Image = ((System.Drawing.Image)(resources.GetObject("buttonExit.Image")));
            this.buttonExit.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonExit.Location = new System.Drawing.Point(259, 18);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(90, 50);
            this.buttonExit.TabIndex = 6;
            this.buttonExit.Text = "Cancel";
            this.buttonExit.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // panelSpecificActions
            // 
            this.panelSpecificActions.BackColor = System.Drawing.Color.Transparent;
            this.panelSpecificActions.Location = new System.Drawing.Point(3, 295);
            this.panelSpecificActions.Name = "panelSpecificActions";
            this.panelSpecificActions.Size = new System.Drawing.Size(383, 149);
            this.panelSpecificActions.TabIndex = 3;
            this.panelSpecificActions.Visible = false;
            // 
            // flowLayoutPanelMain
            // 
            this.flowLayoutPanelMain.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right));
            this.flowLayoutPanelMain.AutoSize = true;
            this.flowLayoutPanelMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanelMain.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanelMain.Controls.Add(this.labelCaption);
            this.flowLayoutPanelMain.Controls.Add(this.groupBoxProtocol);
            this.flowLayoutPanelMain.Controls.Add(this.groupBoxSslFile);
            this.flowLayoutPanelMain.Controls.Add(this.panelSpecificActions);
            this.flowLayoutPanelMain.Controls.Add(this.groupBoxConfiguration);
            this.flowLayoutPanelMain.Controls.Add(this.textBoxOutput);
            this.flowLayoutPanelMain.FlowDirection = FlowDirection.TopDown;
            this.flowLayoutPanelMain.Location = new System.Drawing.Point(17, 14);
            this.flowLayoutPanelMain.Name = "flowLayoutPanelMain";
            this.flowLayoutPanelMain.Size = new System.Drawing.Size(389, 666);
            this.flowLayoutPanelMain.TabIndex = 14;
            // 
            // BaseWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.AutoValidate = AutoValidate.EnableAllowFocusChange;
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(430, 686);
            this.Controls.Add(this.flowLayoutPanelMain);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BaseWizard";
            this.Text = "Valnebex Web and Mobile Configuration";
            this.FormClosed += new FormClosedEventHandler(this.BaseWizard_FormClosed);
            this.Load += new EventHandler(this.BaseWizard_Load);

            groupBoxSslFile.ResumeLayout(false);
            groupBoxSslFile.PerformLayout();
            groupBoxProtocol.ResumeLayout(false);
            groupBoxProtocol.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderProtocol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProviderSpecificActions)).EndInit();
            this.groupBoxConfiguration.ResumeLayout(false);
            this.groupBoxConfiguration.PerformLayout();
            this.flowLayoutPanelMain.ResumeLayout(false);
            this.flowLayoutPanelMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Checking self-signed disables both file pickers and unchecking enables them again;
        /// DataValidate likewise skips the file checks while it is checked.
        /// </summary>
        private void checkBoxSelfSigned_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSelfSigned.Checked)
            {
                buttonKey.Enabled = false;
                buttonCertificate.Enabled = false;
            }   
            else
            {
                buttonKey.Enabled = true;
                buttonCertificate.Enabled = true;
            }

            Invalidate();
        }

        /// <summary>
        /// The tooltip repeats the full selected path, which may not fit in the read-only box.
        /// </summary>
        private void textBoxCertificate_TextChanged(object sender, EventArgs e)
        {
            toolTipCertificate.SetToolTip(textBoxCertificate, textBoxCertificate.Text);
        }

        /// <summary>
        /// Same as the certificate tooltip, for the key path.
        /// </summary>
        private void textBoxKey_TextChanged(object sender, EventArgs e)
        {
            toolTipKey.SetToolTip(textBoxKey, textBoxKey.Text);
        }

        /// <summary>
        /// Warns when no run has been counted yet, then closes the form in either case.
        /// </summary>
        private void buttonExit_Click(object sender, EventArgs e)
        {
            if (m_uSuccessfulConfigCount == 0)
                ShowMessage("Configuration was not completed.\nSettings will not take effect!", "Configuration Process...", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            Close();
        }

        /// <summary>
        /// Wired to FormClosed; it does nothing.
        /// </summary>
        private void BaseWizard_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        #endregion

        #endregion
    }
}
