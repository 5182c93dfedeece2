/*
 * An observable Group list that XmlSerializer reads from a ClusterCollection root element with no
 * namespace.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Groups
{
    [XmlRoot("ClusterCollection", Namespace = "")]
    public class GroupsCollection : ObservableCollection<Group>
    {
    }
}
