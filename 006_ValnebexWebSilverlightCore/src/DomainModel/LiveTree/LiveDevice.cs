/*
 * The base for every device in the live tree. Each instance takes a unique context id from
 * ContextIdManager when it is built and carries serializable identity and naming attributes with
 * change notices. Equality is by Uri alone, and GetHashCode returns 0 for every device, so devices
 * with the same Uri always share a hash code. Name, ToString and DisplayFullName together build
 * the display text.
 */
using System.Windows.Threading;
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using System;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    public abstract class LiveDevice : System.ComponentModel.NotifyPropertyChangedBase
    {
        #region Constructors

        public LiveDevice ()
        {
            // Runs for every subclass, including instances that XmlSerializer creates, so each
            // deserialized device also uses up a fresh id.
            _contextId = ContextIdManager.Instance.GenerateContextId();
        }

        #endregion

        #region Public properties
        public override bool Equals(object obj)
        {
            LiveDevice device = obj as LiveDevice;
 
            if (device == null)
                return false;
            
            // Ordinal string comparison of the two Uris: two devices with Uri "a/1" are equal even
            // if their names differ.
            if (device.Uri.Equals(this.Uri))
                return true;
            
            return false;
        }

        public override string ToString()
        {
            // Example: SecondaryID "07" and Name "Cam1" give "07 - Cam1"; with DisplayFullName on
            // and SiteName "North" the result is "07 - North - Cam1".
            if (string.IsNullOrEmpty(SecondaryID))
                return Name;
            else
                return string.Format("{0} - {1}", SecondaryID, Name);
        }

        public override int GetHashCode()
        {
            return 0;
        }
        public ulong ContextId
        {
            get
            {
                return _contextId;
            }
        }

        [XmlAttribute]
        public string SecondaryID
        {
            get
            {
                return _secondaryId;
            }

            set
            {
                _secondaryId = value;
                OnPropertyChanged("SecondaryID");
            }
        }      

        [XmlAttribute]
        public ConnectionState ConnectionState
        {
            get
            {
                return _connectionState;
            }

            set
            {
                _connectionState = value;
                OnPropertyChanged("ConnectionState");
            }
        }

        [XmlAttribute]
        public string Name
        {
            get
            {
                // The combined text is built on each read. XmlSerializer reads this getter too, so
                // serializing with DisplayFullName on writes the site prefix into the Name
                // attribute.
                if (_displayFullName)
                    return string.Format("{0} - {1}", _siteName, _name);
                else
                    return _name;
            }

            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        [XmlAttribute]
        public string SiteName
        {
            get
            {
                return _siteName;
            }

            set
            {
                _siteName = value;
                // Only SiteName is announced, so bindings on Name do not refresh when the site
                // prefix changes.
                OnPropertyChanged("SiteName");
            }
        }

        [XmlAttribute]
        public string Uri
        {
            get
            {
                return _uri;
            }

            set
            {
                _uri = value;
                OnPropertyChanged("Uri");
            }
        }

        public bool DisplayFullName
        {
            get
            {
                return _displayFullName;
            }

            set
            {
                // Raises no notice, so a bound Name keeps its old text until Name itself is set
                // again.
                _displayFullName = value;
            }
        }

        public DateTime? LastFrameTime
        {
            get
            {
                return _lastFrameTime;
            }

            set
            {
                Execute.Instance.PostToUiThread(
                    obj =>
                    {
                        _lastFrameTime = value;
                        OnPropertyChanged("LastFrameTime");
                    }, null
                    );
            }
        }

        #endregion

        #region Fields

        private ulong _contextId = 0;
        private bool _displayFullName = false;
        private string _uri = string.Empty;
        private string _name = string.Empty;
        private string _siteName = string.Empty;
        private string _secondaryId = string.Empty;
        private DateTime? _lastFrameTime = null;
        private ConnectionState _connectionState = ConnectionState.Disconnected;

        #endregion Fields
    }
}
