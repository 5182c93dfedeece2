/*
 * Restores saved login details into the login view model when its trigger fires. The user name and
 * auto-login flag come from cookies, and the password comes from isolated storage application
 * settings. If details are found and auto-login is set on a view model not yet logged in, it
 * subscribes to the static LoginService events and starts a login. On success the current master
 * view model is replaced with a MainViewModel; on failure a localized error is recorded. Each
 * handler detaches both subscriptions, so only one outcome is handled per attempt.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services.Login;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class LoadLoginCredentialsAction : TriggerAction<Panel>
    {
        protected override void Invoke(object parameter)
        {
            bool loginAutomatically = false;

            // The cast throws if the current master view model is not a LoginViewModel, so this
            // action only works while the login view model is current.
            LoginViewModel loginViewModel = (LoginViewModel)ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;

            string userNameCookie = CookiesManager.GetCookie(LoginViewModel.UserNameCookieName);

            string passwordCookie;
            // A missing key leaves passwordCookie null, which the check below treats as not found.
            IsolatedStorageSettings.ApplicationSettings.TryGetValue(LoginViewModel.PasswordCookieName, out passwordCookie);

            string autoLoginCookie = CookiesManager.GetCookie(LoginViewModel.AutoLoginCookieName);

            //if we found any cookie then we should read it
            if (!String.IsNullOrEmpty(userNameCookie) || !String.IsNullOrEmpty(passwordCookie))
            {
                loginViewModel.User = userNameCookie;
                loginViewModel.Password = passwordCookie;
                loginViewModel.RememberCredentials = true;

                // A missing or unparseable value such as "yes" leaves loginAutomatically false;
                // text like "True" or "true" turns it on.
                Boolean.TryParse(autoLoginCookie, out loginAutomatically);
                loginViewModel.LoginAutomatically = loginAutomatically;

                //Check if we need to login automatically
                if (loginViewModel.LoginAutomatically && !loginViewModel.WasAlreadyLoggedIn)
                {
                    loginViewModel.IsLoginFailed = false;
                    loginViewModel.TryingLoggin = true;
                    // Handlers are attached before TryLogin is called, so a result raised during
                    // that call is not missed.
                    LoginService.LoginSucceed += LoginService_LoginSucceed;
                    LoginService.LoginFailed += LoginService_LoginFailed;
                    LoginService.TryLogin(loginViewModel.User, loginViewModel.Password);
                }
            }
        }

        private void LoginService_LoginSucceed(object sender, LoginSucceedEventArgs e)
        {
            // The login view model is read before it is replaced, so its User can be carried over
            // to the new MainViewModel.
            LoginViewModel loginViewModel = (LoginViewModel)ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            loginViewModel.TryingLoggin = false;
            loginViewModel.IsLoginFailed = false;
            LoginService.LoginSucceed -= LoginService_LoginSucceed;
            LoginService.LoginFailed -= LoginService_LoginFailed;
            ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = new MainViewModel(e.SessionValnebexId)
                                                                                          {
                                                                                              LoggedInUserName =
                                                                                                  loginViewModel.User
                                                                                          };
        }

        private void LoginService_LoginFailed(object sender, LoginFailedEventArgs e)
        {
            LoginViewModel loginViewModel = (LoginViewModel)ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            loginViewModel.TryingLoggin = false;
            loginViewModel.IsLoginFailed = true;
            loginViewModel.LoginError = LocalizationManager.Instance.LoadErrorString(e.ErrorCode);
            // Detaching here means a later attempt starts without handlers left over from this
            // one.
            LoginService.LoginSucceed -= LoginService_LoginSucceed;
            LoginService.LoginFailed -= LoginService_LoginFailed;
        }
    }
}
