/*
 * Observable list of TxSite items; its XML root element is TxSites with no namespace.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    [XmlRootAttribute("TxSites", Namespace = "")] 
    public class TxSiteCollection : ObservableCollection<TxSite>
    {
    }
}
