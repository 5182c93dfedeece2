using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    /// <summary>
    /// A site of the live tree; its devices are loaded when the node is first expanded. The Id is
    /// given by the client and is echoed by the server as the devices request's context.
    /// </summary>
    public abstract class LiveSite : System.ComponentModel.NotifyPropertyChangedBase
    {
        #region Fields
        private string _name = string.Empty;
        private string _uri = string.Empty;
        private ulong _id = 0;
        private readonly LiveDeviceCollection _devices = new LiveDeviceCollection();
        #endregion

        #region Public properties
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

        [XmlIgnore]
        public ulong Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged("Id");
            }
        }

        [XmlIgnore]
        public LiveDeviceCollection Devices
        {
            get { return _devices; }
        }
        #endregion

        public override string ToString()
        {
            return Name;
        }
    }
}
