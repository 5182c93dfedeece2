/*
 * A bindable transmitter-site node whose setters raise property-change notifications; Name and ID
 * serialize as XML attributes and Devices stays out of XML.
 */
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    /// <summary>
    /// A transmitter site recorded in a database; its recorded devices are listed when the node is
    /// expanded.
    /// </summary>
    public class TxSite : System.ComponentModel.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private ulong _id = 0;
        /// <summary>
        /// Readonly and never replaced, so a binding to Devices keeps seeing the same collection.
        /// </summary>
        private readonly PlaybackDeviceCollection _devices = new PlaybackDeviceCollection();

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                // Raised on every set, even when the value is unchanged.
                OnPropertyChanged("Name");
            }
        }

        [XmlAttribute]
        public ulong ID
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// A deserialized site starts with an empty device list.
        /// </summary>
        [XmlIgnore]
        public PlaybackDeviceCollection Devices
        {
            get { return _devices; }
        }
    }
}
