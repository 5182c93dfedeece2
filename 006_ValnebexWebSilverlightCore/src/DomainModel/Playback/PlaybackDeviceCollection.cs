/*
 * Observable list of playback devices; its XML root element is PlaybackDevices with no namespace.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    [XmlRootAttribute("PlaybackDevices", Namespace = "")]
    public class PlaybackDeviceCollection : ObservableCollection<PlaybackDevice> 
    {
	}
}
