/*
 * Represents one recording site node that XmlSerializer fills from its Name, Uri and ID
 * attributes. Each setter stores the value and raises PropertyChanged by name. Databases is a
 * readonly, XmlIgnore collection that is filled in place.
 */
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;

namespace Valnebex.Web.Silverlight.Core.DomainModel
{
    /// <summary>
    /// A site that holds recordings; its databases are listed when the node is expanded.
    /// </summary>
    public class PlaybackSite : System.ComponentModel.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private string _uri = string.Empty;
        /// <summary>
        /// Stays 0 until the ID attribute is read or the property is set.
        /// </summary>
        private ulong _id = 0;
        private readonly DatabaseCollection _databases = new DatabaseCollection();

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
        /// Unlike LiveSite's Id, this ID is an XML attribute, so it is read from the site element.
        /// </summary>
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

        [XmlIgnore]
        public DatabaseCollection Databases
        {
            get { return _databases; }
        }

        /// <summary>
        /// Shows the site's name wherever the node is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
