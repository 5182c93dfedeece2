/*
 * Keeps the state shared by every recorded device type. Name, Uri and SiteName come from XML
 * attributes, while AssistantName, InitTime, PlaybackSpeed and IsPaused are XmlIgnore and are set
 * by code. The first five are stored and announced at once on the caller's thread. PlaybackSpeed
 * and IsPaused instead post both the store and the notification to the UI thread, so a read right
 * after a set from another thread can still return the old value.
 */
using System;
using System.Xml.Serialization;
using Threading = System.Windows.Threading;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    /// <summary>
    /// Base of the recorded devices: what is played, from which site and assistant, from when,
    /// and at which speed.
    /// </summary>
    public abstract class PlaybackDevice : System.ComponentModel.NotifyPropertyChangedBase
    {
        private string _name = string.Empty;
        private string _uri = string.Empty;
        private string _siteName = string.Empty;
        private string _assistantName = string.Empty;
        /// <summary>
        /// Defaults to the local time at which the object was created.
        /// </summary>
        private DateTime _initTime = DateTime.Now;
        /// <summary>
        /// Playback starts at normal forward speed until a speed is set.
        /// </summary>
        private PlaybackSpeedEnum _playbackSpeed = PlaybackSpeedEnum.Forward1;
        /// <summary>
        /// A new device starts unpaused.
        /// </summary>
        private bool _isPaused = false;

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

        [XmlAttribute]
        public string SiteName
        {
            get { return _siteName; }
            set
            {
                _siteName = value;
                OnPropertyChanged("SiteName");
            }
        }

        /// <summary>
        /// Set by code after loading, not read from the device element.
        /// </summary>
        [XmlIgnore]
        public string AssistantName
        {
            get { return _assistantName; }
            set
            {
                _assistantName = value;
                OnPropertyChanged("AssistantName");
            }
        }

        [XmlIgnore]
        public DateTime InitTime
        {
            get { return _initTime; }
            set
            {
                _initTime = value;
                OnPropertyChanged("InitTime");
            }
        }

        [XmlIgnore]
        public PlaybackSpeedEnum PlaybackSpeed
        {
            get { return _playbackSpeed; }
            set
            {
                // As in PlaybackGroup, the change lands on the UI thread.
                Threading.Execute.Instance.PostToUiThread(delegate
                {
                    // The field write and PropertyChanged happen together inside the posted
                    // delegate, so listeners see the new value when the event fires.
                    _playbackSpeed = value;
                    OnPropertyChanged("PlaybackSpeed");
                });
            }
        }

        [XmlIgnore]
        public bool IsPaused
        {
            get { return _isPaused; }
            set
            {
                Threading.Execute.Instance.PostToUiThread(delegate
                {
                    // Posted like PlaybackSpeed, so the getter keeps its old value until the UI
                    // thread runs this delegate.
                    _isPaused = value;
                    OnPropertyChanged("IsPaused");
                });
            }
        }

        /// <summary>
        /// Shows the device's name wherever the node is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
