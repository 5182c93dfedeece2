using System;
using System.Threading.Tasks;
using System.Windows.Forms;

using ValnebexDotNet;

namespace AutoArchiver
{
    /// <summary>
    /// Asks for the recorder's user name and password and logs in with them. The dialog closes
    /// with OK only after a successful login; an unknown user or a wrong password keeps it open.
    /// </summary>
    public partial class Login : Form
    {
        CvnRecorderRequester _valnebexRecorder;

        public Login(CvnRecorderRequester recorder)
        {
            InitializeComponent();
            _valnebexRecorder = recorder;
        }

        /// <summary>
        /// The user name and password of the successful login.
        /// </summary>
        public void GetCredentials(out string user, out string pwd)
        {
            user = _txtUserName.Text;
            pwd = _txtPassword.Text;
        }

        void OnLogin(object sender, EventArgs e)
        {
            MqsResult result;
            using (CvnNetRequester netRequester = new CvnNetRequester(_valnebexRecorder))
            {
                Task<DataReply<MqsAuthorizationInfo>> loginTask = netRequester.Login(_txtUserName.Text, _txtPassword.Text);
                var loginReply = loginTask.Result;
                result = loginReply != null ? loginReply.Result : MqsResult.Failure;
            }
            switch (result)
            {
                case MqsResult.Success:
                    DialogResult = DialogResult.OK;
                    Close();
                    break;
                case MqsResult.UnknownUser:
                    MessageBox.Show(this, "User name is invalid", "AutoArchiver", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    _txtUserName.Text = "";
                    _txtUserName.Focus();
                    break;
                case MqsResult.InvalidPassword:
                    MessageBox.Show(this, "Password is invalid", "AutoArchiver", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    _txtPassword.Text = "";
                    _txtPassword.Focus();
                    break;
                default:
                    MessageBox.Show(this, "Login failed", "AutoArchiver", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    DialogResult = DialogResult.Cancel;
                    Close();
                    break;
            }
        }
    }
}
