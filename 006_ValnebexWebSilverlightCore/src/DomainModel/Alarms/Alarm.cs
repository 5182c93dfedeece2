/*
 * An alarm record for a site and device, read and written as XML attributes and bindable through
 * property change notices. Every setter stores its value and raises PropertyChanged with the
 * property's name, even when the value is unchanged. A new alarm has empty names and URIs, both
 * times set to its construction moment, a zero value and zone id, and is not acknowledged.
 */
using System;
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Alarms
{
    public class Alarm : System.ComponentModel.NotifyPropertyChangedBase
    {
        /// <summary>
        /// XmlAttribute makes XmlSerializer map this property to an attribute named after it, so
        /// renaming the property changes the XML it accepts and produces.
        /// </summary>
        [XmlAttribute]
        public AlarmType AlarmType
        {
            get
            {
                return _alarmType;
            }

            set
            {
                _alarmType = value;
                OnPropertyChanged("AlarmType");
            }
        }

        [XmlAttribute]
        public ulong AlarmValue
        {
            get
            {
                return _alarmValue;
            }

            set
            {
                _alarmValue = value;
                OnPropertyChanged("AlarmValue");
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
                OnPropertyChanged("SiteName");
            }
        }

        [XmlAttribute]
        public string SiteUri
        {
            get
            {
                return _siteUri;
            }

            set
            {
                _siteUri = value;
                OnPropertyChanged("SiteUri");
            }
        }

        [XmlAttribute]
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }

            set
            {
                _deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        [XmlAttribute]
        public string DeviceUri
        {
            get
            {
                return _deviceUri;
            }

            set
            {
                _deviceUri = value;
                OnPropertyChanged("DeviceUri");
            }
        }

        [XmlAttribute]
        public DateTime LocalTime
        {
            get
            {
                return _localTime;
            }

            set
            {
                _localTime = value;
                OnPropertyChanged("LocalTime");
            }
        }

        [XmlAttribute]
        public DateTime RemoteTime
        {
            get
            {
                return _remoteTime;
            }

            set
            {
                _remoteTime = value;
                OnPropertyChanged("RemoteTime");
            }
        }

        [XmlAttribute]
        public long TimeZoneId
        {
            get
            {
                return _timeZoneId;
            }

            set
            {
                _timeZoneId = value;
                OnPropertyChanged("TimeZoneId");
            }
        }

        [XmlAttribute]
        public bool IsAknowledged
        {
            get
            {
                return _isAcknowledged;
            }

            set
            {
                _isAcknowledged = value;
                // This string must match exactly: AlarmCollection recounts only when it sees a
                // notice named "IsAknowledged".
                OnPropertyChanged("IsAknowledged");
            }
        }

        #region Private members

        /// <summary>
        /// The type an alarm keeps when the XML omits the AlarmType attribute.
        /// </summary>
        private AlarmType _alarmType = AlarmType.AlarmActivityDetection;
        private ulong _alarmValue = 0;
        private string _siteName = string.Empty;
        private string _deviceName = string.Empty;
        private string _siteUri = string.Empty;
        private string _deviceUri = string.Empty;
        /// <summary>
        /// DateTime.Now is local time taken when the object is built; XmlSerializer replaces it
        /// when the attribute is present.
        /// </summary>
        private DateTime _localTime = DateTime.Now;
        private DateTime _remoteTime = DateTime.Now;
        private long _timeZoneId = 0;
        private bool _isAcknowledged = false;

        #endregion
    }
}
