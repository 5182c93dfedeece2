/*
 * Everything starts from OnLoad, which runs StartTest once. StartTest fills m_TestInfo, sets
 * m_SessionContext through the login, collects m_Cameras through FindCameras for each site, and
 * then turns each camera into m_Streams. The timer and StopTest then work only on m_Streams and
 * the session. The one session context object is handed to every request, so it has to hold the
 * server address and session id before any device or stream request is sent. Closing the form
 * stops the timer before the streams, and logs out only if a session id exists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using QuataTec.Services;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.Services.ServiceModel;

namespace QuataTec
{
    /// <summary>
    /// The quick mobile load test: loads the MobileServerTestInfo file of the settings, logs in
    /// to its server, looks its cameras up in their sites' device lists and opens as many live
    /// streams of each camera as the file asks, shown or headless, logging each stream's FPS and
    /// KB/s to the QA log every second until the form is closed.
    /// </summary>
    public class QAMobileTest : Form
    {
        /// <summary>
        /// Stream parameters: quality, mode and fps of the camera/{uri}/stream request.
        /// </summary>
        private const string STREAM_QUALITY = "1";
        private const string STREAM_MODE    = "0";
        private const string STREAM_FPS     = "10";
        /// <summary>
        /// Timer interval in milliseconds, so the statistics refresh once a second.
        /// </summary>
        private const int    STATS_INTERVAL = 1000;

        /// <summary>
        /// Stays null until StartTest deserializes the test file.
        /// </summary>
        private MobileServerTestInfo m_TestInfo = null;
        /// <summary>
        /// The login request stores the session id here; every later request is given this same
        /// object through GlobalSessionContext.
        /// </summary>
        private SessionContext m_SessionContext = new SessionContext();
        private List<CameraContext> m_Cameras = new List<CameraContext>();
        /// <summary>
        /// One entry per opened stream. The stats tick and StopTest both walk this list.
        /// </summary>
        private List<StartMobileLiveStreamRequest> m_Streams = new List<StartMobileLiveStreamRequest>();
        private QAMobileLog m_Log = new QAMobileLog();

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so the tick handler can write the
        /// text box directly.
        /// </summary>
        private System.Windows.Forms.Timer m_timerStats = null;
        private TextBox m_txtStats = null;

        public QAMobileTest()
        {
            m_txtStats = new TextBox();
            m_txtStats.Multiline = true;
            m_txtStats.ReadOnly = true;
            m_txtStats.ScrollBars = ScrollBars.Vertical;
            m_txtStats.Dock = DockStyle.Fill;
            m_txtStats.BackColor = Color.Black;
            m_txtStats.ForeColor = Color.LimeGreen;
            m_txtStats.Font = new Font(FontFamily.GenericMonospace, 10);
            Controls.Add(m_txtStats);

            ClientSize = new Size(640, 300);
            Text = "Valnebex Web Server QA Mobile Test";

            // Created stopped; StartTest starts it only after the streams have been opened.
            m_timerStats = new System.Windows.Forms.Timer();
            m_timerStats.Interval = STATS_INTERVAL;
            m_timerStats.Tick += new EventHandler(timerStats_Tick);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The settings' file name is resolved against the program's base directory, not the
            // working directory. The result of StartTest is ignored, because failures are already
            // reported through ShowStatus.
            StartTest(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Properties.Settings.Default.MobileTestFile));
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Runs before the base handler, so every stream is stopped and the session closed
            // while the form still exists.
            StopTest();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// Runs the test file; false when it can't be read, the login fails or no camera is found.
        /// </summary>
        public bool StartTest(string strFile)
        {
            // Because of short-circuit evaluation, Deserialize runs only when the file exists; a
            // null result counts as unreadable.
            if (File.Exists(strFile) == false || (m_TestInfo = MobileServerTestInfo.Deserialize(strFile)) == null)
            {
                ShowStatus(String.Format("Can't read test file <{0}>!", strFile));
                return false;
            }

            // The log takes the test file's name without its extension, for example "mobile.xml"
            // gives "mobile".
            m_Log.Open(Path.GetFileNameWithoutExtension(strFile));
            // The server has to be set before the login, because the login and all later requests
            // read it from the shared context.
            m_SessionContext.NucleusIP = m_TestInfo.ServerName;

            LoginRequest login = new LoginRequest();
            login.GlobalSessionContext = m_SessionContext;
            login.SendRequest(new string[] { "integration", m_TestInfo.UserName, m_TestInfo.UserPassword }, null);
            // Success is judged only by whether the login left a session id in the context.
            if (m_SessionContext.SessionID == null)
            {
                ShowStatus(String.Format("Login of <{0}> on <{1}> failed!", m_TestInfo.UserName, m_TestInfo.ServerName));
                return false;
            }

            foreach (MobileServerTestInfo.MobileSiteTestInfo site in m_TestInfo.Sites)
                FindCameras(site);

            // Each camera opens as many streams as its Instances count, and zero opens none; two
            // cameras with 3 and 2 instances give five streams.
            foreach (CameraContext camera in m_Cameras)
            {
                for (uint i = 0; i < camera.Instances; ++i)
                {
                    StartMobileLiveStreamRequest stream = new StartMobileLiveStreamRequest();
                    stream.GlobalSessionContext = m_SessionContext;
                    stream.ShouldDisplay = m_TestInfo.ShouldDisplay;
                    stream.ShouldLog = m_TestInfo.ShouldLog;
                    // Arguments 0 and 1 match how the request row starts a stream, not a poll's
                    // interval and uint.MaxValue count.
                    stream.StartProcess(new string[] { camera.Camera.Uri, STREAM_QUALITY, STREAM_MODE, STREAM_FPS }, 0, 1);
                    m_Streams.Add(stream);
                }
            }

            // The timer starts even with no stream, but the method reports success only when at
            // least one stream was opened.
            m_timerStats.Start();
            return m_Streams.Count > 0;
        }

        /// <summary>
        /// Adds the site's cameras of the test file, found in the site's device list.
        /// </summary>
        private void FindCameras(MobileServerTestInfo.MobileSiteTestInfo site)
        {
            ListOfDevicesRequest request = new ListOfDevicesRequest();
            request.GlobalSessionContext = m_SessionContext;
            HttpWebRequest web_request;
            // A null response skips the whole site without any message.
            HttpWebResponse web_response = request.SendRequest(new string[] { site.SiteUri }, null, out web_request, false);
            if (web_response == null)
                return;

            GetDeviceListResponse devices = ResponseHelper.GetResponseFromWebResponse(web_response, typeof(GetDeviceListResponse)) as GetDeviceListResponse;
            web_response.Close();
            // A failed answer or an empty device list also skips the site silently.
            if (ResponseHelper.IsResponseOk(devices) == false || devices.Data.Devices == null)
                return;

            foreach (MobileServerTestInfo.MobileCameraTestInfo camera_info in site.Cameras)
            {
                // Only LiveCamera devices are compared, by exact Uri string, and the first match
                // wins.
                LiveCamera camera = devices.Data.Devices.OfType<LiveCamera>().FirstOrDefault(c => c.Uri == camera_info.CameraUri);
                if (camera == null)
                {
                    ShowStatus(String.Format("Camera <{0}> ({1}) not found in site <{2}>!", camera_info.CameraUri, camera_info.CameraName, site.SiteUri));
                    continue;
                }
                CameraContext context = new CameraContext(camera);
                context.Instances = camera_info.CameraInstances;
                m_Cameras.Add(context);
            }
        }

        /// <summary>
        /// Stops every stream, logs out and closes the log.
        /// </summary>
        public void StopTest()
        {
            // Stopped first so no tick reads the streams while they shut down.
            m_timerStats.Stop();
            // All streams are asked to stop before any wait, so they wind down together. Each
            // stream's wait is capped at 500 × 10 ms, about 5 s.
            foreach (StartMobileLiveStreamRequest stream in m_Streams)
                stream.StopProcess();
            foreach (StartMobileLiveStreamRequest stream in m_Streams)
                for (int wait = 0; stream.IsRunning && wait < 500; ++wait)
                    Thread.Sleep(10);

            // StopTest also runs after a failed StartTest, so a logout is sent only when a login
            // actually succeeded.
            if (m_SessionContext.SessionID != null)
            {
                LogoutRequest logout = new LogoutRequest();
                logout.GlobalSessionContext = m_SessionContext;
                logout.SendRequest(null, null);
            }
            m_Log.Close();
        }

        /// <summary>
        /// Logs and shows each stream's statistics.
        /// </summary>
        private void timerStats_Tick(object sender, EventArgs e)
        {
            StringBuilder text = new StringBuilder();
            foreach (StartMobileLiveStreamRequest stream in m_Streams)
            {
                string line = String.Format("Camera {0} (context={1}): FPS={2} KBPS={3}", stream.URI, stream.CONTEXT, stream.FPS, stream.KBPS);
                m_Log.Write(line);
                text.AppendLine(line);
            }
            // The whole text is replaced on each tick, which overwrites status lines written
            // earlier by ShowStatus.
            m_txtStats.Text = text.ToString();
        }

        private void ShowStatus(string text)
        {
            TestConsole.Write(text, TestConsole.StringType.eError);
            m_Log.Write(text);
            m_txtStats.AppendText(text + Environment.NewLine);
        }
    }
}
