/*
 * Handles a click on a live site's panel in the tree by loading that site's devices on first
 * expansion. It finds the enclosing TreeViewItem. If the item is collapsed and the site has no
 * devices yet, it subscribes to the LiveTreeService completion and failure events, starts an
 * asynchronous device request, registers a busy operation with the current MasterViewModel, and
 * then expands the item. Whichever handler runs first unsubscribes both. Completion refills the
 * site's Devices in a posted callback and removes the operation. Failure collapses the item again,
 * removes the operation and reports a localized error for the result code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	public class ExpandCollapseLiveSiteAction : TriggerAction<Panel>
	{
		/// <summary>
		/// Site bound to the panel at the last Invoke; the completion handler compares its Id with
		/// each reply's SiteId, so replies for other sites are ignored.
		/// </summary>
		private DomainModel.LiveTree.LiveSite _liveSite = null;

		protected override void Invoke(object parameter)
		{
			Valnebex.Web.Silverlight.Core.AppModel.MasterViewModel masterViewModel = Valnebex.Web.Silverlight.Core.Data.ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;

			TreeViewItem tvi = AssociatedObject.FindAncestor<TreeViewItem>();
			this._liveSite = (DomainModel.LiveTree.LiveSite)((Panel)AssociatedObject).DataContext;
			if (tvi != null)
			{
				// Devices are requested only when an empty site is collapsed; a populated site is
				// just expanded, and an already expanded item is left as it is.
				if (!tvi.IsExpanded && this._liveSite.Devices.Count == 0)
				{
					LiveTreeService.RequestDevicesCompleted += new EventHandler<Valnebex.Web.Silverlight.Core.Services.LiveTree.RequestLiveSiteDevicesAsyncEventArgs>(LiveTreeService_RequestDevicesCompleted);
					LiveTreeService.RequestFailed += new EventHandler<Valnebex.Web.Silverlight.Core.Services.RequestFailedEventArgs>(LiveTreeService_RequestFailed);
					LiveTreeService.RequestSiteDevicesAsynchronous(this._liveSite.Uri, this._liveSite.Id);
					
					if (masterViewModel != null)
						masterViewModel.AddOperation(this, Valnebex.Web.Silverlight.Core.Localization.LocalizationManager.Instance.LoadString("LoadingDevices", this._liveSite.Name));
					
				}
				if (!tvi.IsExpanded)
					tvi.IsExpanded = true;
			}
		}


		private void LiveTreeService_RequestDevicesCompleted(object sender, Valnebex.Web.Silverlight.Core.Services.LiveTree.RequestLiveSiteDevicesAsyncEventArgs e)
		{
			// A reply for another site returns before unsubscribing, so this action keeps
			// listening until its own site's reply or a failure arrives.
			if ((this._liveSite == null) || (this._liveSite.Id != e.SiteId))
				return;

			LiveTreeService.RequestDevicesCompleted -= new EventHandler<Valnebex.Web.Silverlight.Core.Services.LiveTree.RequestLiveSiteDevicesAsyncEventArgs>(LiveTreeService_RequestDevicesCompleted);
			LiveTreeService.RequestFailed -= new EventHandler<Valnebex.Web.Silverlight.Core.Services.RequestFailedEventArgs>(LiveTreeService_RequestFailed);

			Execute.Instance.PostToUiThread(new global::System.Threading.SendOrPostCallback((param0) =>
			{
				Valnebex.Web.Silverlight.Core.AppModel.MasterViewModel masterViewModel = Valnebex.Web.Silverlight.Core.Data.ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;

				if ((this._liveSite != null) &&
						(this._liveSite.Id == e.SiteId) &&
						(e.Devices != null))
				{
					// Clearing before adding makes a reply replace the device list rather than
					// append to it; each device gets the site's name copied into SiteName.
					this._liveSite.Devices.Clear();

					for (int i = 0; i < e.Devices.Count; i++)
					{
						DomainModel.LiveTree.LiveDevice p = e.Devices[i];
						p.SiteName = this._liveSite.Name;
						this._liveSite.Devices.Add(p);
					}

					if (masterViewModel != null)
						masterViewModel.RemoveOperation(this);
				}
			}), null);
		}

		private void LiveTreeService_RequestFailed(object sender, Valnebex.Web.Silverlight.Core.Services.RequestFailedEventArgs e)
		{
			Valnebex.Web.Silverlight.Core.AppModel.MasterViewModel masterViewModel = Valnebex.Web.Silverlight.Core.Data.ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;

			LiveTreeService.RequestDevicesCompleted -= new EventHandler<Valnebex.Web.Silverlight.Core.Services.LiveTree.RequestLiveSiteDevicesAsyncEventArgs>(LiveTreeService_RequestDevicesCompleted);
			LiveTreeService.RequestFailed -= new EventHandler<Valnebex.Web.Silverlight.Core.Services.RequestFailedEventArgs>(LiveTreeService_RequestFailed);
			
			Execute.Instance.PostToUiThread(new global::System.Threading.SendOrPostCallback((param0) =>
			{
				TreeViewItem tvi = AssociatedObject.FindAncestor<TreeViewItem>();
				// Re-reads _liveSite from the panel's current DataContext, so later matching uses
				// whatever site the panel shows at that moment.
				this._liveSite = (DomainModel.LiveTree.LiveSite)((Panel)AssociatedObject).DataContext;
				if (tvi != null)
					tvi.IsExpanded = false;
			}), null);

			//dismiss the progress bar			
			if (masterViewModel != null)
			{
				masterViewModel.RemoveOperation(this);
				masterViewModel.AddError(Valnebex.Web.Silverlight.Core.Localization.LocalizationManager.Instance.LoadErrorString(e.Result));
			}
		}
	}
}
