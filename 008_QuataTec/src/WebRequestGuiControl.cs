using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace QuataTec
{
    /// <summary>
    /// The row of one request: a toggle button named after the request (its help as tool tip)
    /// and a box for each of its parameters. A single request is sent when the button is pressed
    /// and the button springs back; a poll runs while the button is down; a stream is opened when
    /// it goes down and stopped when it comes up.
    /// </summary>
    public class WebRequestGuiControl<T> : AbstractWebRequestGuiControl where T : BaseRequest, new()
    {
        /// <summary>
        /// Interval between two sends of a poll, in milliseconds.
        /// </summary>
        protected const int POLLING_INTERVAL = 1000;
        private const int   row_height       = 25;
        private const int   button_width     = 200;
        private const int   param_width      = 110;

        protected T         m_Request       = new T();
        protected CheckBox  m_btnToggle     = null;
        protected TextBox[] m_txtParams     = null;
        protected ToolTip   m_tooltipHelp   = null;

        public T Request
        {
            get { return m_Request; }
        }

        public override void Initialize()
        {
            m_Request.GlobalSessionContext = m_SessionContext;

            m_btnToggle = new CheckBox();
            m_btnToggle.Appearance = System.Windows.Forms.Appearance.Button;
            m_btnToggle.Location = new Point(0, 0);
            m_btnToggle.Size = new Size(button_width, row_height);
            m_btnToggle.Text = m_Request.Name;
            m_btnToggle.TextAlign = ContentAlignment.MiddleCenter;
            m_btnToggle.CheckedChanged += new EventHandler(btnToggle_CheckedChanged);
            Controls.Add(m_btnToggle);

            m_tooltipHelp = new ToolTip();
            m_tooltipHelp.ToolTipIcon = ToolTipIcon.Info;
            m_tooltipHelp.SetToolTip(m_btnToggle, m_Request.Help ?? m_Request.GetType().Name);

            // One labelled box per parameter, right of the button.
            string[] names = m_Request.ParamNames;
            m_txtParams = new TextBox[names.Length];
            int x = button_width + 5;
            for (int i = 0; i < names.Length; ++i)
            {
                Label label = new Label();
                label.Text = names[i];
                label.AutoSize = true;
                label.Location = new Point(x, 5);
                Controls.Add(label);
                x += label.PreferredWidth + 2;

                m_txtParams[i] = new TextBox();
                m_txtParams[i].Name = names[i];
                m_txtParams[i].Location = new Point(x, 2);
                m_txtParams[i].Size = new Size(param_width, row_height);
                if (m_Params != null && i < m_Params.Length)
                    m_txtParams[i].Text = m_Params[i];
                Controls.Add(m_txtParams[i]);
                x += param_width + 5;
            }
            Size = new Size(x, row_height);
        }

        /// <summary>
        /// The values of the parameter boxes.
        /// </summary>
        protected string[] CurrentParams()
        {
            string[] values = new string[m_txtParams.Length];
            for (int i = 0; i < values.Length; ++i)
                values[i] = m_txtParams[i].Text;
            return values;
        }

        protected virtual void SendRequest()
        {
            m_Request.SendRequest(CurrentParams(), null);
        }

        protected void btnToggle_CheckedChanged(object sender, EventArgs e)
        {
            BasePollRequest poll = m_Request as BasePollRequest;
            if (m_btnToggle.Checked)
            {
                if (poll is StartMobileStreamRequest)
                    poll.StartProcess(CurrentParams(), 0, 1, new EndOfProcessHookDelegate(EndOfProcess));
                else if (poll != null)
                    poll.StartProcess(CurrentParams(), POLLING_INTERVAL, uint.MaxValue, new EndOfProcessHookDelegate(EndOfProcess));
                else
                {
                    SendRequest();
                    m_btnToggle.Checked = false;
                }
            }
            else if (poll != null)
            {
                poll.StopProcess();
            }
        }

        /// <summary>
        /// Called on the request's thread when a poll or stream has ended by itself: the button
        /// comes up.
        /// </summary>
        protected void EndOfProcess(object obj)
        {
            if (IsHandleCreated)
                BeginInvoke((MethodInvoker)delegate { m_btnToggle.Checked = false; });
        }

        public override void StopActivity(bool bWait)
        {
            BasePollRequest poll = m_Request as BasePollRequest;
            if (poll == null)
                return;

            poll.StopProcess();
            m_btnToggle.Checked = false;
            while (bWait && poll.IsRunning)
                Thread.Sleep(10);
        }
    }
}
