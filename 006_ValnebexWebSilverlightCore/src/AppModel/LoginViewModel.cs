/*
 * Holds the login form's state as bindable properties: the user name and password, whether a login
 * attempt is running, whether it failed and with what message, and the remember-credentials,
 * auto-login and already-logged-in flags. Each setter stores the value and then raises a change
 * notification carrying the property's name, so bound views refresh. Setters never compare with
 * the old value, so assigning the same value still notifies. The three static names identify
 * cookies for the user name, the password and the auto-login choice.
 */
using System.Security.Cryptography;
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.Login;

namespace Valnebex.Web.Silverlight.Core.AppModel
{
	[DataTemplate("LoginViewTemplate")]
	public class LoginViewModel : MasterViewModel
	{
		/// <summary>
		/// Text fields start as empty strings rather than null, so bindings read "" before anything
		/// is entered.
		/// </summary>
		private string _user = string.Empty;
		private string _password = string.Empty;
		private string _loginError = string.Empty;
		private bool _tryingLoggin = false;
		private bool _isLoginFailed = false;
		private bool _rememberCredentials = false;
		private bool _loginAutomatically = false;
		private bool _wasAlreadyLoggedIn = false;

        /// <summary>
        /// Shared by every instance, and readable without one, so code outside this view model can
        /// find the same cookies by name.
        /// </summary>
        public static readonly string UserNameCookieName = "Valnebex.Web.Silverlight.UserName";
        public static readonly string PasswordCookieName = "Valnebex.Web.Silverlight.Password";
        public static readonly string AutoLoginCookieName = "Valnebex.Web.Silverlight.AutoLogin";

		public string User
		{
			get { return _user; }
			set 
			{
				_user = value;
				// The name passed must match the property name exactly or bound views won't
				// refresh; renaming a property means changing its string too.
				OnPropertyChanged("User");
			}
		}

		public string Password
		{
			get { return _password; }
			set 
			{
				_password = value;
				OnPropertyChanged("Password");
			}
		}

		public bool TryingLoggin
		{ 
			get { return _tryingLoggin; }
			set 
			{
				_tryingLoggin = value;
				OnPropertyChanged("TryingLoggin");
			}
		}
        
        public bool IsLoginFailed
        {
            get { return _isLoginFailed; }
            set
            {
                _isLoginFailed = value;
                OnPropertyChanged("IsLoginFailed");
            }
        }

        public string LoginError
        {
            get { return _loginError; }
            set 
            {
				_loginError = value;
                OnPropertyChanged("LoginError");
            }
        }

        public bool RememberCredentials
        {
            get { return _rememberCredentials; }
            set 
            {
				_rememberCredentials = value;
                OnPropertyChanged("RememberCredentials");
            }
        }

        public bool LoginAutomatically
        {
            get { return _loginAutomatically; }
            set
            {
                _loginAutomatically = value;
                OnPropertyChanged("LoginAutomatically");
            }
        }

        public bool WasAlreadyLoggedIn
        {
            get { return _wasAlreadyLoggedIn; }
            set
            {
                _wasAlreadyLoggedIn = value;
                OnPropertyChanged("WasAlreadyLoggedIn");
            }
        }
    }
}
