/*
 * Viewer settings shared by the whole process, held in one lazily created instance reached through
 * Intance. It offers bindable flags for aspect ratio, stream statistics, PTZ overlay, playback and
 * menu permissions, plus video size, quick-playback seconds and force flags. Every setter except
 * ForceFlags raises a change notification on the calling thread. Destroy clears the shared
 * reference under the same lock as creation, so the next Intance read builds a fresh object with
 * default values. Code still holding the old object keeps using it and no longer shares changes
 * with new readers.
 */
using System.ComponentModel;
using System;
using Valnebex.Web.Silverlight.Core.WebServices;

namespace Valnebex.Web.Silverlight.Core.DomainModel.Video
{
    public class VideoSettings : NotifyPropertyChangedBase
	{
		/// <summary>
		/// There are 300 seconds in five minutes; this is the default for QuickPlaybackSecondsBack.
		/// </summary>
		private const int FIVE_MINUTES = 300;

		private int _nQuickPlaybackSecondsBack = FIVE_MINUTES;
		private int _nVideoSize = 1;
        private UInt64 _nForceFlags = 0;

        public static readonly string MaintainAspectRatioCookieName = "Valnebex.Web.Silverlight.MaintainAspectRatio";
        public static readonly string DisplayStreamStatisticsCookieName = "Valnebex.Web.Silverlight.DisplayStreamStatistics";
        private bool _bMaintainAspectRatio = true;
        private bool _bDisplayStreamStatistics = false;
        private bool _bOverlayPtzControls = false;
        private bool _bAllowQuickPlaybackOnly = false;
        private bool _bAllowMenuBarControl = true;
        private bool _bAllowPlaybackOnScreenControl = false;

        private static VideoSettings s_Instance = null;

		public static VideoSettings Intance
		{
			get
			{
				// Locking on the type object makes concurrent first reads create only one
				// instance.
				lock (typeof(VideoSettings))
				{
					if (s_Instance == null) s_Instance = new VideoSettings();
					return s_Instance;
				}
			}
		}

        public bool MaintainAspectRatio
        {
            get { return _bMaintainAspectRatio; }
            set
            {
                _bMaintainAspectRatio = value;
                OnPropertyChanged("MaintainAspectRatio");
            }
        }

        public bool DisplayStreamStatistics
        {
            get { return _bDisplayStreamStatistics; }
            set
            {
                _bDisplayStreamStatistics = value;
                OnPropertyChanged("DisplayStreamStatistics");
            }
        }

        public bool OverlayPtzControls
        {
            get { return _bOverlayPtzControls; }
            set
            {
                _bOverlayPtzControls = value;
                OnPropertyChanged("OverlayPtzControls");
            }
        }

		public bool AllowQuickPlaybackOnly
		{
			get { return _bAllowQuickPlaybackOnly; }
			set
			{
				_bAllowQuickPlaybackOnly = value;
				OnPropertyChanged("AllowQuickPlaybackOnly");
			}
		}

		public int QuickPlaybackSecondsBack
		{
			get { return _nQuickPlaybackSecondsBack; }
			set
			{
				_nQuickPlaybackSecondsBack = value;
				OnPropertyChanged("QuickPlaybackSecondsBack");
			}
		}

		public bool AllowMenuBarControl
		{
			get { return _bAllowMenuBarControl; }
			set
			{
				_bAllowMenuBarControl = value;
				OnPropertyChanged("AllowMenuBarControl");
			}
		}

		public bool AllowPlaybackOnScreenControl
		{
			get { return _bAllowPlaybackOnScreenControl; }
			set
			{
				_bAllowPlaybackOnScreenControl = value;
				OnPropertyChanged("AllowPlaybackOnScreenControl");
			}
		}

		public int VideoSize
		{
			get { return _nVideoSize; }
			set
			{
				_nVideoSize = value;
				OnPropertyChanged("VideoSize");
			}
		}

        public UInt64 ForceFlags
        {
            get { return _nForceFlags; }
            set
            {
                // Unlike the other setters, this raises no change notification, so bindings are
                // not told when the flags change.
                _nForceFlags = value;
            }
        }

		public void Destroy()
		{
			lock (typeof(VideoSettings))
			{
				// Only the shared reference is cleared; the old object stays usable by whoever
				// still holds it.
				s_Instance = null;
			}
		}
	}
}
