/*
 * Login dialog that sends credentials to a recorder and closes according to the asynchronous
 * reply. Login calls CvnRecorder2.RequestLogin with OnReplyLogin as the callback and starts a wait
 * animation only when the request is accepted; OnReplyLogin stops it and decides whether the
 * dialog closes. DialogResult is true only after a successful reply. Exit, and failures other than
 * a bad user name or password, close the dialog with false, while those two failures keep it open
 * for another try.
 */
using System.Windows;
using System.Windows.Input;
using ValnebexDotNet;

namespace ArchivePlayer
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class CapLogin : CapWindowBase
    {
        private CvnRecorder2 m_Recorder;

        /// <summary>
        /// The user name is prefilled and fully selected, so typing replaces it.
        /// </summary>
        public CapLogin(CvnRecorder2 recorder)
        {
            InitializeComponent();
            m_Recorder = recorder;
            m_DialogHeader.Title = "Login";
            m_DialogHeader.Description = "Enter a user name and password";
            m_txtUserName.Text = "admin";
            m_txtUserName.Select(0, m_txtUserName.Text.Length);
            m_txtUserName.Focus();
        }

        /// <summary>
        /// An empty user name is rejected locally without a request; the password may be empty.
        /// </summary>
        private void OnButtonLogin(object sender, RoutedEventArgs e)
        {
            if (m_txtUserName.Text == "")
            {
                CapMessageBox.Show("No user name", "Archive Player", MessageBoxButton.OK, MessageBoxImage.Warning, this);
                return;
            }
            Login(m_txtUserName.Text, m_txtPassword.Password);
        }

        /// <summary>
        /// The animation is stopped before any message box is shown. An unknown user clears the
        /// name and an invalid password clears the password, both leaving the dialog open; any
        /// other non-success result closes it with DialogResult false.
        /// </summary>
        private void OnReplyLogin(DataReply<MqsAuthorizationInfo> reply)
        {
            MqsResult result = reply.Result;
            MqsAuthorizationInfo info = reply.Data;
            StopWaitAnimation();
            switch (result)
            {
                case MqsResult.Success:
                    DialogResult = true;
                    this.Close();
                    break;
                case MqsResult.UnknownUser:
                    CapMessageBox.Show("User name is invalid", "Archive Player", MessageBoxButton.OK, MessageBoxImage.Warning, this);
                    m_txtUserName.Text = "";
                    break;
                case MqsResult.InvalidPassword:
                    CapMessageBox.Show("Password is invalid", "Archive Player", MessageBoxButton.OK, MessageBoxImage.Warning, this);
                    m_txtPassword.Password = "";
                    break;
                default:
                    CapMessageBox.Show("Login failed", "Archive Player", MessageBoxButton.OK, MessageBoxImage.Warning, this);
                    DialogResult = false;
                    this.Close();
                    break;
            }
        }

        private void OnButtonGuest(object sender, RoutedEventArgs e)
        {
            Login("guest", "");
        }

        /// <summary>
        /// The name is written back to the text box so a guest login shows the name used. If
        /// RequestLogin returns false, a message is shown and no wait animation starts.
        /// </summary>
        private void Login(string sUserName, string sPassword)
        {
            m_txtUserName.Text = sUserName;
            bool bSuccess = m_Recorder.RequestLogin(m_txtUserName.Text, sPassword, this.OnReplyLogin);
            if (!bSuccess)
            {
                CapMessageBox.Show("Failed to login", "Archive Player", MessageBoxButton.OK, MessageBoxImage.Warning, this);
                return;
            }
            StartWaitAnimation();
        }

        private void OnButtonExit(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Enter in a text box acts like the Login button, including the empty-name check.
        /// </summary>
        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                OnButtonLogin(m_btnLogin, new RoutedEventArgs());
        }
    }

}
