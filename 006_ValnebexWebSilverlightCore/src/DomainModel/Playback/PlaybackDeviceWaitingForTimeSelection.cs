/*
 * Bindable entry for a device placed in playback before a time is chosen. It keeps a name, a
 * source device and an attached microphone, both typed as object, plus a nullable selected time
 * that stays null until set. Assigning SourceDevice also recomputes IsSourceDeviceLive from the
 * new source. Every setter raises its change notification on the calling thread without comparing
 * values.
 */
using System.ComponentModel;
using System;
using Valnebex.Web.Silverlight.Core.Presentation;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Playback
{
    [DataTemplate("PlaybackTimeSelectionDataTemplate")]
    public class PlaybackDeviceWaitingForTimeSelection: NotifyPropertyChangedBase
    {
        private string _txName = string.Empty;
        private Object _sourceDevice = null;
        private Object _attachedMicrophone = null;
        /// <summary>
        /// Starts true although no source is set yet; it follows the source only once SourceDevice
        /// is assigned.
        /// </summary>
        private bool _isSourceDeviceLive = true;
        private DateTime? _selectedTime;
        
        public string TxName
        {
            get { return _txName; }
            set
            {
                _txName = value;
                OnPropertyChanged("TxName");
            }
        }

        public Object SourceDevice
        {
            get { return _sourceDevice; }
            set
            {
                _sourceDevice = value;
                OnPropertyChanged("SourceDevice");
                // This runs after the SourceDevice notification, so listeners of that event still
                // see the old flag; a null or non-live source gives false.
                IsSourceDeviceLive = _sourceDevice is LiveDevice;
            }
        }

        public bool IsSourceDeviceLive
        {
            get { return _isSourceDeviceLive; }
            set
            {
                _isSourceDeviceLive = value;
                OnPropertyChanged("IsSourceDeviceLive");
            }
        }
        
        public Object AttachedMicrophone
        {
            get { return _attachedMicrophone; }
            set
            {
                _attachedMicrophone = value;
                OnPropertyChanged("AttachedMicrophone");
            }
        }

        public Nullable<DateTime> SelectedTime
        {
            get { return _selectedTime; }
            set
            {
                _selectedTime = value;
                OnPropertyChanged("SelectedTime");
            }
        }
    }
}
