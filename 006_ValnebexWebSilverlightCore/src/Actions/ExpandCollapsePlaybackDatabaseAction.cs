using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	/// <summary>
	/// Expands or collapses a Database inside a Tree Control.
	/// Gets Related TxSites from service.
	/// </summary>
	public class ExpandCollapsePlaybackDatabaseAction : TriggerAction<Panel>
	{
		/// <summary>
		/// The playback database (We should not try to get it from DataContext since it may be changed meanwhile we are doing the service call)
		/// </summary>
		private Valnebex.Web.Silverlight.Core.DomainModel.Playback.Database _playbackDatabase = null;
		
		/// <summary>
		/// Called when the action is being attached to an object.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();

			// The completion handler stays attached for the whole attachment, not per request. It
			// therefore sees replies requested by other instances; the ID check in the handler
			// filters those out.
			PlaybackTreeService.RequestPlaybackTxSitesCompleted += OnRequestPlaybackTxSitesCompleted;
		}

		/// <summary>
		/// Called when the action is being invoked.
		/// </summary>
		/// <param name="parameter">The parameter to the action. If the action does not require a parameter, the parameter may be set to a null reference.</param>
		protected override void Invoke(object parameter)
		{
			TreeViewItem treeViewItem = AssociatedObject.FindAncestor<TreeViewItem>();
			// DataContext must be a Database. It is captured here because the reply arrives later.
			_playbackDatabase = ((Valnebex.Web.Silverlight.Core.DomainModel.Playback.Database)AssociatedObject.DataContext);

			// Try expanding TreeViewItem:
			// - Request TxSites services on the database if there has been none
			if (treeViewItem != null)
			{
				// Query Database TxSites if required
				if (!treeViewItem.IsExpanded && _playbackDatabase.TxSites.Count == 0)
				{
					// Fetched only when expanding a database with no TxSites; each invoke then
					// toggles the item, so a second trigger collapses it.
					PlaybackTreeService.RequestPlaybackTxSitesAsynchronous(_playbackDatabase.ID);
				}

				// Expand collapse TreeViewItem
				treeViewItem.IsExpanded = (!treeViewItem.IsExpanded);
			}
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			// Matches the subscription in OnAttached; without it the service would keep calling
			// into a detached action.
			PlaybackTreeService.RequestPlaybackTxSitesCompleted -= OnRequestPlaybackTxSitesCompleted;
		}

		private void OnRequestPlaybackTxSitesCompleted(object sender, RequestPlaybackTreeTxSitesAsyncEventArgs e)
		{
			// Dispatch operation to UI this thread
			global::System.Windows.Threading.Execute.Instance.PostToUiThread(
				delegate(object param0)
				{
					// A reply for another database ID, or one arriving after a different database
					// was invoked, is ignored.
					if (_playbackDatabase != null && _playbackDatabase.ID == e.DatabaseID)
					{
						// Cleared before refilling so a repeated reply does not duplicate TxSites.
						_playbackDatabase.TxSites.Clear();
						foreach (Valnebex.Web.Silverlight.Core.DomainModel.Playback.TxSite txSite in e.TxSites)
						{
							_playbackDatabase.TxSites.Add(txSite);
						}
					}
				}, null);
		}
	}
}
