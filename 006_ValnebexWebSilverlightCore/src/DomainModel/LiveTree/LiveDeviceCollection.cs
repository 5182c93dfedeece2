/*
 * An observable device list that XmlSerializer reads from a Devices root element with no
 * namespace.
 */
using System.Collections.ObjectModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    [XmlRoot("Devices", Namespace = "")]
    public class LiveDeviceCollection : ObservableCollection<LiveDevice>
    {
    }
}
