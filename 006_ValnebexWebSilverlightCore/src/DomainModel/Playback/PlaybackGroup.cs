/*
 * Bindable state for a playback group that pairs one camera and one microphone with shared
 * transport state: a paused flag, a speed, a start time and the last frame time. IsPaused and
 * PlaybackSpeed post both their write and their notification to the UI thread, so their values
 * change only once that thread runs the delegate. The other setters write and notify on the
 * calling thread. No setter compares old and new values, so each set raises a notification.
 */
using System.ComponentModel;
using System;
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.Behaviors;
using Threading = System.Windows.Threading;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    [ControllerDataTemplate("PlaybackControllerTemplate")]
    [DataTemplate("PlaybackGroupVideoTemplate")]
    public class PlaybackGroup : NotifyPropertyChangedBase
    {
        /// <summary>
        /// A new group starts paused.
        /// </summary>
        private bool _isPaused = true;
        /// <summary>
        /// Defaults to the local time at which the group is constructed.
        /// </summary>
        private DateTime _initTime = DateTime.Now;
        /// <summary>
        /// Stays null until a frame time is assigned.
        /// </summary>
        private DateTime? _lastFrameTime = null;
        /// <summary>
        /// Defaults to normal forward speed.
        /// </summary>
        private PlaybackSpeedEnum _playbackSpeed = PlaybackSpeedEnum.Forward1;
        private PlaybackCamera _playbackCamera = null;
        private PlaybackMicrophone _playbackMicrophone = null;

        public bool IsPaused
        {
            get { return _isPaused; }
            set
            {
                Threading.Execute.Instance.PostToUiThread(delegate
                                                   {
                                                       _isPaused = value;
                                                       OnPropertyChanged("IsPaused");
                                                   });
            }
        }

        public DateTime InitTime
        {
            get { return _initTime; }
            set
            {
                _initTime = value;
                OnPropertyChanged("InitTime");
            }
        }

        public DateTime? LastFrameTime
        {
            get { return _lastFrameTime; }
            set
            {
                _lastFrameTime = value;
                OnPropertyChanged("LastFrameTime");
            }
        }

        public PlaybackSpeedEnum PlaybackSpeed
        {
            get { return _playbackSpeed; }
            set
            {
                // A read straight after this setter may still return the previous speed until the
                // UI thread runs the delegate.
                Threading.Execute.Instance.PostToUiThread(delegate
                                                          {
                                                              _playbackSpeed = value;
                                                              OnPropertyChanged("PlaybackSpeed");
                                                          });
            }
        }

        public PlaybackCamera Camera
        {
            get { return _playbackCamera; }
            set
            {
                _playbackCamera = value;
                OnPropertyChanged("Camera");
            }
        }

        public PlaybackMicrophone Microphone
        {
            get { return _playbackMicrophone; }
            set
            {
                _playbackMicrophone = value;
                OnPropertyChanged("Microphone");
            }
        }
    }
}
