using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Events;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.Ack;
using Valnebex.Web.Silverlight.Core.Streams;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Tears down the managers and switches to the login view without contacting the logout
    /// service.
    /// </summary>
    public class NavigateToLoginPageAction : TriggerAction<Button>
    {
        protected override void Invoke(object parameter)
        {
            //Force events manager to be destroyed, If user came from login, then the instance must not exist. 
            EventsManager.Destroy();
            StreamsManager.Destroy();
            // Runs even when the managers may not exist yet.
            StreamsAckManagementService.Destroy();
            //Now setup the next view model
            ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = new LoginViewModel { WasAlreadyLoggedIn = true };
        }
    }
}
