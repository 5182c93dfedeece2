using System.Windows.Controls;
using Valnebex.Web.Silverlight.Core.Interactivity;
using Valnebex.Web.Silverlight.Core.Services.PlaybackTree;

namespace Valnebex.Web.Silverlight.Core.Actions
{
	/// <summary>
	/// Expands or collapses Playback Root Data Base inside a Tree Control.
	/// Gets Related Playback Sites From Service.
	/// </summary>
	public class ExpandCollapsePlaybackRootAction : TriggerAction<Panel>
	{
		/// <summary>
		/// The playback root (We should not try to get it from DataContext since it may be changed meanwhile we are doing the service call)
		/// </summary>
		private Valnebex.Web.Silverlight.Core.DomainModel.Playback.PlaybackRoot _playbackRoot = null;
		
		/// <summary>
		/// Called when the action is being attached to an object.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();

			// Attached for the whole attachment, so every sites reply the service raises reaches
			// this handler, whichever instance requested it.
			PlaybackTreeService.RequestPlaybackSitesCompleted += OnRequestPlaybackSitesCompleted;
		}

		/// <summary>
		/// Called when the action is being invoked.
		/// </summary>
		/// <param name="parameter">The parameter to the action. If the action does not require a parameter, the parameter may be set to a null reference.</param>
		protected override void Invoke(object parameter)
		{
			TreeViewItem treeViewItem = AssociatedObject.FindAncestor<TreeViewItem>();
			// DataContext must be a PlaybackRoot. It is captured here because the reply arrives
			// later.
			_playbackRoot = ((Valnebex.Web.Silverlight.Core.DomainModel.Playback.PlaybackRoot)AssociatedObject.DataContext);

			// Try expanding TreeViewItem:
			// - Request sites on the root if there has been none
			if (treeViewItem != null)
			{
				// Query Root Site if required
				if (!treeViewItem.IsExpanded && _playbackRoot.PlaybackSites.Count == 0)
				{
					// Requested only when expanding a root with no sites; each invoke toggles the
					// item.
					PlaybackTreeService.RequestPlaybackSitesAsynchronous();
				}

				// Expand collapse TreeViewItem
				treeViewItem.IsExpanded = !treeViewItem.IsExpanded;
			}
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();

			// Matches the subscription in OnAttached so a detached action is no longer called.
			PlaybackTreeService.RequestPlaybackSitesCompleted -= OnRequestPlaybackSitesCompleted;
		}

		private void OnRequestPlaybackSitesCompleted(object sender, RequestPlaybackTreeSitesAsyncEventArgs e)
		{
			// Dispatch operation to UI this thread
			global::System.Windows.Threading.Execute.Instance.PostToUiThread(
				delegate(object param0)
				{
					// The reply carries no root ID, so any sites reply refills the last root
					// invoked through this action.
					if (_playbackRoot != null)
					{
						// Replaced rather than merged so repeated replies do not duplicate sites.
						_playbackRoot.PlaybackSites.Clear();
						foreach (Valnebex.Web.Silverlight.Core.DomainModel.PlaybackSite playbackSite in e.PlaybackSites)
						{
							_playbackRoot.PlaybackSites.Add(playbackSite);
						}
					}
				}, null);
		}
	}
}
