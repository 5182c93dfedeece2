/*
 * Logs a user in through LoginService and reports the outcome through the Activator base. Activate
 * subscribes to the success and failure events, shows a localized progress operation, then starts
 * the login. Either event funnels into HandleLoginCompleted, which detaches both handlers, removes
 * the operation, then records an error or passes the session id on, and finally raises Activated
 * with the result.
 */
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services.Ack;
using Valnebex.Web.Silverlight.Core.Services.Login;
using Valnebex.Web.Silverlight.Core.Events;
namespace Valnebex.Web.Silverlight.Core.Utilities.Activators
{
    public class LoginActivator : Activator
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public override void Activate()
        {
            // Handlers are attached before TryLogin so that a completion raised during that call
            // is still caught.
            LoginService.LoginFailed +=
                new System.EventHandler<LoginFailedEventArgs>(LoginService_LoginFailed);
            LoginService.LoginSucceed +=
                new System.EventHandler<LoginSucceedEventArgs>(LoginService_LoginSucceed);


            AddOperation(LocalizationManager.Instance.LoadString("LoggingIn"));
            LoginService.TryLogin(this.UserName, this.Password);
        }

        private void LoginService_LoginSucceed(object sender, LoginSucceedEventArgs e)
        {
            this.HandleLoginCompleted(true, e);
        }

        private void LoginService_LoginFailed(object sender, LoginFailedEventArgs e)
        {
            this.HandleLoginCompleted(false, e);
        }

        private void HandleLoginCompleted(bool bResult, System.EventArgs e)
        {
            // Both handlers are detached whichever event fired, so later logins do not re-enter
            // this instance; removal matches because the delegates share method and target.
            LoginService.LoginFailed -=
                new System.EventHandler<LoginFailedEventArgs>(LoginService_LoginFailed);
            LoginService.LoginSucceed -=
                new System.EventHandler<LoginSucceedEventArgs>(LoginService_LoginSucceed);

            this.RemoveOperation();

            if (!bResult)
            {
                AddError(LocalizationManager.Instance.LoadString("LoginFailed"));
            }
            else
            {
                LoginSucceedEventArgs args = e as LoginSucceedEventArgs;
                // Args of another type yield an empty id, which skips the master update but still
                // reaches EventsManager.Initialize.
                string viconid = args == null ? "" : args.SessionValnebexId;

                AppModel.MasterViewModel master = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
                if (master != null)
                {
                    if (!string.IsNullOrEmpty(viconid))
                        master.SessionValnebexId = viconid;
                }
                
                Valnebex.Web.Silverlight.Core.Services.Ack.StreamsAckManagementService sams =
                    Valnebex.Web.Silverlight.Core.Services.Ack.StreamsAckManagementService.Instance;
                // initialize the event handler
                EventsManager.Instance.Initialize(viconid);
            }

            // Raised on both paths, only after cleanup and the error or session handling.
            this.RaiseActivated(bResult);
        }
    }
}
