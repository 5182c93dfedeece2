/*
 * Builds a Windows Forms test panel for the web server. CreateFullTest makes a new SessionContext,
 * a host text box, a secure-connection toggle, one control per request type stacked downward, and
 * a logout control at the bottom, tracking the needed size as it goes. LayoutTheControls then
 * moves the controls onto a form and sizes it. Every request control shares m_SessionContext.
 * Pressing Enter in the host box resolves the name, logs out and stops polling when the host
 * changes, and session ID changes lock or unlock the SSL toggle. Login, Logout and Terminate need
 * CreateFullTest to have run, since it creates m_Login and m_Logout.
 */
using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using System.Diagnostics.Contracts;

using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButton = System.Windows.Forms.MessageBoxButtons;
using MessageBoxImage = System.Windows.Forms.MessageBoxIcon;

namespace QuataTec
{
    /// <summary>
    /// <see cref="ServerTest"/> is the main application class of the server test app.
    /// It creates and shows all the available test requests and allows to simply loop for reply or time-out.
    /// </summary>
    class ServerTest
    {
        protected Form                      m_Form              = null;
        /// <summary>
        /// Cached in the constructor; every Add method puts its control into this collection of the
        /// host form.
        /// </summary>
        protected Control.ControlCollection m_Controls          = null;
        /// <summary>
        /// Assigned only in CreateFullTest; Login, Logout and Terminate dereference these, so
        /// calling them earlier throws a NullReferenceException.
        /// </summary>
        protected WebRequestGuiControl<LoginRequest>  m_Login   = null;
        protected WebRequestGuiControl<LogoutRequest> m_Logout  = null;
        protected TextBox                   m_textNucleusIP     = null;
        protected CheckBox                  m_chkSecureConnection   = null;
        protected ToolTip                   m_tooltipNucleusIP  = null;
        // cached IP host info used to detect when the IP is changed
        protected IPHostEntry               m_CurrentHost       = null;

        /// <summary>
        /// Padding in pixels: width_extra is added to control widths and the final client size, and
        /// height_extra sets the vertical gaps.
        /// </summary>
        private const int                   width_extra         = 10;
        private const int                   height_extra        = 10;

        /// <summary>
        /// m_xSize and m_ySize are the running extent returned by ControlLayoutSize. m_xCurrentTL
        /// and m_yCurrentTL give the top-left corner for the next control; only the y value
        /// advances.
        /// </summary>
        protected int                       m_xSize             = 0;
        protected int                       m_ySize             = 0;
        protected int                       m_xCurrentTL        = 0;
        protected int                       m_yCurrentTL        = 0;

        /// <summary>
        /// Session context container variables.
        /// </summary>
        protected SessionContext            m_SessionContext    = null;

        /// <summary>
        /// Return the suggested test window size.
        /// </summary>
        public Size ControlLayoutSize
        { get { return new Size(m_xSize, m_ySize); } }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="form">The host form</param>
        public ServerTest(Form form)
        {
            m_Form = form;
            m_Controls = m_Form.Controls;
        }

        /// <summary>
        /// Initializes the web request tests.
        /// </summary>
        public void Initialize()
        {
        }

        /// <summary>
        /// Performs the clean-up before application
        /// termination.
        /// </summary>
        public void Terminate()
        {
            // Sends a logout through the logout control, so it relies on CreateFullTest having
            // run.
            Logout();
        }

        /// <summary>
        /// Posts a login request to the server.
        /// </summary>
        protected void Login(string type, string username, string password)
        {
            // The order must match what the login request expects: type, username, password.
            string[] param = {type, username, password};
            m_Login.Request.SendRequest(param, null);
        }

        /// <summary>
        /// Posts a logout request to the server.
        /// </summary>
        protected void Logout()
        {
            string[] param = null;
            // Logout takes no URL parameters, so null is passed.
            m_Logout.Request.SendRequest(param, null);
        }

        /// <summary>
        /// Creates a new text box where the server host can be entered.
        /// </summary>
        /// <returns>The newly created text box</returns>
        protected object AddNucleusIPTextBox()
        {
            m_textNucleusIP = new TextBox();
            m_textNucleusIP.Location = new Point(m_xCurrentTL, m_yCurrentTL);
            m_textNucleusIP.Name = "textBox1";
            m_textNucleusIP.BackColor = Color.Black;
            m_textNucleusIP.ForeColor = Color.Red;
            m_textNucleusIP.Font = new System.Drawing.Font(FontFamily.GenericMonospace, 11, FontStyle.Bold);
            // Prefills the box with the current host when a context with a host exists; otherwise
            // it starts empty.
            if (m_SessionContext != null && m_SessionContext.NucleusIP != null)
                m_textNucleusIP.Text = (string)m_SessionContext.NucleusIP.Clone();
            m_textNucleusIP.Size = new System.Drawing.Size(150, 25);
            m_textNucleusIP.TabIndex = 3;
            // Only the Enter key triggers a host change; see txt_NucleusIPTextEntered.
            m_textNucleusIP.KeyDown += new System.Windows.Forms.KeyEventHandler(txt_NucleusIPTextEntered);

            m_tooltipNucleusIP = new ToolTip();
            m_tooltipNucleusIP.ToolTipIcon = ToolTipIcon.Info;
            m_tooltipNucleusIP.InitialDelay = 10;
            m_tooltipNucleusIP.ReshowDelay  = 500;
            m_tooltipNucleusIP.ShowAlways   = true;
            m_tooltipNucleusIP.SetToolTip(m_textNucleusIP,
                "Press <enter> to modify host...");

            m_Controls.Add(m_textNucleusIP);
            // Example: at (10,10) with the 150x25 size kept, m_xSize becomes max(0, 160) = 160,
            // the next top is 10 + 25 + 20 = 55, and m_ySize is 55 + 25 = 80.
            m_xSize = Math.Max(m_xSize, m_textNucleusIP.Size.Width + width_extra);
            m_yCurrentTL += m_textNucleusIP.Size.Height + 2*height_extra;
            m_ySize = m_yCurrentTL + m_textNucleusIP.Size.Height;
            return m_textNucleusIP;
        }

        protected void UpdateHostNameInCaption(string hostname)
        {
            // Writes the BEL character to the console.
            Console.WriteLine("\a");
            // Shows "?" until a context with a session ID exists.
            string session = (m_SessionContext != null && m_SessionContext.SessionID != null) ? m_SessionContext.SessionID : "?";
            string caption = String.Format("Valnebex Web Server (sess={0}) ServerTest Application   (will connect to server on {1})", session, hostname);
            TestConsole.Write(caption, TestConsole.StringType.eDefault);
            m_Form.Text = caption;
        }


        /// <summary>
        /// Callback on a new input string.
        /// </summary>
        protected void txt_NucleusIPTextEntered(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Reacts only to Return pressed in a TextBox; other keys edit the text without effect.
            if ((sender is TextBox) && e.KeyCode == Keys.Return)
            {
                // display a tool tip informing of the ongoing host checking
                m_tooltipNucleusIP.Show("Checking...", m_textNucleusIP, m_textNucleusIP.Location + m_textNucleusIP.Size);
                // Repaints now so "Checking..." is visible before the blocking DNS lookup on the
                // UI thread.
                m_Form.Refresh();
                try
                {
                    // Throws for a name that cannot be resolved, which sends control to the catch
                    // branch.
                    IPHostEntry host = Dns.GetHostEntry(m_textNucleusIP.Text);
                    // Acts only when no host is cached yet or the lookup result is not equal to
                    // the cached entry.
                    if (m_CurrentHost == null || !m_CurrentHost.Equals(host))
                    {
                        // Logout and stopping the polls run before NucleusIP is replaced, so they
                        // act while the context still holds the previous host.
                        Logout();
                        StopAllPollRequests(this);
                        if (m_SessionContext != null)
                            m_SessionContext.NucleusIP = (string)m_textNucleusIP.Text.Clone();
                        m_CurrentHost = host;
                        UpdateHostNameInCaption(host.HostName);
                    }
                }
                catch (Exception)
                {
                    // On a lookup failure the box is reset to the last accepted host, the error is
                    // logged and a warning dialog is shown; the cached host stays as it was.
                    string text = String.Format("Unknown host name <{0}> used!", m_textNucleusIP.Text);
                    if (m_SessionContext != null && m_SessionContext.NucleusIP != null)
                        m_textNucleusIP.Text = (string)m_SessionContext.NucleusIP.Clone();
                    TestConsole.Write(text, TestConsole.StringType.eError);
                    MessageBox.Show(text, "ValnebexNet WebServer ServerTest application", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                // Reached on both success and failure, so the "Checking..." tooltip never stays
                // visible.
                m_tooltipNucleusIP.Hide(m_textNucleusIP);
            }
        }

        protected object AddSecureConnectionCheckBox()
        {
            m_chkSecureConnection = new CheckBox();
            // Placed to the right of everything added so far (x = m_xSize, 160 after the host box)
            // and on the host box's row, so it needs m_textNucleusIP and m_SessionContext to exist
            // already.
            m_chkSecureConnection.Location = new Point(m_xSize, m_textNucleusIP.Location.Y);
            m_chkSecureConnection.Appearance = System.Windows.Forms.Appearance.Button;
            m_chkSecureConnection.AutoSize = true;
            m_chkSecureConnection.BackColor = Color.Tomato;
            m_chkSecureConnection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.5F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            m_chkSecureConnection.Name = "checkBox1";
            m_chkSecureConnection.Size = new System.Drawing.Size(90, 27);
            m_chkSecureConnection.TabIndex = 4;
            m_chkSecureConnection.Text = "Unsecure";
            m_chkSecureConnection.UseVisualStyleBackColor = false;
            m_chkSecureConnection.CheckedChanged += new System.EventHandler(this.chkBox_CheckedChanged);
            // Matches the context to the toggle's initial unchecked "Unsecure" state.
            m_SessionContext.SecureConnection = false;
            m_Controls.Add(m_chkSecureConnection);
            // Widens the layout without moving the next row down: 160 + 90 = 250 when the 90-pixel
            // width is kept.
            m_xSize += m_chkSecureConnection.Size.Width;
            return m_chkSecureConnection;
        }

        /// <summary>
        /// Callback on a checkbox change.
        /// </summary>
        protected void chkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox chk = sender as CheckBox;
                // The checked state alone drives the label, colour and SecureConnection flag; both
                // branches beep on the console.
                if (chk.Checked)
                {
                    chk.Text = "Using SSL";
                    m_SessionContext.SecureConnection = true;
                    chk.BackColor = Color.LimeGreen;
                    chk.Refresh();
                    Console.WriteLine("\a");
                }
                else
                {
                    chk.Text = "Unsecure";
                    m_SessionContext.SecureConnection = false;
                    chk.BackColor = Color.Tomato;
                    chk.Refresh();
                    Console.WriteLine("\a");
                }
            }
        }

        /// <summary>
        /// Hooked to SessionContext in CreateFullTest. While a session ID is set the SSL toggle is
        /// disabled; it is enabled again when the ID becomes null. The caption is then redrawn with
        /// the new session.
        /// </summary>
        public void SessionIDChangedCallBack(string sessionid)
        {
            // Returns early if the toggle has not been created yet.
            if (m_chkSecureConnection == null)
                return;
            if (sessionid == null)
                m_chkSecureConnection.Enabled = true;
            else
                m_chkSecureConnection.Enabled = false;

            UpdateHostNameInCaption(m_SessionContext.NucleusIP);
        }

        /// <summary>
        /// Creates a new toggle button and initializes 
        /// it for the corresponding request type.
        /// </summary>
        /// <returns>The newly created toggle button</returns>
        protected object Add<T>() where T: AbstractWebRequestGuiControl, new()
        {
            // Each control gets its position and the shared context before Initialize runs, and it
            // is measured only afterwards.
            T ctrl = new T();
            ctrl.TLLocation = new Point(m_xCurrentTL, m_yCurrentTL);
            ctrl.GlobalSessionContext = m_SessionContext;
            ctrl.Initialize();
            m_Controls.Add(ctrl);
            m_xSize = Math.Max(m_xSize, ctrl.Size.Width + width_extra);
            // Leaves a gap of 2*height_extra (20 pixels) below this control.
            m_yCurrentTL += ctrl.Size.Height + 2*height_extra;
            m_ySize = m_yCurrentTL + ctrl.Size.Height;
            return ctrl;
        }

        /// <summary>
        /// Creates a new toggle button and initializes 
        /// it for the corresponding request type.
        /// </summary>
        /// <returns>The newly created toggle button</returns>
        protected object Add<T>(string[] url_params) where T: AbstractWebRequestGuiControl, new()
        {
            T ctrl = new T();
            ctrl.TLLocation = new Point(m_xCurrentTL, m_yCurrentTL);
            // Parameters are set before Initialize so the control can use them while it sets
            // itself up.
            ctrl.Params = url_params;
            ctrl.GlobalSessionContext = m_SessionContext;
            ctrl.Initialize();
            m_Controls.Add(ctrl);
            m_xSize = Math.Max(m_xSize, ctrl.Size.Width + width_extra);
            // This overload leaves a gap of only height_extra: a 30-high control at y 55 moves the
            // next top to 95 and sets m_ySize to 125.
            m_yCurrentTL += ctrl.Size.Height + height_extra;
            m_ySize = m_yCurrentTL + ctrl.Size.Height;
            return ctrl;
        }

        /// <summary>
        /// Call this method to create the full set of test request controls.
        /// </summary>
        public void CreateFullTest(string hostname)
        {
            // Each call starts with a new context, and the host defaults to "localhost" when none
            // is given.
            m_SessionContext = new SessionContext();
            m_SessionContext.NucleusIP = hostname == null ? "localhost" : hostname;
            UpdateHostNameInCaption(m_SessionContext.NucleusIP);
            // Both coordinates are reset before the first Add, which places the host box at
            // (10,10).
            m_xCurrentTL = 10;
            m_yCurrentTL = 10;
            AddNucleusIPTextBox();
            AddSecureConnectionCheckBox();
            // Hooked only after the toggle exists, though SessionIDChangedCallBack also guards
            // against a missing toggle.
            m_SessionContext.SessionIDChangedHook = new SessionContext.SessionIDChangedDelegate(SessionIDChangedCallBack);

            // The login control starts with preset values for type, username and an empty
            // password.
            m_Login = (Add<WebRequestGuiControl<LoginRequest>>(
                new string [] {"integration", "admin", ""}) as WebRequestGuiControl<LoginRequest>);
            // Each Add call makes a separate control, so a repeated request type gives that many
            // independent controls stacked below each other.
            Add<WebRequestGuiControl<AckServer>>();
            Add<WebRequestGuiControl<ListOfSitesRequest>>();
            Add<WebRequestGuiControl<ListOfDevicesRequest>>();
            Add<WebRequestGuiControl<GetGroupDevicesRequest>>();
            Add<WebRequestGuiControl<GetListOfGroupsRequest>>();
            Add<WebRequestGuiControl<ListOfMacrosRequest>>();
            Add<WebRequestGuiControl<StartMacroRequest>>();
            Add<WebRequestGuiControl<StopMacroRequest>>();
            Add<WebRequestGuiControl<GetListOfPlaybackSitesRequest>>();
            Add<WebRequestGuiControl<StartMobilePlaybackStreamRequest>>();
            Add<WebRequestGuiControl<ModifyMobilePlaybackStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            Add<WebRequestGuiControl<StartMobileLiveStreamRequest>>();
            
            Add<WebRequestGuiControl<StopAllStreamsRequest>>();
            Add<WebRequestGuiControl<PollEventsServer>>();
            Add<WebRequestGuiControl<AddEventsServer>>();

            // Logout always shown at the bottom of the form
            m_Logout = new LogoutRequestGuiControl(new Point(m_xCurrentTL, m_yCurrentTL), m_SessionContext,
                new EndOfProcessHookDelegate(this.StopAllPollRequests));
            m_Controls.Add(m_Logout);
            m_xSize = Math.Max(m_xSize, m_Logout.Size.Width + width_extra);
            // Final height covers the logout control plus one bottom gap.
            m_ySize = m_yCurrentTL + m_Logout.Size.Height + height_extra;
        }

        /// <summary>
        /// Place the controls on the form past creation
        /// </summary>
        public void LayoutTheControls(Form form)
        {
            // add the controls to the form
            Control[] controlCollection = new Control[m_Controls.Count];
            // Copies the controls to an array first, because adding a control to another parent
            // takes it out of its current collection, which would change m_Controls while it was
            // being read.
            m_Controls.CopyTo(controlCollection, 0);
            form.Controls.AddRange(controlCollection);
            form.ClientSize = ControlLayoutSize;
            // Example: a layout of 250 by 600 gives a client area of 260 by 610.
            form.ClientSize = form.ClientSize + new Size(width_extra, height_extra);
        }

        /// <summary>
        /// Callback for stopping all pollin requests
        /// </summary>
        private void StopAllPollRequests(object obj)
        {
            // Matches EndOfProcessHookDelegate and ignores its argument. It calls
            // StopActivity(false) on every request control in the collection and skips the text
            // box and toggle.
            foreach (Control myCtrl in m_Controls)
            {
                if (myCtrl is AbstractWebRequestGuiControl)
                {
                    AbstractWebRequestGuiControl ctrl = myCtrl as AbstractWebRequestGuiControl;
                    ctrl.StopActivity(false);
                }
            }
        }
    }
}
