/*
 * Holds the state of one playback camera that views bind to. System type and video format are
 * written as XML attributes. The current image, frame-rate text, connection status, picture size
 * and masking are also kept here. Most setters post both the field write and the change
 * notification to the UI thread, so the new value lands only when that thread runs the delegate,
 * not when the setter returns. PictureWidth, PictureHeight and Masking instead write the field at
 * once and post only the notification.
 */
using System.Windows.Media;
using System.Xml.Serialization;
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.Behaviors;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Threading = System.Windows.Threading;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    [ControllerDataTemplate("PlaybackControllerTemplate")]
    [CanDragDropDevice(true)]
    [DataTemplate("PlaybackVideoTemplate")]
    public class PlaybackCamera : PlaybackDevice
    {
        private CameraSystemType _cameraSystemType = CameraSystemType.PAL;
        private VideoFormat _videoFormat = Valnebex.Web.Silverlight.Core.DomainModel.VideoFormat.JPEG;
        private string _fps = string.Empty;
        private string _sConnectingMessage = string.Empty;
        /// <summary>
        /// Starts as connected before any value is posted.
        /// </summary>
        private bool _bIsConnected = true;
        private double _pictureWidth = 0.0;
        private double _pictureHeight = 0.0;
        private CameraMasking _Masking;
        private ImageSource _imageSource = null;

        [XmlAttribute]
        public CameraSystemType SystemType
        {
            get { return _cameraSystemType; }
            set
            {
                _cameraSystemType = value;
                OnPropertyChanged("SystemType");
            }
        }

        [XmlAttribute]
        public VideoFormat VideoFormat
        {
            get { return _videoFormat; }
            set
            {
                // The comparison reads the field at call time, while the assignment itself is
                // deferred to the UI thread, so a read right after setting can still return the
                // previous format.
                if (_videoFormat != value)
                {
                    // The delegate captures value, so the UI thread assigns exactly the value
                    // passed to this setter.
                    Threading.Execute.Instance.PostToUiThread(delegate
                                                                  {
                                                                      _videoFormat = value;
                                                                      OnPropertyChanged("VideoFormat");
                                                                  });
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
                // There is no equality check here, so every set posts an update and a
                // notification, even when the same image is assigned again.
                Threading.Execute.Instance.PostToUiThread(delegate
                {
                    _imageSource = value;
                    OnPropertyChanged("ImageSource");
                });
            }
        }

        public string Fps
        {
            get { return _fps; }
            set
            {
                Threading.Execute.Instance.PostToUiThread(delegate
                                                   {
                                                       _fps = value;
                                                       OnPropertyChanged("Fps");
                                                   });
            }
        }

        public string ConnectingMessage
        {
            get { return _sConnectingMessage; }
            set
            {
                Threading.Execute.Instance.PostToUiThread(delegate
                                                              {
                                                                  _sConnectingMessage = value;
                                                                  OnPropertyChanged("ConnectingMessage");
                                                              });
            }
        }

        public bool IsConnected
        {
            get { return _bIsConnected; }
            set
            {
                Threading.Execute.Instance.PostToUiThread(delegate
                                                              {
                                                                  _bIsConnected = value;
                                                                  OnPropertyChanged("IsConnected");
                                                              });
            }
        }

        public double PictureWidth
        {
            get { return _pictureWidth; }
            set
            {
                // The field is written on the calling thread so the getter sees the new size at
                // once; only the notification waits for the UI thread.
                if (_pictureWidth != value)
                {
                    _pictureWidth = value;
                    Threading.Execute.Instance.PostToUiThread(param => OnPropertyChanged("PictureWidth"));
                }
            }
        }

        public double PictureHeight
        {
            get { return _pictureHeight; }
            set
            {
                if (_pictureHeight != value)
                {
                    _pictureHeight = value;
                    Threading.Execute.Instance.PostToUiThread(param => OnPropertyChanged("PictureHeight"));
                }
            }
        }

        public CameraMasking Masking
        {
            get { return _Masking; }
            set
            {
                // The comparison is by reference: a different object with equal contents still
                // counts as a change, and reassigning the same instance posts nothing.
                if (!ReferenceEquals(_Masking, value))
                {
                    _Masking = value;
                    Threading.Execute.Instance.PostToUiThread(param => OnPropertyChanged("Masking"));
                }
            }
        }
        
        public VideoSettings VideoSettings
        {
            // Every camera returns the same shared settings object, so a change made through one
            // camera is seen by all.
            get { return VideoSettings.Intance; }
        }
    }
}
