using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	/// <summary>
	/// Expands or collapses a Playback Site in a Tree Control.
	/// Gets Related Database from Service.
	/// </summary>
	public class ExpandCollapsePlaybackSiteAction : TriggerAction<Panel>
	{
		/// <summary>
		/// The playback site (We should not try to get it from DataContext since it may be changed meanwhile we are doing the service call)
		/// </summary>
		private Valnebex.Web.Silverlight.Core.DomainModel.PlaybackSite _playbackSite = null;
		
		/// <summary>
		/// Called when the action is being attached to an object.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();

			// Attached for the whole attachment; replies requested by other instances also arrive
			// here and are filtered by site ID.
			PlaybackTreeService.RequestPlaybackDatabasesCompleted += OnRequestPlaybackDatabasesCompleted;
		}

		/// <summary>
		/// Called when the action is being invoked.
		/// </summary>
		/// <param name="parameter">The parameter to the action. If the action does not require a parameter, the parameter may be set to a null reference.</param>
		protected override void Invoke(object parameter)
		{
			TreeViewItem treeViewItem = AssociatedObject.FindAncestor<TreeViewItem>();
			// DataContext must be a PlaybackSite. It is captured here because the reply arrives
			// later.
			_playbackSite = ((Valnebex.Web.Silverlight.Core.DomainModel.PlaybackSite)AssociatedObject.DataContext);

			// Try expanding TreeViewItem:
			// - Request databases services if needed
			if (treeViewItem != null)
			{
				// Query Site databases if required
				if (!treeViewItem.IsExpanded && _playbackSite.Databases.Count == 0)
				{
					// Requested only when expanding a site with no databases; each invoke toggles
					// the item.
					PlaybackTreeService.RequestPlaybackDatabasesAsynchronous(_playbackSite.ID);
				}

				// Expand collapse TreeViewItem
                treeViewItem.IsExpanded = !treeViewItem.IsExpanded;
			}
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			// Matches the subscription in OnAttached so a detached action is no longer called.
			PlaybackTreeService.RequestPlaybackDatabasesCompleted -= OnRequestPlaybackDatabasesCompleted;
		}

		private void OnRequestPlaybackDatabasesCompleted(object sender, RequestPlaybackSiteDatabasesAsyncEventArgs e)
		{
			// Dispatch operation to UI this thread
			global::System.Windows.Threading.Execute.Instance.PostToUiThread(
				delegate(object param0)
				{
					// Only a reply for the site last invoked here is applied; others are dropped.
					if (_playbackSite != null && _playbackSite.ID == e.SiteID)
					{
						// Cleared before refilling so a repeated reply does not duplicate
						// databases.
						_playbackSite.Databases.Clear();
						foreach (Valnebex.Web.Silverlight.Core.DomainModel.Playback.Database database in e.Databases)
						{
							_playbackSite.Databases.Add(database);
						}
					}
				}, null);
		}
	}
}
