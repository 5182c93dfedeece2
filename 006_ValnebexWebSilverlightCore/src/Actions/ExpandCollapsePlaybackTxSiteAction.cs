using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	/// <summary>
	/// Expands or collapses a Playback TxSite In Tree device.
	/// Gets Related PlaybackDevice From Service.
	/// </summary>
	public class ExpandCollapsePlaybackTxSiteAction : TriggerAction<Panel>
	{
		/// <summary>
		/// The playback txSite (We should not try to get it from DataContext since it may be changed meanwhile we are doing the service call)
		/// </summary>
		private Valnebex.Web.Silverlight.Core.DomainModel.Playback.TxSite _playbackTxSite = null;
		
		/// <summary>
		/// Called when the action is being attached to an object.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();

			// Attached for the whole attachment; replies for other TxSites also arrive here and
			// are filtered by ID.
			PlaybackTreeService.RequestPlaybackDevicesCompleted += OnRequestPlaybackDevicesCompleted;
		}

		/// <summary>
		/// Called when the action is being invoked.
		/// </summary>
		/// <param name="parameter">The parameter to the action. If the action does not require a parameter, the parameter may be set to a null reference.</param>
		protected override void Invoke(object parameter)
		{
			TreeViewItem treeViewItem = AssociatedObject.FindAncestor<TreeViewItem>();
			// DataContext must be a TxSite. It is captured here because the reply arrives later.
			_playbackTxSite = ((Valnebex.Web.Silverlight.Core.DomainModel.Playback.TxSite)AssociatedObject.DataContext);

			// Try expanding TreeViewItem:
			// - Request devices if needed
			if (treeViewItem != null)
			{
				// Query Site devices if required
				if (!treeViewItem.IsExpanded && _playbackTxSite.Devices.Count == 0)
				{
					// Requested only when expanding a TxSite with no devices; each invoke toggles
					// the item.
					PlaybackTreeService.RequestPlaybackDevicesAsynchronous(_playbackTxSite.ID);
				}

				// Expand collapse TreeViewItem
				treeViewItem.IsExpanded = (!treeViewItem.IsExpanded);
			}
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			// Matches the subscription in OnAttached so a detached action is no longer called.
			PlaybackTreeService.RequestPlaybackDevicesCompleted -= OnRequestPlaybackDevicesCompleted;
		}

		private void OnRequestPlaybackDevicesCompleted(object sender, RequestPlaybackTreeDevicesAsyncEventArgs e)
		{
			// Dispatch operation to UI this thread
			global::System.Windows.Threading.Execute.Instance.PostToUiThread(
				delegate(object param0)
				{
					// Only a reply whose TxSiteID matches the last invoked TxSite is applied.
					if (_playbackTxSite != null && _playbackTxSite.ID == e.TxSiteID)
					{
						// Cleared before refilling so a repeated reply does not duplicate devices.
						_playbackTxSite.Devices.Clear();
						foreach (Valnebex.Web.Silverlight.Core.DomainModel.Playback.PlaybackDevice device in e.Devices)
						{
							_playbackTxSite.Devices.Add(device);
						}
					}
				}, null);
		}
	}
}
