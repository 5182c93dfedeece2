/*
 * Adds camera state to LiveDevice: format, live image, frame rate text, connection status, picture
 * size and masking. Most setters that feed the view pass the change to
 * Execute.Instance.PostToUiThread, so the value is stored and announced inside that callback, not
 * on the caller's thread. PictureWidth and PictureHeight store at once and post only the notice,
 * while SystemType and Masking store and notify directly. VideoSettings exposes one shared
 * settings object, not per-camera data.
 */
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Presentation;

namespace Valnebex.Web.Silverlight.Core.DomainModel.LiveTree
{
    public abstract class LiveCamera : LiveDevice
    {
        #region Public properties

        [XmlAttribute("SystemType")]
        public CameraSystemType SystemType
        {
            get
            {
                return _cameraSystemType;
            }

            set
            {
                _cameraSystemType = value;
                OnPropertyChanged("SystemType");
            }
        }

        [XmlAttribute]
        public VideoFormat VideoFormat
        {
            get
            {
                return _videoFormat;
            }

            set
            {
                // The check reads the field before the posted assignment has run, so the getter
                // can still return the earlier format just after a set.
                if (_videoFormat != value)
                {
                    Execute.Instance.PostToUiThread(o =>
                    {
                        _videoFormat = value;
                        OnPropertyChanged("VideoFormat");
                    }, null);
                }
            }
        }

        public ImageSource ImageSource
        {
            get
            {
                return _imageSource;
            }

            set
            {
                // Posts even when the value is unchanged, so each set raises a notice.
                Execute.Instance.PostToUiThread(o =>
                    {
                        _imageSource = value;
                        OnPropertyChanged("ImageSource");
                    }, null);
            }
        }

        public string Fps
        {
            get
            {
                return _fps;
            }

            set
            {
                Execute.Instance.PostToUiThread(o =>
                    {
                        _fps = value;
                        OnPropertyChanged("Fps");
                    }, null);
            }
        }

        public string ConnectingMessage
        {
            get
            {
                return _sConnectingMessage;
            }

            set
            {
                Execute.Instance.PostToUiThread(o =>
                    {
                        _sConnectingMessage = value;
                        OnPropertyChanged("ConnectingMessage");
                    }, null);
            }
        }

        public bool IsConnected
        {
            get
            {
                return _bIsConnected;
            }

            set
            {
                Execute.Instance.PostToUiThread(o =>
                    {
                        _bIsConnected = value;
                        OnPropertyChanged("IsConnected");
                    }, null);
            }
        }

        public double PictureWidth
        {
            get
            {
                return _pictureWidth;
            }

            set
            {
                // Uses exact double comparison: only a different width is stored and announced, so
                // setting the same size again does nothing.
                if (_pictureWidth != value)
                {
                    _pictureWidth = value;
                    // The field is already updated here and only the notice waits for the posted
                    // callback, so readers can see the new width before listeners are told.
                    Execute.Instance.PostToUiThread(o => OnPropertyChanged("PictureWidth"), null);
                }
            }
        }

        public double PictureHeight
        {
            get
            {
                return _pictureHeight;
            }

            set
            {
                if (_pictureHeight != value)
                {
                    _pictureHeight = value;
                    Execute.Instance.PostToUiThread(o => OnPropertyChanged("PictureHeight"), null);
                }
            }
        }

        public CameraMasking Masking
        {
            get { return _Masking; }
            set
            { 
                // Uses reference comparison unless CameraMasking overloads the operator; setting
                // the same instance again raises nothing.
                if (_Masking != value)
                {
                    _Masking = value;
                    OnPropertyChanged("Masking");
                }
            }
        }

        public VideoSettings VideoSettings
        {
            get
            {
                // Every camera returns the same VideoSettings.Intance object.
                return VideoSettings.Intance;
            }
        }

        #endregion
 
        #region Private members

        private CameraMasking _Masking = null;

        //Properties backing fields

        private CameraSystemType _cameraSystemType = CameraSystemType.PAL;
        /// <summary>
        /// JPEG is the format a camera keeps when the XML omits VideoFormat.
        /// </summary>
        private VideoFormat _videoFormat = VideoFormat.JPEG;
        private ImageSource _imageSource = null;
        private string _fps = string.Empty;
        private string _sConnectingMessage = string.Empty;
        /// <summary>
        /// A new camera reports connected until it is told otherwise.
        /// </summary>
        private bool _bIsConnected = true;
        private double _pictureWidth = 0;
        private double _pictureHeight = 0;
        #endregion
    }
}
