using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.Groups;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.GroupsTree;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Expands or collapses a Group inside a Tree Control.
    /// Used for TreeControl
    /// </summary>
    public class ExpandCollapseGroupAction : TriggerAction<Panel>
    {
        /// <summary>
        /// Captured at invoke time so the reply fills the group that was expanded, not whatever
        /// DataContext holds when the reply arrives.
        /// </summary>
        private Group _group; //Group Asociated with Action

        /// <summary>
        /// Called when the action is being invoked.
        /// </summary>
        /// <param name="parameter">The parameter to the action. If the action does not require a parameter, the parameter may be set to a null reference.</param>
        protected override void Invoke(object parameter)
        {
            var masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            // Get TreeViewItem from AssociatedObject
            //Asociated Object is a grid (Inside Container Style from Tree Control)
            var treeViewItem = AssociatedObject.FindAncestor<TreeViewItem>();

            // DataContext must be a Group; the explicit cast throws for any other type.
            _group = ((Group)AssociatedObject.DataContext);

            // Try expanding TreeViewItem:
            // - Request devices on the group if there has been none
            if (treeViewItem != null)
            {
                // Query Group devices if required
                if (!treeViewItem.IsExpanded && _group.Devices.Count == 0)
                {                    
                    // Both handlers are attached per request and both are removed in whichever one
                    // runs, so each request is answered once. Devices are fetched only when the
                    // group is collapsed and empty, so a group whose reply was empty is asked
                    // again on every expand.
                    GroupsTreeService.RequestGroupDevicesCompleted += GroupsTreeService_RequestGroupDevicesCompleted;
                    GroupsTreeService.RequestFailed += GroupsTreeService_RequestFailed;
                    GroupsTreeService.RequestGetGroupDevices(_group.Uri);
                    // The operation is keyed by this action; either handler ends it with
                    // RemoveOperation(this).
                    if (masterViewModel != null)
                        masterViewModel.AddOperation(this, LocalizationManager.Instance.LoadString("LoadingGroupDevices", _group.Name));
                }

                // Expand TreeViewItem
                if (!treeViewItem.IsExpanded)
                    treeViewItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// On failure the group's devices are left untouched; only the pending operation and the
        /// error display change.
        /// </summary>
        void GroupsTreeService_RequestFailed(object sender, RequestFailedEventArgs e)
        {
            var masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            GroupsTreeService.RequestGroupDevicesCompleted -= GroupsTreeService_RequestGroupDevicesCompleted;
            GroupsTreeService.RequestFailed -= GroupsTreeService_RequestFailed;
            if (masterViewModel != null)
            {
                masterViewModel.RemoveOperation(this);
                masterViewModel.AddError(LocalizationManager.Instance.LoadErrorString(e.Result));
            }
            if (masterViewModel != null)
                masterViewModel.RemoveOperation(this);
        }

        private void GroupsTreeService_RequestGroupDevicesCompleted(object sender, RequestGroupDevicesEventArgs e)
        {
            var masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            GroupsTreeService.RequestGroupDevicesCompleted -= GroupsTreeService_RequestGroupDevicesCompleted;
            GroupsTreeService.RequestFailed -= GroupsTreeService_RequestFailed;
            if (_group != null)
            {
                // Cleared before refilling so a repeated reply cannot duplicate devices.
                _group.Devices.Clear();
                foreach (LiveDevice device in e.Devices)
                {
                    // Each device is marked connected and shown with its full name before it
                    // enters the tree.
                    device.ConnectionState = ConnectionState.Connected;
                    device.DisplayFullName = true;
                    _group.Devices.Add(device);
                }
            }
            if (masterViewModel != null)
                masterViewModel.RemoveOperation(this);
        }
    }
}
