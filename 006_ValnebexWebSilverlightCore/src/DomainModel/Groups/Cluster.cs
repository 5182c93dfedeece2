using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Groups
{
    /// <summary>
    /// The root of the groups tree: the server's name for it and its groups.
    /// </summary>
    public class Cluster : System.ComponentModel.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private GroupsCollection _groups = new GroupsCollection();

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        [XmlArray("Groups")]
        [XmlArrayItem("Group")]
        public GroupsCollection Groups
        {
            get { return _groups; }
            set { _groups = value; }
        }
    }
}
