/*
 * Logs the user out. Invoke subscribes to the logout service's completion, shows a busy operation
 * on the current master view model and starts the logout. When completion arrives, the handler
 * unsubscribes and destroys the events, streams and stream-ack managers. It then switches the
 * application to a login view model on the UI thread.
 */
using System.Windows;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Events;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services.Ack;
using Valnebex.Web.Silverlight.Core.Services.Logout;
using Valnebex.Web.Silverlight.Core.Streams;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Action to logout from the service
    /// </summary>
    public class LogoutAction : TriggerAction<FrameworkElement>
    {
        protected override void Invoke(object parameter)
        {
            LogoutService.LogoutCompleted += OnLogoutCompleted;
            MasterViewModel masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            if (masterViewModel != null) masterViewModel.AddOperation(this, LocalizationManager.Instance.LoadString("LoggingOut"));
            LogoutService.TryLogout();
        }

        private void OnLogoutCompleted(object sender, LogoutCompletedEventArgs e)
        {
            // Detaching first keeps a later completion from running this teardown again for the
            // same action.
            LogoutService.LogoutCompleted -= OnLogoutCompleted;

            // Destroy the events and streams manager so they do not try to receive news
            EventsManager.Destroy();
            StreamsManager.Destroy();

            StreamsAckManagementService.Destroy();

            // Change the page to the log in
            Execute.Instance.PostToUiThread(ignore => ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = new LoginViewModel {WasAlreadyLoggedIn = true});
        }
    }
}
