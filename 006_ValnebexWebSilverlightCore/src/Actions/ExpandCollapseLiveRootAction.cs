/*
 * Toggles a live-tree root item in the tree view and, when the item is about to open, refills that
 * root's site list from the live-tree service. Invoke takes the LiveRoot from the panel's
 * DataContext and calls LoadListOfSitesForRootItem. That method subscribes to the service's
 * completion and failure events, starts the asynchronous request and registers a busy operation on
 * the current master view model. Whichever handler runs first detaches both handlers. It then
 * posts to the UI thread to either replace the sites or report an error, and removes the busy
 * operation in both cases.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.AppModel;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.Services;
using Valnebex.Web.Silverlight.Core.Services.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Actions
{
    public class ExpandCollapseLiveRootAction : TriggerAction<Panel>
    {
        /// <summary>
        /// The root whose sites are being loaded; the completion handler reads it, so a second load
        /// started before the first finishes replaces it.
        /// </summary>
        private LiveRoot _liveRoot = null;

        protected override void Invoke(object parameter)
        {
            TreeViewItem ancestor = AssociatedObject.FindAncestor<TreeViewItem>();
            // The cast requires the panel's DataContext to be a LiveRoot; any other non-null
            // object throws InvalidCastException.
            _liveRoot = (LiveRoot)((FrameworkElement)AssociatedObject).DataContext;
            if (ancestor != null)
            {
                //Lets get the list of sites if isnt expanded already
                if (!ancestor.IsExpanded)
                    LoadListOfSitesForRootItem(_liveRoot, "");

                ancestor.IsExpanded = !ancestor.IsExpanded;
            }
        }

        public void LoadListOfSitesForRootItem(LiveRoot liveRoot, string valnebex_id)
        {
            //Register load operation
            MasterViewModel masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            _liveRoot = liveRoot;
            // Both handlers are attached before the request starts, and each handler removes both
            // subscriptions, so one call yields at most one handled reply.
            LiveTreeService.RequestSitesCompleted += LiveTreeService_RequestSitesCompleted;
            LiveTreeService.RequestFailed += LiveTreeService_RequestSitesFailed;
            LiveTreeService.RequestSitesAsynchronous(valnebex_id);
            //Add operation if it wasnt null
            if (masterViewModel != null) masterViewModel.AddOperation(this, LocalizationManager.Instance.LoadString("LoadingSites"));
        }

        private void LiveTreeService_RequestSitesCompleted(object sender, RequestLiveSitesAsyncEventArgs e)
        {
            LiveTreeService.RequestSitesCompleted -= LiveTreeService_RequestSitesCompleted;

            LiveTreeService.RequestFailed -= LiveTreeService_RequestSitesFailed;

            // The collection and operation-list updates run through PostToUiThread instead of
            // directly on the thread that raised the event.
            Execute.Instance.PostToUiThread(ignore =>
                                                {
                                                    MasterViewModel masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;

                                                    if (_liveRoot != null)
                                                    {
                                                        _liveRoot.LiveTreeSites.Clear();
                                                        foreach (var site in e.Sites)
                                                        {
                                                            // Ids are renumbered from 1 in arrival order: with
                                                            // three returned sites the list is cleared first,
                                                            // then they get Ids 1, 2 and 3.
                                                            site.Id = ((ulong) _liveRoot.LiveTreeSites.Count) + 1;
                                                            _liveRoot.LiveTreeSites.Add(site);
                                                        }
                                                    }

                                                    if (masterViewModel != null)
                                                        masterViewModel.RemoveOperation(this);
                                                }
            );
        }

        private void LiveTreeService_RequestSitesFailed(object sender, RequestFailedEventArgs e)
        {
            LiveTreeService.RequestSitesCompleted -= LiveTreeService_RequestSitesCompleted;

            LiveTreeService.RequestFailed -= LiveTreeService_RequestSitesFailed;

            Execute.Instance.PostToUiThread(ignore =>
                                                {
                                                    // On failure the sites already shown stay unchanged;
                                                    // the operation is removed and a localized error
                                                    // built from e.Result is added, both skipped when no
                                                    // master view model is current.
                                                    MasterViewModel masterViewModel = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;

                                                    if (masterViewModel != null)
                                                    {
                                                        masterViewModel.RemoveOperation(this);
                                                        masterViewModel.AddError(LocalizationManager.Instance.LoadErrorString(e.Result));
                                                    }
                                                }
            );
        }
    }
}
