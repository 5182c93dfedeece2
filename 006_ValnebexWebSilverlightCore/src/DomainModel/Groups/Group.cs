/*
 * Holds one group node that XmlSerializer fills from its Name and Uri attributes. Each setter
 * stores the value and raises PropertyChanged with the property's name, even when the value is
 * unchanged. The device list is a fixed collection that is filled in place rather than replaced.
 */
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Groups
{
    /// <summary>
    /// A group of live devices; its devices are loaded when the node is first expanded.
    /// </summary>
    public class Group : System.ComponentModel.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private string _uri = string.Empty;
        /// <summary>
        /// Readonly and getter-only, so bindings to Devices keep the same instance.
        /// </summary>
        private readonly LiveDeviceCollection _devices = new LiveDeviceCollection();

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

        [XmlAttribute]
        public string Uri
        {
            get { return _uri; }
            set
            {
                _uri = value;
                OnPropertyChanged("Uri");
            }
        }

        /// <summary>
        /// Keeps the serializer away from the device list.
        /// </summary>
        [XmlIgnore]
        public LiveDeviceCollection Devices
        {
            get { return _devices; }
        }

        /// <summary>
        /// Shows the group's name wherever the node is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
