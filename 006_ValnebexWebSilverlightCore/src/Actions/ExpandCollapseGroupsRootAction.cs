using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel.Groups;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.GroupsTree;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    /// <summary>
    /// Expands or collapses GrousRoot inside a Tree Control.
    /// Used for TreeControl.
    /// </summary>
    public class ExpandCollapseGroupsRootAction : TriggerAction<Panel>
    {
        /// <summary>
        /// Captured at invoke time so the reply fills the root that was expanded, even if
        /// DataContext changes before it arrives.
        /// </summary>
        private Cluster _groupsRoot; //GroupsRoot associated

        /// <summary>
        /// Called when the action is being invoked.
        /// </summary>
        /// <param name="parameter">The parameter to the action. If the action does not require a parameter, the parameter may be set to a null reference.</param>
        protected override void Invoke(object parameter)
        {
            var masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            // Get TreeViewItem from AssociatedObject
            //Asociated Object is a grid (Inside Container Style from Tree Control)
            TreeViewItem treeViewItem = AssociatedObject.FindAncestor<TreeViewItem>();

            // DataContext must be a Cluster; the explicit cast throws for any other type.
            _groupsRoot =(Cluster)AssociatedObject.DataContext;

            // Try expanding TreeViewItem:
            // - Request groups to the service when collapsed
            if (treeViewItem != null)
            {

                // Unlike group devices, the groups are requested every time the root expands from
                // collapsed, not only when the list is empty. An expanded root is never collapsed
                // here.
                if (!treeViewItem.IsExpanded)
                {
                    // Query Groups for group root
                    GroupsTreeService.RequestGroupsCompleted += GroupsTreeService_RequestGroupsCompleted;
                    // Attached per request and removed in whichever handler runs, so one reply is
                    // handled once.
                    GroupsTreeService.RequestFailed += GroupsTreeService_RequestFailed;
                    GroupsTreeService.RequestGetListOfGroups();
                    if (masterViewModel != null)
                        masterViewModel.AddOperation(this, LocalizationManager.Instance.LoadString("LoadingGroups"));
                }

                // Expand TreeViewItem
                if (!treeViewItem.IsExpanded)
                    treeViewItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// On failure the existing groups and name stay as they were; only the pending operation
        /// ends and the error is shown.
        /// </summary>
        void GroupsTreeService_RequestFailed(object sender, RequestFailedEventArgs e)
        {
            var masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            GroupsTreeService.RequestGroupsCompleted -= GroupsTreeService_RequestGroupsCompleted;
            GroupsTreeService.RequestFailed -= GroupsTreeService_RequestFailed;
            if (masterViewModel != null)
            {
                masterViewModel.RemoveOperation(this);
                masterViewModel.AddError(LocalizationManager.Instance.LoadErrorString(e.Result));
            }
            if (masterViewModel != null)
                masterViewModel.RemoveOperation(this);
        }

        private void GroupsTreeService_RequestGroupsCompleted(object sender, RequestGroupsEventArgs e)
        {
            var masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            GroupsTreeService.RequestGroupsCompleted -= GroupsTreeService_RequestGroupsCompleted;
            GroupsTreeService.RequestFailed -= GroupsTreeService_RequestFailed;
            // Add Groups to GroupsRoot
            if (_groupsRoot != null)
            {
                // The old list is replaced rather than merged. The root also takes its name from
                // the reply.
                _groupsRoot.Groups.Clear();
                _groupsRoot.Name = e.ClusterCollection.Name;
                foreach (Group group in e.ClusterCollection.Groups)
                {
                    _groupsRoot.Groups.Add(group);
                }
            }
            if (masterViewModel != null)
                masterViewModel.RemoveOperation(this);
        }    
    }
}
