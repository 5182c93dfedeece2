/*
 * Describes one database node that XmlSerializer fills from its Name, IsArchive and ID attributes.
 * Each setter stores the value and notifies bindings by property name. The transmitter-site list
 * is a readonly collection owned by the node and filled in place.
 */
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    /// <summary>
    /// A recording database of a playback site, or an archive; its transmitter sites are listed
    /// when the node is expanded.
    /// </summary>
    public class Database : System.ComponentModel.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private bool _isArchive = false;
        /// <summary>
        /// Stays 0 until the ID attribute is read or the property is set.
        /// </summary>
        private ulong _id = 0;
        private readonly TxSiteCollection _txSites = new TxSiteCollection();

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
        public bool IsArchive
        {
            get { return _isArchive; }
            set
            {
                _isArchive = value;
                OnPropertyChanged("IsArchive");
            }
        }

        [XmlAttribute]
        public ulong ID
        {
            get { return _id; }
            set
            {
                _id = value;
                // The name raised must match the property's casing, "ID", or bindings to ID will
                // not refresh.
                OnPropertyChanged("ID");
            }
        }

        /// <summary>
        /// Not read from the database element; one collection serves the node for its whole
        /// lifetime.
        /// </summary>
        [XmlIgnore]
        public TxSiteCollection TxSites
        {
            get { return _txSites; }
        }
    }
}
