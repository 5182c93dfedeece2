/*
 * Observable list of playback roots with no added members.
 */
using System.Collections.ObjectModel;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    public class PlaybackRootCollection : ObservableCollection<PlaybackRoot> 
    {
	}
}
