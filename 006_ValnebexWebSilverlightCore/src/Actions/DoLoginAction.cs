/*
 * A trigger action that runs a login from the current LoginViewModel. It first stores or clears
 * the remembered credentials, then starts the attempt. Both handlers are attached to
 * LoginService's events just before TryLogin is called. Whichever handler fires detaches both,
 * clears the in-progress flag, and either switches the master view model to a MainViewModel or
 * shows a localized error.
 */
namespace Valnebex.Web.Silverlight.Core.Actions
{
    using global::System;
    using global::System.IO.IsolatedStorage;
    using global::System.Windows.Controls;

    using Valnebex.Web.Silverlight.Core.AppModel;
    using Valnebex.Web.Silverlight.Core.Data;
    using Valnebex.Web.Silverlight.Core.Interactivity;
    using Valnebex.Web.Silverlight.Core.Localization;
    using Valnebex.Web.Silverlight.Core.Services.Login;

    /// <summary>
    /// Performs Login using info inside LoginViewModel
    /// </summary>
    public sealed class DoLoginAction : TriggerAction<Control>
    {
        /// <summary>
        /// Called when the action is being invoked.
        /// </summary>
        /// <param name="parameter">The parameter to the action. If the action does not require a parameter, the parameter may be set to a null reference.</param>
        protected override void Invoke(object parameter)
        {
            // The type check guards the cast below; when any other view model is current, invoking
            // the action does nothing.
            if (ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel is LoginViewModel)
            {
                var loginViewModel = (LoginViewModel)ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
                // While an attempt is pending the action is ignored, so repeated triggers cannot
                // start a second login or attach the handlers twice.
                if (!loginViewModel.TryingLoggin)
                {
                    // Update Cookies; the password is kept in the application's isolated storage,
                    // which the page and the server never see, and no longer in a cookie
                    if (loginViewModel.RememberCredentials)
                    {
                        CookiesManager.SetCookie(LoginViewModel.UserNameCookieName, loginViewModel.User);
                        // The password cookie is deleted even when credentials are remembered, so
                        // the password is held only in isolated storage.
                        CookiesManager.DeleteCookie(LoginViewModel.PasswordCookieName);
                        IsolatedStorageSettings.ApplicationSettings[LoginViewModel.PasswordCookieName] = loginViewModel.Password;
                        CookiesManager.SetCookie(LoginViewModel.AutoLoginCookieName, loginViewModel.LoginAutomatically.ToString());
                    }
                    else
                    {
                        CookiesManager.DeleteCookie(LoginViewModel.UserNameCookieName);
                        CookiesManager.DeleteCookie(LoginViewModel.PasswordCookieName);
                        // Remove returns false rather than throwing when no password was stored.
                        IsolatedStorageSettings.ApplicationSettings.Remove(LoginViewModel.PasswordCookieName);
                        CookiesManager.DeleteCookie(LoginViewModel.AutoLoginCookieName);
                    }
                    // One Save persists the isolated storage change from either branch.
                    IsolatedStorageSettings.ApplicationSettings.Save();

                    // Try login
                    loginViewModel.IsLoginFailed = false;
                    loginViewModel.TryingLoggin = true;
                    LoginService.LoginSucceed += LoginService_LoginSucceed;
                    LoginService.LoginFailed += LoginService_LoginFailed;
                    // Handlers are attached before this call, so a result raised even during
                    // TryLogin is still handled.
                    LoginService.TryLogin(loginViewModel.User, loginViewModel.Password);
                }
            }
        }

        private void LoginService_LoginSucceed(object sender, LoginSucceedEventArgs e)
        {
            LoginViewModel loginViewModel = (LoginViewModel)ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            // Detaching both handlers here keeps the next Invoke from adding duplicate
            // subscriptions.
            LoginService.LoginSucceed -= LoginService_LoginSucceed;
            LoginService.LoginFailed -= LoginService_LoginFailed;
            loginViewModel.TryingLoggin = false;
            loginViewModel.IsLoginFailed = false;
            // Replacing the master view model leaves the login screen, passing the session id and
            // the user name just used.
            ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = new MainViewModel(e.SessionValnebexId) { LoggedInUserName = loginViewModel.User };
        }

        private void LoginService_LoginFailed(object sender, LoginFailedEventArgs e)
        {
            LoginViewModel loginViewModel = (LoginViewModel)ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            LoginService.LoginSucceed -= LoginService_LoginSucceed;
            LoginService.LoginFailed -= LoginService_LoginFailed;
            // The service's error code is turned into a localized message for display.
            loginViewModel.LoginError = LocalizationManager.Instance.LoadErrorString(e.ErrorCode);
            loginViewModel.TryingLoggin = false;
            loginViewModel.IsLoginFailed = true;
        }
    }
}
