/*
 * Observable list of playback sites; its XML root element is Sites with an empty namespace.
 */
using System.Collections.ObjectModel;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel
{
    [XmlRootAttribute("Sites", Namespace = "")]
    public class PlaybackSiteCollection : ObservableCollection<PlaybackSite> 
    {
    }
}
