/*
 * Switches the application to a new MainViewModel.
 */
using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Interactivity.Core;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class NavigateToMainViewAction : ConditionalTriggerAction<Control>
    {
        protected override bool Execute(object parameter)
        {
            ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel = new MainViewModel("");
            // Always true, so ConditionalTriggerAction plays SuccessActions after this and
            // FailureActions never run.
            return true;
        }
    }
}
