using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;

using ValnebexDotNet;
using ValnebexNet.ManagedUtil;
using ApiWinFormsBase;

namespace ArchivePlayer
{
    /// <summary>
    ///  A user control for displaying multiple playbacks.  On startup it contains a default
    ///  background image however this image is overwritten with the output of each video 
    ///  playback (added through AddPlaybackDevice).  Layout can be changed through the
    ///  NumberOfRectangles property; when setting this property the playbacks are moved
    ///  accordingly and the new layout is drawn.
    /// </summary>
    public class CapVideoArea : System.Windows.Forms.UserControl, IPlaybackController
    {
        /// <summary>
        /// The delegate that is called whenever the current time of the playbacks changes
        /// while they are playing. 
        /// </summary>
        /// <param name="playbackTime">
        /// A <see cref="DateTime"/> containing the earliest of the current time 
        /// for each playback.
        /// </param>
        public delegate void CurrentPlaybackTimeChangedEventHandler(DateTime playbackTime);

        /// <summary>
        /// The delegate that is called whenever a new playback is successfully added,
        /// or an existing playback is removed. 
        /// </summary>
        /// <param name="aDevices">
        /// A list of <see cref="CapDeviceInfo"/> containing the details of the current 
        /// video playbacks.
        /// </param>
        public delegate void PlaybackLayoutChangedEventHandler(List<CapDeviceInfo> aDevices);

        /// <summary>
        /// The delegate that is called whenever a new playback or existing playback
        /// has its playback limits recalculated. 
        /// </summary>
        /// <param name="playbackTime">
        /// A <see cref="TimePair"/> containing the recalculated playback 
        /// limits of all of the current playbacks. 
        /// </param>
        public delegate void PlaybackLimitsChangedEventHandler(TimePair playbackTime);

        /// <summary>
        /// The delegate that is called once an End Of File has been reached on all
        /// playbacks. 
        /// </summary>
        public delegate void PlaybacksStoppedEventHandler();

        #region Members

        /// <summary>
        /// The rectangles gap's size in pixels .
        /// </summary>
        private const int m_cGapBetweenFrames = 1;

        /// <summary>
        /// The maximum number of rectangles (for video playbacks) that can be displayed.
        /// </summary>
        private const int m_cMaxRectangles = 16;

        /// <summary>
        /// The number of display rectangles that existed before the current rectangle value. 
        /// (should be set before changing) .
        /// </summary>
        private uint m_nPrevDisplayedRects;

        /// <summary>
        /// The number of display rectangles that we currently show .
        /// </summary>
        private uint m_nDisplayedRects;

        /// <summary>
        /// The selected rectangle index in the range [0, m_nDisplayedRects-1] or -1 if not selected.
        /// </summary>
        private int m_nSelectedRect;

        /// <summary>
        /// The previous selected rectangle.
        /// </summary>
        private int m_nPrevSelectedRect;

        /// <summary>
        /// The frame width (in pixels).
        /// </summary>
        private int m_nFrameWidth;

        /// <summary>
        /// The logo to display on the panel (full size).
        /// </summary>
        private Bitmap m_LogoFull;

        /// <summary>
        /// The logo to display on the panel (reduced size).
        /// </summary>
        private Bitmap m_LogoSmall;

        /// <summary>
        /// The rectangles that form up the panel.
        /// </summary>
        private Rectangle[] m_aRects;

        /// <summary>
        /// The frame color.
        /// </summary>
        private Color m_FrameColor;

        /// <summary>
        /// The selected rectangle color.
        /// </summary>
        private Color m_SelectedColor;

        /// <summary>
        /// The recorder used to open the playbacks
        /// </summary>
        private CvnRecorder2 m_Recorder;

        /// <summary>
        /// The Debug entity for logging messages
        /// </summary>
        private MQS_DebugEntity m_DebugEntity;

        /// <summary>
        /// The Logger for logging trace and error messages
        /// </summary>
        private Logger m_Logger;

        /// <summary>
        /// The interface used to start and stop the wait animation.
        /// </summary>
        private IWaitAnimation m_waitAnimationInterface;

        /// <summary>
        /// Holds any commands (requests) which need to be executed, in the right order.
        /// </summary>
        private Queue<CapVideoAreaRequest> m_RequestsQueue;

		/// <summary>
		/// An object to manage the settings of a CqwTextBlock.
		/// </summary>
		private CqwBookmarkTextManager				m_BookmarkTextManager;

		/// <summary>
		/// An object to initialise the Winforms Base API (through the CqwApiTldr API).
		/// </summary>
		private CqwLoader							m_WinformsBaseLoader;

        /// <summary>
        /// Record sets to record bookmarks for the playbacks.
        /// </summary>
        private CvnBookmarkRecordSet[] m_aBookmarkRecordSet;

        /// <summary>
        /// The callback that was sent in RequestTerminate(), if applicable.
        /// </summary>
        private ReplyCbk<MqsResult> m_TerminateCallback;

        /// <summary>
        /// Set to true once termination is begun, after this no more video output can be
        /// displayed.
        /// </summary>
        private bool m_bTerminating;

        /// <summary>
        /// Set to true when the display area is locked, i.e. selection/maximising 
        /// should not occur.
        /// </summary>
        private bool m_bLocked;

        /// <summary>
        /// Set to true when the display area should display any authentication
        /// information it has received.
        /// </summary>
        private bool m_bShowAuthentication;

        #region Playback Management
        /// <summary>
        /// Internal structures that store playback information.
        /// </summary>
        private class VideoAreaItem
        {
            public CapDeviceInfo deviceInfo;
            public CapVideoWindow videoWindow;
        }
        private class PlaybackItem : VideoAreaItem
        {
            public uint nID;
            public IPAddress dbSiteIp;
            public MqsSiteType dbSiteType;
            public MqsSiteID dbSiteId;
            public MqsDBInformation dbInfo;
        }
        /// <summary>
        /// A list of the various playbacks being managed by this control.
        /// </summary>
        private List<VideoAreaItem> m_VideoAreaItems;

        /// <summary>
        /// The CvnPlaybackGroup object which actually does most of the user requested
        /// playback actions.
        /// </summary>
        private CvnPlaybackGroup m_PlaybackGroup;

        /// <summary>
        /// The starting time of the playback on all video areas. 
        /// </summary>
        private DateTime? m_StartTime;

        /// <summary>
        /// The ending time of the playback on all video areas. 
        /// </summary>
        private DateTime? m_EndTime;

        /// <summary>
        /// The play step of the playbacks, 0 if they are not playing.
        /// </summary>
        private int m_nCurrentPlayStep;

        /// <summary>
        /// The play speed of the playbacks.
        /// 0 is real time, non-zero is a percentage of real time.
        /// </summary>
        private uint m_nCurrentPlaySpeed;

        /// <summary>
        /// The approximate time of the last playback frame that was displayed.
        /// </summary>
        private DateTime m_LastPlaybackFrameTime;
        #endregion

        /// <summary>
        /// The event that is triggered when a new playback is successfully added, or
        /// an existing playback is removed.
        /// </summary>
        public event PlaybackLayoutChangedEventHandler PlaybackLayoutChanged;

        /// <summary>
        /// The event that is triggered when a new playback or existing playback has
        /// its playback limits recalculated.
        /// </summary>
        public event PlaybackLimitsChangedEventHandler PlaybackLimitsChanged;

        /// <summary>
        /// The event that is triggered whenever the current time of the playbacks
        /// changes while they are playing. 
        /// </summary>
        public event CurrentPlaybackTimeChangedEventHandler PlaybackTimeChanged;

        /// <summary>
        /// The event that is triggered once an End of File has been reached on all
        /// playbacks. 
        /// </summary>
        public event PlaybacksStoppedEventHandler PlaybacksStopped;

		/// <summary>
		/// Holds the settings to use when rendering the bookmarks.
		/// </summary>
		private string bkrsettingsxmlField;
		/// <summary>
		/// Toggle displaying enabling/disabling the text overlay.
		/// </summary>
		private bool displaybookmarktextField;
		/// <summary>
		/// Toggle displaying enabling/disabling the border that surrounds the text overlay.
		/// </summary>
		private bool displaybookmarktextborderField;
		#endregion

		#region Public Properties
		/// <summary>
		/// A string containing the settings to use while rendering bookmarks.
		/// </summary>
        public string BookmarkSettingsXml
        {
            get { return this.bkrsettingsxmlField; }
            set { this.bkrsettingsxmlField = value; }
        }

		/// <summary>
		/// A boolean to enable and disable displaying bookmark text.
		/// </summary>
        public bool DisplayBookmarkText
        {
            get
            {
                return this.displaybookmarktextField;
            }
            set
            {
                this.displaybookmarktextField = value;
            }
        }

		/// <summary>
		/// A boolean to enable and disable displaying the border around each piece of bookmark text.
		/// </summary>
        public bool DisplayBookmarkTextBorder
        {
            get
            {
                return this.displaybookmarktextborderField;
            }
            set
            {
                this.displaybookmarktextborderField = value;
            }
        }

        /// <summary>
        /// Whether we should Show or Hide any Authentication was received with the
        /// current playback, in the toolbar in the top right of the relevant window.
        /// </summary>
        public bool ShowAuthentication
        {
            get
            {
                return m_bShowAuthentication;
            }
            set
            {
                if (m_bShowAuthentication != value)
                {
                    m_bShowAuthentication = value;

                    // Redraw the Playback Icons to Show/Hide Authentication as appropriate.
                    foreach (VideoAreaItem videoAreaItem in m_VideoAreaItems)
                    {
                        PlaybackItem playbackItem = videoAreaItem as PlaybackItem;
                        if (playbackItem != null)
                        {
                            DrawPlaybackIcons(playbackItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The number of rectangles (for video playbacks) currently displayed.
        /// </summary>
        public uint NumberOfRectangles
        {
            get
            {
                return m_nDisplayedRects;
            }
            set
            {
                if (m_nDisplayedRects == value)
                    return;
                // The old count is kept so that leaving single-rectangle mode can return to it.
                m_nPrevDisplayedRects = m_nDisplayedRects;
                ChangeLayout(value);
            }
        }

        #endregion // Public Properties

        #region Constructor

        /// <summary>
        /// The constructor.
        /// </summary>
        public CapVideoArea(CvnRecorder2 recorder,
                            IWaitAnimation waitAnimation,
                            MQS_DebugStream debugStream)
        {
            InitializeComponent();

            m_Recorder = recorder;
            m_waitAnimationInterface = waitAnimation;

            // Initiialize display parameters
            m_nDisplayedRects = 4;
            m_nPrevDisplayedRects = 4;
            m_nSelectedRect = m_nPrevSelectedRect = 0;
            m_aRects = new Rectangle[m_cMaxRectangles];
            m_FrameColor = Color.FromArgb(100, 100, 100); // gray
            m_SelectedColor = Color.FromArgb(255, 0, 150); // magenta

            // Create the video window list
            m_VideoAreaItems = new List<VideoAreaItem>();

			// Initialise the frame resources (this function contains relative paths).
			m_LogoFull = new Bitmap(System.IO.Path.Combine("..", "resources", "VideoAreaLogo1.bmp"));
			m_LogoSmall = new Bitmap(System.IO.Path.Combine("..", "resources", "VideoAreaLogo16.bmp"));

            m_RequestsQueue = new Queue<CapVideoAreaRequest>();

			// Initialize a bookmark text manager.
			m_WinformsBaseLoader = CqwLoader.GetInstance("ArchivePlayer");
			m_BookmarkTextManager = new CqwBookmarkTextManager();

			// Setup an event to clear obsolete text areas for a given rect.
			m_BookmarkTextManager.OnRequestClearRectText += new CqwBookmarkTextManager.RequestClearRectTextEventHandlder(OnRequestClearBookmarkRectText);

            m_aBookmarkRecordSet = new CvnBookmarkRecordSet[m_cMaxRectangles];

            m_bTerminating = false;
            m_TerminateCallback = null;

            m_nCurrentPlayStep = 0;
            m_nCurrentPlaySpeed = 0;
            m_LastPlaybackFrameTime = DateTime.MinValue;

            m_DebugEntity = new MQS_DebugEntity();
            // Debug output goes to the stream only when one is given.
            if (debugStream != null)
                m_DebugEntity.Initialize(debugStream, (uint)MQS_DEBUG_BITS.MQS_DEBUG_BIT_ARC_PLAY_INTERNAL, this, null);
            m_Logger = new Logger();
        }

        #endregion // Constructor

        #region Public Methods

        /// <summary>
        /// This method should be called to add a playback.
        /// </summary>
        /// <param name="devInfo">
        /// Information about the device to add playback for.
        /// </param>
        /// <param name="AssistantSiteIp">
        /// IP Address of the site running the assistant.
        /// </param>
        /// <param name="AssistantSiteType">
        /// MQS site type of the site running the assistant.
        /// </param>
        /// <param name="AssistantSiteId">
        /// ID of the site running the assistant.
        /// </param>
        /// <param name="dbInfo">
        /// Database header information.
        /// </param>
        public MqsResult AddPlaybackDevice(CapDeviceInfo devInfo,
                                           IPAddress AssistantSiteIp, MqsSiteType AssistantSiteType,
                                           MqsSiteID AssistantSiteId, MqsDBInformation dbInfo)
        {
            return AddPlaybackDevice(devInfo, AssistantSiteIp, AssistantSiteType,
                                     AssistantSiteId, dbInfo, true);
        }

        /// <summary>
        /// This method should be called to add multiple playbacks at once, this is more
        /// efficient when multiple sites are required as it uses less CPU time.
        /// </summary>
        /// <param name="devices">
        /// List of devices to add playbacks for.
        /// </param>
        /// <param name="AssistantSiteIp">
        /// IP Address of the site running the assistant.
        /// </param>
        /// <param name="AssistantSiteType">
        /// MQS site type of the site running the assistant.
        /// </param>
        /// <param name="AssistantSiteId">
        /// ID of the site running the assistant.
        /// </param>
        /// <param name="dbInfo">
        /// Database header information.
        /// </param>
        public MqsResult AddPlaybackDevices(List<CapDeviceInfo> devices, IPAddress AssistantSiteIp,
                                            MqsSiteType AssistantSiteType, MqsSiteID AssistantSiteId,
                                            MqsDBInformation dbInfo)
        {
            // Work out how many video playbacks we need to accomodate, and set layout accordingly
            int nNumVideos = 0;
            foreach (CapDeviceInfo info in devices)
            {
                CapDeviceInfo devInfo = info;
                if (devInfo.DeviceAddress.deviceAddress.deviceType == MqsDeviceType.MQS_DEVICE_TYPE_VIDEO)
                    nNumVideos++;
            }
            // Picks the smallest supported layout that holds every video device. Audio devices
            // take no rectangle. For example, 5 or 6 videos give 6 rectangles, 7 videos give 9,
            // and 10 or more give 16. Beyond 16 the extra devices get no rectangle, and
            // AddPlaybackDevice shows a message for them.
            if (nNumVideos > 9)
                NumberOfRectangles = 16;
            else if (nNumVideos > 6)
                NumberOfRectangles = 9;
            else if (nNumVideos > 4)
                NumberOfRectangles = 6;
            else if (nNumVideos > 1)
                NumberOfRectangles = 4;
            else
                NumberOfRectangles = 1;

            // Set up the playback items in our list
            foreach (CapDeviceInfo info in devices)
            {
                CapDeviceInfo devInfo = info;
                // Devices are added without activation so that one activate request covers all of
                // them. This replaces one activate per device.
                AddPlaybackDevice(devInfo, AssistantSiteIp, AssistantSiteType,
                                  AssistantSiteId, dbInfo, false);
            }

            // A single activation for the whole group, followed by bookmark record sets for every
            // rectangle that now has a window.
            CapVideoAreaRequest request = new CapVideoAreaRequestActivatePlaybacks();
            m_RequestsQueue.Enqueue(request);

            AddActivateBookmarkRecordSetRequests();

            if (ProccessRequests())
            {
                StartWaitAnimation();
                return MqsResult.MQS_RESULT_OK;
            }

            // A failure is returned when the activation request could not be sent.
            return MqsResult.MQS_RESULT_FAILURE;
        }

        /// <summary>
        /// Internal method for adding playback devices.
        /// </summary>
        private MqsResult AddPlaybackDevice(CapDeviceInfo devInfo, IPAddress AssistantSiteIp,
                                            MqsSiteType AssistantSiteType, MqsSiteID AssistantSiteId,
                                            MqsDBInformation dbInfo, bool bActivate)
        {
            if (m_bTerminating)
                return MqsResult.MQS_RESULT_ALREADY_TERMINATING;
            if (m_PlaybackGroup == null)
                CreatePlaybackGroup();

            PlaybackItem playbackItem = new PlaybackItem();
            playbackItem.deviceInfo = devInfo;
            playbackItem.nID = GeneratePlaybackID();
            playbackItem.dbSiteIp = AssistantSiteIp;
            playbackItem.dbSiteType = AssistantSiteType;
            playbackItem.dbSiteId = AssistantSiteId;
            playbackItem.dbInfo = dbInfo;

            CapVideoWindow videoWindow = null;
            if (devInfo.DeviceAddress.deviceAddress.deviceType == MqsDeviceType.MQS_DEVICE_TYPE_VIDEO)
            {
                // Only rectangles below the current layout count are searched. With 4 rectangles
                // and 4 windows already present, a fifth video gets -1 and the message.
                int nRect = FindVacantRect();
                if (nRect == -1)
                {
					string sMessage = String.Format("Number of cameras doesn't match display mode." +
							                        "{0}Please change the display mode in order to display" +
							                        "{0}more cameras.",
													Environment.NewLine);
					((Action)(() => CapMessageBox.Show(sMessage, "Archive Player", System.Windows.MessageBoxButton.OK)))();
					return MqsResult.MQS_RESULT_FAILURE;
                }

                videoWindow = AddVideoWindow(nRect);

                Rectangle renderRectangle = videoWindow.ClientRectangle;
                MqsWinRect drawingRect = new MqsWinRect(renderRectangle.Left, renderRectangle.Top,
                                                        renderRectangle.Right, renderRectangle.Bottom);
                // The renderer draws into the window's handle, using its client rectangle as the
                // target. This is why the window must already be sized and in Controls before this
                // call.
                if (!m_PlaybackGroup.AddVideoPlayback(playbackItem.nID, AssistantSiteIp,
                                                      AssistantSiteType, AssistantSiteId,
                                                      dbInfo, devInfo.DeviceAddress.deviceAddress,
                                                      m_LastPlaybackFrameTime, videoWindow.Handle,
                                                      drawingRect))
                {
                    Controls.Remove(videoWindow);
                    return MqsResult.MQS_RESULT_FAILURE;
                }
                videoWindow.SetCaption(string.Format("{0} - {1}",
                                                     devInfo.SiteAddress.name,
                                                     devInfo.DeviceAddress.name));
                // Step 0 and speed 0 show the window as not playing until a start request sets a
                // speed.
                videoWindow.DrawPlaybackSpeed(0, 0);

                playbackItem.videoWindow = videoWindow;
            }
            else if (devInfo.DeviceAddress.deviceAddress.deviceType == MqsDeviceType.MQS_DEVICE_TYPE_AUDIO)
            {
                if (!m_PlaybackGroup.AddAudioPlayback(playbackItem.nID, AssistantSiteIp,
                                                      AssistantSiteType, AssistantSiteId,
                                                      dbInfo, devInfo.DeviceAddress.deviceAddress,
                                                      m_LastPlaybackFrameTime))
                {
                    return MqsResult.MQS_RESULT_FAILURE;
                }
            }
            this.m_VideoAreaItems.Add(playbackItem);

            if (bActivate == false)
                return MqsResult.MQS_RESULT_OK;

            CapVideoAreaRequest activatePlaybacks = new CapVideoAreaRequestActivatePlaybacks();

            // While playing, the group is stopped before the set of playbacks changes. It is then
            // restarted with the remembered step and speed, so the new playback joins in step with
            // the others.
            if (m_PlaybackGroup.IsPlayingNow())
            {
                CapVideoAreaRequest stopPlay = new CapVideoAreaRequestStopPlay();
                m_RequestsQueue.Enqueue(stopPlay);

                m_RequestsQueue.Enqueue(activatePlaybacks);

                // Bookmark record set activation is queued after playback activation. Its handler
                // reads the playback's data, which needs the playback to exist in the group. It
                // also finds rectangles by their video window, which was added to Controls above.
                AddActivateBookmarkRecordSetRequests();

                CapVideoAreaRequest startPlay =
                    new CapVideoAreaRequestStartPlay(m_nCurrentPlayStep, m_nCurrentPlaySpeed,
                                                     true, false);
                m_RequestsQueue.Enqueue(startPlay);
            }
            else
            {
                m_RequestsQueue.Enqueue(activatePlaybacks);

                AddActivateBookmarkRecordSetRequests();
            }

            // On failure the item and its window are undone. A later FindVacantRect can then reuse
            // the rectangle, and FindPlaybackItem will not return a half-added item.
            if (ProccessRequests() == false)
            {
                this.m_VideoAreaItems.Remove(playbackItem);
                if (videoWindow != null)
                    Controls.Remove(videoWindow);
                return MqsResult.MQS_RESULT_FAILURE;
            }

            StartWaitAnimation();

            return MqsResult.MQS_RESULT_OK;
        }

        /// <summary>
        /// This method should be called to remove a playback.
        /// </summary>
        /// <param name="devInfo">
        /// Information about the device to remove playback for.
        /// </param>
        /// <returns>
        /// Success or fail (also returns fail when used before any call to AddPlayback).
        /// </returns>
        public MqsResult RemovePlaybackDevice(CapDeviceInfo devInfo)
        {
            if (m_bTerminating)
                return MqsResult.MQS_RESULT_ALREADY_TERMINATING;

            PlaybackItem playbackItem = FindPlaybackItem(devInfo);
            if (playbackItem == null)
                return MqsResult.MQS_RESULT_FAILURE;

            MqsResult eResult = MqsResult.MQS_RESULT_FAILURE;

            // The window leaves Controls before the deactivate requests are built. This matters
            // because AddDeactivateBookmarkRecordSetRequests only picks rectangles whose
            // FindVideoWindow is now null.
            if (playbackItem.videoWindow != null)
                Controls.Remove(playbackItem.videoWindow);

            List<uint> playbacksToRemove = new List<uint>();
            playbacksToRemove.Add(playbackItem.nID);
            CapVideoAreaRequest removePlaybacks =
                new CapVideoAreaRequestRemoveActivePlaybacks(playbacksToRemove);

            if (m_PlaybackGroup.IsPlayingNow())
            {
                CapVideoAreaRequest stopPlay = new CapVideoAreaRequestStopPlay();
                m_RequestsQueue.Enqueue(stopPlay);

                // Bookmark record sets for the now-empty rectangle are deactivated before the
                // playback itself is removed. The restart request is queued last, so playing
                // resumes without the removed device.
                AddDeactivateBookmarkRecordSetRequests();

                m_RequestsQueue.Enqueue(removePlaybacks);

                CapVideoAreaRequest startPlay =
                    new CapVideoAreaRequestStartPlay(m_nCurrentPlayStep, m_nCurrentPlaySpeed,
                                                     true, false);
                m_RequestsQueue.Enqueue(startPlay);
            }
            else
            {
                AddDeactivateBookmarkRecordSetRequests();

                m_RequestsQueue.Enqueue(removePlaybacks);
            }

            if (ProccessRequests())
            {
                StartWaitAnimation();
                eResult = MqsResult.MQS_RESULT_OK;
            }

            // The item is dropped from the list even when the requests failed. The window was
            // already removed above, so the display no longer shows the device either way.
            this.m_VideoAreaItems.Remove(playbackItem);

            return eResult;
        }

        /// <summary>
        /// This method request each playback to get the next frame and display it.
        /// </summary>
        public MqsResult RequestGetNextFrame()
        {
            if (m_PlaybackGroup == null)
                return MqsResult.MQS_RESULT_FAILURE;

            if (m_bTerminating)
                return MqsResult.MQS_RESULT_ALREADY_TERMINATING;

            CapVideoAreaRequest request =
                new CapVideoAreaRequestMovePlaybacks(MqsMoveType.MQS_MOVE_FORWARD_1);
            m_RequestsQueue.Enqueue(request);

            if (ProccessRequests())
            {
                StartWaitAnimation();
                return MqsResult.MQS_RESULT_OK;
            }

            return MqsResult.MQS_RESULT_FAILURE;
        }

        /// <summary>
        /// This method request each playback to get the previous frame and display it.
        /// </summary>
        public MqsResult RequestGetPreviousFrame()
        {
            if (m_PlaybackGroup == null)
                return MqsResult.MQS_RESULT_FAILURE;

            if (m_bTerminating)
                return MqsResult.MQS_RESULT_ALREADY_TERMINATING;

            CapVideoAreaRequest request =
                new CapVideoAreaRequestMovePlaybacks(MqsMoveType.MQS_MOVE_BACKWARD_1);
            m_RequestsQueue.Enqueue(request);

            if (ProccessRequests())
            {
                StartWaitAnimation();
                return MqsResult.MQS_RESULT_OK;
            }

            return MqsResult.MQS_RESULT_FAILURE;
        }

        /// <summary>
        /// This method starts all the playbacks to play.
        /// </summary>
        /// <param name="nPlayStep">
        /// Play step: 1 or -1.
        /// </param>
        /// <param name="nSpeedPercent">
        /// 0 for fastest speed or a percentage value of how fast.
        /// </param>
        public MqsResult RequestPlay(int nPlayStep, uint nSpeedPercent)
        {
            if (m_PlaybackGroup == null)
                return MqsResult.MQS_RESULT_FAILURE;
            if (m_bTerminating)
                return MqsResult.MQS_RESULT_ALREADY_TERMINATING;

            if (m_PlaybackGroup.IsPlayingNow())
            {
                CapVideoAreaRequest stopPlay = new CapVideoAreaRequestStopPlay();
                m_RequestsQueue.Enqueue(stopPlay);
            }

            CapVideoAreaRequest startPlay =
                new CapVideoAreaRequestStartPlay(nPlayStep, nSpeedPercent, true, false);
            m_RequestsQueue.Enqueue(startPlay);

            if (ProccessRequests())
            {
                // Step and speed are remembered only after the requests were sent. Later restarts
                // and the speed display use them.
                m_nCurrentPlayStep = nPlayStep;
                m_nCurrentPlaySpeed = nSpeedPercent;

                StartWaitAnimation();
                return MqsResult.MQS_RESULT_OK;
            }

            return MqsResult.MQS_RESULT_FAILURE;
        }

        /// <summary>
        /// This method stops all the playbacks if they are already playing.
        /// </summary>
        public MqsResult RequestStopPlay()
        {
            if (m_PlaybackGroup == null)
                return MqsResult.MQS_RESULT_FAILURE;
            if (m_bTerminating)
                return MqsResult.MQS_RESULT_ALREADY_TERMINATING;

            CapVideoAreaRequest request = new CapVideoAreaRequestStopPlay();
            m_RequestsQueue.Enqueue(request);

            if (ProccessRequests())
            {
                StartWaitAnimation();
                return MqsResult.MQS_RESULT_OK;
            }

            return MqsResult.MQS_RESULT_FAILURE;
        }

        /// <summary>
        /// Moves each playbacks to a specific time. 
        /// </summary>
        /// <param name="time">
        /// The time to go to.
        /// </param>
        public MqsResult RequestMovePlaybackToTime(DateTime time)
        {
            if (m_PlaybackGroup == null)
                return MqsResult.MQS_RESULT_FAILURE;
            if (m_bTerminating)
                return MqsResult.MQS_RESULT_ALREADY_TERMINATING;

            if (m_PlaybackGroup.IsPlayingNow())
            {
                CapVideoAreaRequest stopPlay = new CapVideoAreaRequestStopPlay();
                m_RequestsQueue.Enqueue(stopPlay);

                CapVideoAreaRequest movePlaybacksToTime =
                    new CapVideoAreaRequestMovePlaybacksToTime(time);
                m_RequestsQueue.Enqueue(movePlaybacksToTime);

                CapVideoAreaRequest startPlay =
                    new CapVideoAreaRequestStartPlay(m_nCurrentPlayStep, m_nCurrentPlaySpeed,
                                                     true, false);
                m_RequestsQueue.Enqueue(startPlay);
            }
            else
            {
                CapVideoAreaRequest movePlaybacksToTime = new CapVideoAreaRequestMovePlaybacksToTime(time);
                m_RequestsQueue.Enqueue(movePlaybacksToTime);
            }

            if (ProccessRequests())
            {
                StartWaitAnimation();
                return MqsResult.MQS_RESULT_OK;
            }
            return MqsResult.MQS_RESULT_FAILURE;
        }

        /// <summary>
        /// Deactivates all current Playbacks and BookmarkRecordSets
        /// </summary>
        /// <param name="callback">
        /// The reply callback. Called when termination is complete.
        /// </param>
        public MqsResult RequestTerminate(ReplyCbk<MqsResult> callback)
        {
            if (m_bTerminating)
                return MqsResult.MQS_RESULT_TERMINATION_IN_PROGRESS;
            if (m_PlaybackGroup == null)
                return MqsResult.MQS_RESULT_COMPLETED_IMMEDIATELY;

            // Set before anything else. It makes later public requests and queued frame events
            // return early, and it lets HandleReply call the callback once the queue drains.
            m_bTerminating = true;
            m_TerminateCallback = callback;

            // All video windows are removed at once, so no further output is drawn into them.
            this.Controls.Clear();

            bool bProcessRequests = false;

            // Deactivate the recordset(s)
            for (int i = 0; i < m_aBookmarkRecordSet.Length; ++i)
            {
                if (m_aBookmarkRecordSet[i] != null)
                {
                    CapVideoAreaRequest request = new CapVideoAreaRequestDeactivateBookmarksRecordSet();
                    ((CapVideoAreaRequestDeactivateBookmarksRecordSet)request).Rect = i;
                    m_RequestsQueue.Enqueue(request);
                    bProcessRequests = true;
                }
            }

            List<uint> aPlaybackIDs = m_PlaybackGroup.GetPlaybackIDs();
            if (aPlaybackIDs.Count > 0)
            {
                CapVideoAreaRequest request = new CapVideoAreaRequestDeactivatePlaybacks();
                m_RequestsQueue.Enqueue(request);
                bProcessRequests = true;
            }
            else
            {
                // With no playbacks to deactivate, the group is released immediately, without
                // waiting for a reply.
                m_PlaybackGroup.Dispose();
                m_PlaybackGroup = null;
            }

            if (bProcessRequests)
            {
                // OK means a reply is pending and the callback will come later. Otherwise the
                // caller gets COMPLETED_IMMEDIATELY, and the callback is still invoked if a reply
                // later empties the queue.
                if (ProccessRequests())
                    return MqsResult.MQS_RESULT_OK;
            }
            return MqsResult.MQS_RESULT_COMPLETED_IMMEDIATELY;
        }

        public bool IsPlaybackActivated()
        {
            if (m_PlaybackGroup == null)
                return false;
            List<uint> aPlaybackIDs = m_PlaybackGroup.GetPlaybackIDs();
            if (aPlaybackIDs == null || aPlaybackIDs.Count == 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Locks the control to stop mouse interaction.
        /// </summary>
        public void Lock()
        {
            m_bLocked = true;
        }

        /// <summary>
        /// Unlocks the control to allow mouse interaction
        /// </summary>
        public void Unlock()
        {
            m_bLocked = false;
        }

        #endregion

        #region WinForms Control Event Handlers

        /// <summary>
        /// Overriden - Performs necessary actions on resizing
        /// </summary>
        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            // Calculate the rectangles
            CalcRects();

            // Re-set the bounds for each video window
            foreach (CapVideoWindow videoWindow in Controls)
            {
                // adjust position and size of the windows
                if (m_nDisplayedRects == 1)
                    videoWindow.Bounds = GetRectContent(0);
                else
                    videoWindow.Bounds = GetRectContent(videoWindow.Rectangle);
            }
            // Bookmark text is laid out against window sizes, so it is redrawn after the windows
            // are resized.
            UpdateBookmarkRects();
        }

        /// <summary>
        /// Overriden - Paint the control's background.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            // Draw the background and borders for each visible rectangle
            for (long i = 0; i < m_nDisplayedRects; ++i)
            {
                    // Only cells in the current layout get a frame and background. Video windows
                    // cover their content areas.
                    DrawRect((int)i, e.Graphics);
            }
        }

        /// <summary>
        /// Occurs when the mouse pointer is clicked within the display.
        /// Used to select individual display areas
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (e.Button == MouseButtons.Left)
                HandleMouseClick(e.Location);
            else if (e.Button == MouseButtons.Middle)
            {
                // A middle click zooms the selected window at the click point, with a delta of 0.
                // Nothing happens when nothing is selected.
                int nRect = m_nSelectedRect;
                CapVideoWindow videoWindow = FindVideoWindow(nRect);
                if (videoWindow != null)
                {
                    Point ptScreen = videoWindow.PointToScreen(e.Location);
                    Point ptClient = this.PointToClient(ptScreen);
                    HandleMouseWheel(videoWindow, ptClient, e.Delta);
                }
            }
        }

        /// <summary>
        /// Occurs when the mouse pointer is double-clicked within the control. 
        /// Switches between maximize/restore current display area.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (e.Button != MouseButtons.Left)
                return;
            HandleMouseDoubleClick(e.Location);
        }

        /// <summary>
        /// Zooms in and out on the playback under the mouse.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // The wheel always zooms the selected window, not the one under the pointer.
            int nRect = m_nSelectedRect;
            CapVideoWindow videoWindow = FindVideoWindow(nRect);
            if (videoWindow != null)
            {
                HandleMouseWheel(videoWindow, e.Location, e.Delta);
            }
        }
        #endregion

        #region Drawing Helper Methods

        /// <summary>
        /// Changes the layout of the video outputs to the new number of rectangles by
        /// either closing or re-opening  the necessary playback windows and notifying
        /// CvnPlaybackGroup about the change in size.
        /// </summary>
        /// <param name="nRectangles">
        /// The number of rectangles, must be 1, 4, 6, 9 or 16
        /// </param>
        private void ChangeLayout(uint nRectangles)
        {
            bool bDisplayed = false;
            // Becomes true only if at least one hidden playback was added back to the group.
            bool bVideoWindowsAdded = false;

            // Items currently displayed that must now be moved off the player
            List<PlaybackItem> playbacksToDeactivate = new List<PlaybackItem>();
            // Items not displayed that must now be moved onto the player
            List<PlaybackItem> playbacksToActivate = new List<PlaybackItem>();

            if (m_PlaybackGroup == null)
                CreatePlaybackGroup();

            // The new count is stored before CalcRects and the visibility loop, because both of
            // them read it.
            m_nDisplayedRects = nRectangles;

            CalcRects();

            // For each rectangle that could be displayed, work out if it should be and
            // whether it was before.  If it currently has a window, find the associated
            // playback item and check to see if it needs to be added or removed from the
            // playback group.
            for (int i = 0; i < m_cMaxRectangles; ++i)
            {
                CapVideoWindow videoWindow = FindVideoWindow(i);
                if (videoWindow != null)
                {
                    bDisplayed = false;
                    
                    // In single-rectangle mode only the selected window stays visible, stretched
                    // over rectangle 0. Otherwise every window whose index is below the count is
                    // shown. For example, going from 9 to 4 hides the windows in rectangles 4 to
                    // 8.
                    if (m_nDisplayedRects == 1)
                    {
                        // A selection of -1 shows nothing in single mode, because no window has
                        // that index.
                        if (m_nSelectedRect >= 0 && (uint)m_nSelectedRect == i)
                            bDisplayed = true;
                    }
                    else {
                        if (i < m_nDisplayedRects)
                            bDisplayed = true;
                    }

                    if (bDisplayed)
                    {
                        // Only a window changing from hidden to visible needs its playback
                        // re-added. A window that was already visible is still in the group.
                        if (videoWindow.Visible == false)
                        {
                            PlaybackItem playbackItem = FindPlaybackItem(videoWindow);
                            if (playbackItem != null)
                            {
                                playbacksToActivate.Add(playbackItem);
                            }
                        }
                        videoWindow.Visible = true;
                        videoWindow.BackColor = Color.Black;
                        videoWindow.Invalidate();

                        if (m_nDisplayedRects == 1)
                            videoWindow.Bounds = GetRectContent(0);
                        else
                            videoWindow.Bounds = GetRectContent(i);
                    }
                    else
                    {
                        // Only a window changing from visible to hidden leaves the group. Hidden
                        // windows stay in Controls and keep their rectangle index, so they come
                        // back when the layout grows again.
                        if (videoWindow.Visible == true)
                        {
                            PlaybackItem playbackItem = FindPlaybackItem(videoWindow);
                            if (playbackItem != null)
                            {
                                playbacksToDeactivate.Add(playbackItem);
                            }
                        }
                        videoWindow.Visible = false;
                    }
                }
            }

            // If there were any video windows to close then deactivate them first
            if (playbacksToDeactivate.Count > 0)
            {
                List<uint> aPlaybackIDs = new List<uint>();
                foreach (PlaybackItem playbackItem in playbacksToDeactivate)
                    aPlaybackIDs.Add(playbackItem.nID);
                CapVideoAreaRequest request =
                    new CapVideoAreaRequestRemoveActivePlaybacks(aPlaybackIDs);

                AddDeactivateBookmarkRecordSetRequests();

                m_RequestsQueue.Enqueue(request);
            }
            // If there were any new windows to open then do so and add them ready for
            // reactivation
            if (playbacksToActivate.Count > 0)
            {
                foreach (PlaybackItem playbackItem in playbacksToActivate)
                {
                    Rectangle renderRectangle = playbackItem.videoWindow.ClientRectangle;
                    MqsWinRect drawingRect = new MqsWinRect(renderRectangle.Left, renderRectangle.Top,
                                                            renderRectangle.Right, renderRectangle.Bottom);

                    if (m_PlaybackGroup.AddVideoPlayback(playbackItem.nID,
                                                         playbackItem.dbSiteIp,
                                                         playbackItem.dbSiteType,
                                                         playbackItem.dbSiteId,
                                                         playbackItem.dbInfo,
                                                         playbackItem.deviceInfo.DeviceAddress.deviceAddress,
                                                         m_LastPlaybackFrameTime,
                                                         playbackItem.videoWindow.Handle,
                                                         drawingRect) == false)
                    {
                        // A playback that cannot be re-added is dropped entirely, together with
                        // its window, rather than kept hidden.
                        this.m_VideoAreaItems.Remove(playbackItem);
                        Controls.Remove(playbackItem.videoWindow);
                        continue;
                    }
                    bVideoWindowsAdded = true;

                    // Asks for the last frame to be redrawn, so the shown window does not stay
                    // black until the next frame arrives.
                    m_PlaybackGroup.AskRefreshPlaybackVideoOutput(playbackItem.nID);
                }

                // Re-activate the playbacks
                if (bVideoWindowsAdded == true)
                {
                    CapVideoAreaRequest request = new CapVideoAreaRequestActivatePlaybacks();

                    if (m_PlaybackGroup.IsPlayingNow())
                    {
                        CapVideoAreaRequest stopPlay = new CapVideoAreaRequestStopPlay();
                        m_RequestsQueue.Enqueue(stopPlay);

                        m_RequestsQueue.Enqueue(request);

                        AddActivateBookmarkRecordSetRequests();

                        CapVideoAreaRequest startPlay =
                            new CapVideoAreaRequestStartPlay(m_nCurrentPlayStep,
                                                             m_nCurrentPlaySpeed,
                                                             true, false);
                        m_RequestsQueue.Enqueue(startPlay);
                    }
                    else
                    {
                        m_RequestsQueue.Enqueue(request);

                        AddActivateBookmarkRecordSetRequests();
                    }
                }
            }

            // Every rectangle has moved or resized, so all outputs are redrawn regardless of which
            // requests were queued.
            m_PlaybackGroup.AskRefreshVideoOutputs();

            Invalidate();

            if (ProccessRequests())
                StartWaitAnimation();
        }

        /// <summary>
        /// Calculate the positions of the rectangles.
        /// </summary>
        private void CalcRects()
        {
            // Lays out the rectangles for the current count inside the control, minus an 8 pixel
            // margin. For example, an 808x608 control gives 800x600. With 4 rectangles each one is
            // 400x300, and with 16 each one is 200x150. Only the first m_nDisplayedRects entries
            // are set; the rest keep old values.
            Point pt = new Point(0, 0);

            // account for the margin
            int nWidth = this.Width - 8;
            int nHeight = this.Height - 8;

            int nRectWidth = 0;
            int nRectHeight = 0;
            switch (m_nDisplayedRects)
            {
                case 1:
                    m_nFrameWidth = 4;
                    nRectWidth = nWidth;
                    nRectHeight = nHeight;
                    break;
                case 4:
                    m_nFrameWidth = 3;
                    nRectWidth = nWidth / 2;
                    nRectHeight = nHeight / 2;
                    break;
                case 6:
                    m_nFrameWidth = 2;
                    nRectWidth = nWidth / 3;
                    nRectHeight = nHeight / 3;
                    break;
                // Nine rectangles use a 3x3 grid of cells, each a third of the width and height.
                case 9:
                    m_nFrameWidth = 2;
                    nRectWidth = nWidth / 3;
                    nRectHeight = nHeight / 3;
                    break;
                // Any count other than 1, 4, 6 or 9 falls back to the 4x4 cell size. The loop
                // below still lays out exactly that many cells.
                default:
                    m_nFrameWidth = 1;
                    nRectWidth = nWidth / 4;
                    nRectHeight = nHeight / 4;
                    break;
            }

            // calculate the basic rectangles
            if (m_nDisplayedRects == 6)
            {
                // the first rectangle size is double width and height
                m_aRects[0].X = pt.X;
                m_aRects[0].Y = pt.Y;
                m_aRects[0].Width = nRectWidth * 2;
                m_aRects[0].Height = nRectHeight * 2;

                // the next two rectangles are next to it
                pt.X += m_aRects[0].Width;
                for (int i = 1; i < 3; ++i)
                {
                    m_aRects[i].X = pt.X;
                    m_aRects[i].Y = pt.Y;
                    m_aRects[i].Width = nRectWidth;
                    m_aRects[i].Height = nRectHeight;
                    pt.Y += nRectHeight;
                }

                // the next rectangles form a line of their own
                pt.X = 0;
                pt.Y = nRectHeight * 2;
                for (uint i = 3; i < 6; ++i)
                {
                    m_aRects[i].X = pt.X;
                    m_aRects[i].Y = pt.Y;
                    m_aRects[i].Width = nRectWidth;
                    // The bottom row takes all height left after two cell rows. This absorbs the
                    // remainder of the integer division, for example 600 - 400 = 200.
                    m_aRects[i].Height = nHeight - pt.Y;
                    pt.X += nRectWidth;
                }
            }
            else
            {
                for (uint i = 0; i < m_nDisplayedRects; ++i)
                {
                    // check if we need to go to the next line
                    if (pt.X + nRectWidth > nWidth)
                    {
                        pt.X = 0;
                        pt.Y += nRectHeight;
                    }
                    m_aRects[i].X = pt.X;
                    m_aRects[i].Y = pt.Y;
                    m_aRects[i].Width = nRectWidth;
                    m_aRects[i].Height = nRectHeight;

                    // advance to the next rectangle
                    pt.X += nRectWidth;
                }
            }
        }

        /// <summary>
        /// Draws the frame of the given rectangle
        /// </summary>
        private void DrawRectFrame(int nRect, Graphics g)
        {
            // GDI+ centres a pen on the outline. Moving in by half the width and shrinking by the
            // whole width keeps the stroke inside the rectangle's own area, so neighbours are not
            // overdrawn.
            Rectangle rect = m_aRects[nRect];
            rect.X += m_nFrameWidth / 2;
            rect.Y += m_nFrameWidth / 2;
            rect.Width -= m_nFrameWidth;
            rect.Height -= m_nFrameWidth;

            // -1 means no selection, so the cast to uint is reached only for a real index.
            if (m_nSelectedRect >= 0 && (uint)m_nSelectedRect == nRect)
            {
                g.DrawRectangle(new Pen(m_SelectedColor, m_nFrameWidth), rect);
            }
            else
            {
                g.DrawRectangle(new Pen(m_FrameColor, m_nFrameWidth), rect);
            }
        }

        /// <summary>
        /// Draws the given rectangle
        /// </summary>
        private void DrawRect(int nRect, Graphics g)
        {
            DrawRectFrame(nRect, g);

            // Choose the bitmap for this size
            Rectangle rectContent = GetRectContent(nRect);
            Bitmap logo;
            // The small logo is used when the content area is no larger than the full logo in
            // either direction. It is then stretched down if it is still too large, and otherwise
            // centred.
            if (rectContent.Width <= m_LogoFull.Width && rectContent.Height <= m_LogoFull.Height)
                logo = m_LogoSmall;
            else
                logo = m_LogoFull;


            // The logo's top-left pixel colour fills the rest of the cell, so the area around a
            // centred logo blends with its edge.
            Color clrBackground = logo.GetPixel(0, 0);

            // fill the background
            g.FillRectangle(new SolidBrush(clrBackground), rectContent);

            // draw the logo
            if (rectContent.Width < logo.Width || rectContent.Height < logo.Height)
            {
                g.DrawImage(logo, rectContent);
            }
            else
            {
                // draw it in the center
                Rectangle rectLogo = new Rectangle(0, 0, logo.Width, logo.Height);
                rectLogo.X = rectContent.Left + (rectContent.Width / 2 - rectLogo.Width / 2);
                rectLogo.Y = rectContent.Top + (rectContent.Height / 2 - rectLogo.Height / 2);
                g.DrawImage(logo, rectLogo);
            }
        }

        /// <summary>
        /// Get the content rectangle for a given rectangle.
        /// </summary>
        private Rectangle GetRectContent(int nRect)
        {
            // The content area is inset by one frame width on every side. For example, a 400x300
            // cell with a 3 pixel frame gives (3,3) 394x294. Video windows are placed in this
            // area, so they never cover the frame.
            Rectangle rect = m_aRects[nRect];
            rect.X += m_nFrameWidth;
            rect.Y += m_nFrameWidth;
            rect.Width  -= m_nFrameWidth * 2;
            rect.Height -= m_nFrameWidth * 2;
            return rect;
        }

        /// <summary>
        /// Gets the 0-based rectangle index which the mouse click is found on.
        /// Returns -1 in case there is no rectangle on this mouse click
        /// </summary>
        private int GetRectByMouse(Point ptMouse)
        {
            // Only the first m_nDisplayedRects cells are tested. Entries beyond that may still
            // hold positions from a larger layout.
            for(uint i = 0; i < m_nDisplayedRects; ++i)
            {
                if (m_aRects[i].Contains(ptMouse))
                {
                    return (int)i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets and draws the new selected rectangle.
        /// </summary>
        private void SetSelection(int nSelected)
        {
            // The old selection is cleared first. This redraws its frame in the normal colour, and
            // only then is the new frame drawn in the selected colour. -1 leaves nothing selected.
            Graphics g = CreateGraphics();
            ClearRectSelection();
            m_nSelectedRect = nSelected;
            if (m_nSelectedRect >= 0)
                DrawRectFrame(m_nSelectedRect, g);
            g.Dispose();
        }

        /// <summary>
        /// Removes any display rectangle selection.
        /// </summary>
        private void ClearRectSelection()
        {
            Graphics g = CreateGraphics();
            if (m_nSelectedRect >= 0)
            {
                // The index is reset before drawing, so DrawRectFrame sees the rectangle as
                // unselected and uses the normal colour.
                int nSelection = m_nSelectedRect;
                m_nSelectedRect = -1;
                DrawRectFrame(nSelection, g);
            }
            g.Dispose();
        }
        #endregion

        #region Mouse Click Handler

        /// <summary>
        /// Handles mouse clicks and decide if a rectangle display selection should occur.
        /// </summary>
        private void HandleMouseClick(Point ptMouse)
        {
            // If locked, ignore mouse clicks.
            if (m_bLocked)
                return;

            // Ignore clicks if a maximized video is displayed
            if (m_nDisplayedRects == 1)
                return;

            Graphics g = CreateGraphics();
            int nRect = GetRectByMouse(ptMouse);
            SetSelection(nRect);
            g.Dispose();
        }

        /// <summary>
        /// Changes the current zoom level of a playback video window.
        /// </summary>
        private void HandleMouseWheel(CapVideoWindow videoWindow, Point ptMouse, int zDelta)
        {
            // Only the sign of the delta matters: each notch zooms by 5 in that direction. A delta
            // of 0, as on a middle click, passes a step of 0.
            int nStep = 0;
            if (zDelta < 0)
                nStep = -5;
            else if (zDelta > 0)
                nStep = 5;

            PlaybackItem playbackItem = FindPlaybackItem(videoWindow);
            if (playbackItem == null)
                return;

            if (m_PlaybackGroup != null)
                m_PlaybackGroup.AskZoomDigitallyPlayback(
                    playbackItem.nID, ptMouse.X, ptMouse.Y, nStep);
        }

        /// <summary>
        /// Handles mouse double-clicks on a rectangle and determines what action to take
        /// i.e. selecting, maximizing
        /// </summary>
        private void HandleMouseDoubleClick(Point ptMouse)
        {
            Graphics g = CreateGraphics();

            // if locked, ignore mouse clicks.
            if (m_bLocked)
            {
                g.Dispose();
                return;
            }

            // Double-click toggles between the grid and a single maximised rectangle. Restoring
            // uses the count and selection saved when maximising.
            if (m_nDisplayedRects == 1) // in single rectangle mode
            {
                NumberOfRectangles = m_nPrevDisplayedRects;
                SetSelection(m_nPrevSelectedRect);
            }
            else // default display mode
            {
                // The selection is set before NumberOfRectangles becomes 1, because ChangeLayout
                // keeps visible only the window whose index equals m_nSelectedRect.
                // Double-clicking outside any cell selects -1, and every window is hidden.
                int nRect = GetRectByMouse(ptMouse);
                SetSelection(nRect);
                m_nPrevSelectedRect = nRect;
                NumberOfRectangles = 1;
            }

            g.Dispose();
        }
        #endregion

        #region Playback Management
        /// <summary>
        /// Returns a new video window initialized with its correct place in the grid.
        /// </summary>
        private CapVideoWindow AddVideoWindow(int nRect)
        {
            CapVideoWindow videoWindow = new CapVideoWindow();
            // The window stores its grid index. FindVideoWindow, the bookmark arrays and the
            // layout code all find windows by this index, not by position in Controls.
            videoWindow.Rectangle = nRect;
            videoWindow.Bounds = GetRectContent(nRect);

            // the user interface events that we process for the video output
            videoWindow.MouseClick += new MouseEventHandler(OnVideoWindowMouseClick);
            videoWindow.MouseDoubleClick += new MouseEventHandler(OnVideoWindowMouseDoubleClick);
            videoWindow.MouseWheel += new MouseEventHandler(OnVideoWindowMouseWheel);
            videoWindow.Invalidated += new CapVideoWindow.InvalidatedEventHandler(OnVideoWindowInvalidated);
            videoWindow.SizeChanged += new EventHandler(OnVideoWindowSizeChanged);
            videoWindow.TabStop = false;

            Controls.Add(videoWindow);
            return videoWindow;
        }

        /// <summary>
        /// Occurs when the video output window is resized, informs CvnPlaybackGroup about
        /// the change .
        /// </summary>
        private void OnVideoWindowSizeChanged(object sender, EventArgs e)
        {
            CapVideoWindow videoWindow = sender as CapVideoWindow;
            // Size changes can occur before a handle exists. The renderer is only told about
            // windows it was given a handle for.
            if (!videoWindow.IsHandleCreated)
                return;

            PlaybackItem playbackItem = FindPlaybackItem(videoWindow);
            if (playbackItem == null)
                return;

            if (m_PlaybackGroup != null)
            {
                Rectangle renderRectangle = videoWindow.ClientRectangle;
                MqsWinRect drawingRect = new MqsWinRect(renderRectangle.Left, renderRectangle.Top,
                                                 renderRectangle.Right, renderRectangle.Bottom);
                // The render target follows the new client size, then the frame and all outputs
                // are redrawn at that size.
                m_PlaybackGroup.AskResizePlaybackVideoOutput(playbackItem.nID, drawingRect);
                m_PlaybackGroup.AskRefreshPlaybackVideoOutput(playbackItem.nID);
                m_PlaybackGroup.AskRefreshVideoOutputs();
            }
        }

        /// <summary>
        /// Occurs when the video output is double-clicked on, transfers the
        /// event to the parent panel .
        /// </summary>
        private void OnVideoWindowMouseDoubleClick(object sender, MouseEventArgs e)
        {
            // only accept left button
            if (e.Button != MouseButtons.Left)
                return;

            CapVideoWindow videoWindow = sender as CapVideoWindow;

            // map from window coordinates to parent area
            Point ptScreen = videoWindow.PointToScreen(e.Location);
            Point ptClient = this.PointToClient(ptScreen);

            HandleMouseDoubleClick(ptClient);
        }

        /// <summary>
        /// Occurs when the video output is mouse-wheeled on, transfers the
        /// event to the parent panel .
        /// </summary>
        private void OnVideoWindowMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CapVideoWindow videoWindow = sender as CapVideoWindow;

            // map from window coordinates to parent area
            Point ptScreen = videoWindow.PointToScreen(e.Location);
            Point ptClient = this.PointToClient(ptScreen);

            HandleMouseWheel(videoWindow, ptClient, e.Delta);
        }

        /// <summary>
        /// Occurs when a video output requires repainting, asks CvnPlaybackGroup to redraw
        /// the frame.
        /// </summary>
        private void OnVideoWindowInvalidated(object sender)
        {
            CapVideoWindow videoWindow = sender as CapVideoWindow;
            PlaybackItem playbackItem = FindPlaybackItem(videoWindow);
            if (m_PlaybackGroup != null && playbackItem != null)
            {
                m_PlaybackGroup.AskRefreshPlaybackVideoOutput(playbackItem.nID);
            }
        }

        private CapVideoWindow FindVideoWindow(int nRect)
        {
            // Every child control is cast to CapVideoWindow. The loop, like the one in
            // OnSizeChanged, depends on the control holding only video windows.
            foreach (CapVideoWindow videoWindow in Controls)
            {
                if (videoWindow.Rectangle == nRect)
                    return videoWindow;
            }
            return null;
        }

        /// <summary>
        /// Occurs when a video output is clicked on, transfers the
        /// event to the parent panel .
        /// </summary>
        private void OnVideoWindowMouseClick(object sender, MouseEventArgs e)
        {
            // only accept left button
            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Middle)
                return;

            CapVideoWindow videoWindow = sender as CapVideoWindow;

            // map from window coordinates to parent area
            Point ptScreen = videoWindow.PointToScreen(e.Location);
            Point ptClient = this.PointToClient(ptScreen);

            if (e.Button == MouseButtons.Middle)
                HandleMouseWheel(videoWindow, ptClient, e.Delta);
            else
                HandleMouseClick(ptClient);
        }


        /// <summary>
        /// A VideoPlayback has changed the information it can display
        /// </summary>
        private void HandlePlaybackLayoutChanged()
        {
            List<uint> aPlaybackIDs = m_PlaybackGroup.GetPlaybackIDs();
            List<CapDeviceInfo> devices = new List<CapDeviceInfo>();

            foreach (uint nID in aPlaybackIDs)
            {
                PlaybackItem playbackItem = FindPlaybackItem(nID);
                if (playbackItem != null)
                {
                    devices.Add(playbackItem.deviceInfo);

                    DrawPlaybackIcons(playbackItem);
                    UpdateBookmarkRecordSet(playbackItem);
                }
            }

            // With no playbacks left, the remembered play state and last time are reset. A new
            // playback then opens from the start rather than from a stale time.
            if (aPlaybackIDs.Count == 0)
            {
                m_nCurrentPlayStep = 0;
                m_nCurrentPlaySpeed = 0;
                m_LastPlaybackFrameTime = DateTime.MinValue;
            }

            if (PlaybackLayoutChanged != null)
                PlaybackLayoutChanged(devices);
        }

        /// <summary>
        /// Draws the playback icons.
        /// </summary>
        private void DrawPlaybackIcons(PlaybackItem playbackItem)
        {
            // Nothing is drawn until the playback has a position and frame details. Nothing is
            // drawn either while its position is started, closing or closed, because the frame
            // time is not meaningful then.
            if (m_PlaybackGroup == null || playbackItem == null || playbackItem.videoWindow == null)
                return;

            CapVideoWindow videoWindow = playbackItem.videoWindow;

            // get playback data
            IPlaybackData playbackData = m_PlaybackGroup.GetPlaybackData(playbackItem.nID);
            if (playbackData == null || playbackData.CurrentDBPosition == null ||
                playbackData.CurrentFrameDetails == null)
            {
                return;
            }
            if (playbackData.CurrentDBPosition.status == MqsDBPositionStatus.MQS_DB_POSITION_STARTED    ||
                playbackData.CurrentDBPosition.status == MqsDBPositionStatus.MQS_DB_POSITION_CLOSING    ||
                playbackData.CurrentDBPosition.status == MqsDBPositionStatus.MQS_DB_POSITION_CLOSED)
            {
                return;
            }
            videoWindow.DrawTimeStamp(playbackData.CurrentFrameDetails.FrameTime);

            if (m_bShowAuthentication)
            {
                MqsFrameFlags frameFlags = playbackData.CurrentFrameDetails.FrameFlags;

                // A frame without authentication, or with neither passed nor failed set, is shown
                // as unavailable. Passed is checked before failed.
                bool bHasAuth = ((frameFlags & MqsFrameFlags.MQS_FF_HAS_AUTH) != 0);
                if (bHasAuth)
                {
                    if ((frameFlags & MqsFrameFlags.MQS_FF_AUTH_PASSED) != 0)
                        videoWindow.DrawAuthentication(true);
                    else if ((frameFlags & MqsFrameFlags.MQS_FF_AUTH_FAILED) != 0)
                        videoWindow.DrawAuthentication(false);
                    else
                        videoWindow.DrawAuthenticationUnavailable();
                }
                else
                {
                    videoWindow.DrawAuthenticationUnavailable();
                }
            }
            else
            {
                videoWindow.EarseAuthentication();
            }
        }

        /// <summary>
        /// Updates the position of the bookmark object.
        /// </summary>
        private void UpdateBookmarkRecordSet(PlaybackItem playbackItem)
        {
            if (m_PlaybackGroup == null || playbackItem == null || playbackItem.videoWindow == null)
                return;

            CapVideoWindow videoWindow = playbackItem.videoWindow;

            // get playback data
            IPlaybackData playbackData = m_PlaybackGroup.GetPlaybackData(playbackItem.nID);
            if (playbackData == null ||
                playbackData.CurrentDBPosition == null || playbackData.CurrentFrameDetails == null)
            {
                return;
            }
            if (playbackData.CurrentDBPosition.status == MqsDBPositionStatus.MQS_DB_POSITION_STARTED    ||
                playbackData.CurrentDBPosition.status == MqsDBPositionStatus.MQS_DB_POSITION_CLOSING    ||
                playbackData.CurrentDBPosition.status == MqsDBPositionStatus.MQS_DB_POSITION_CLOSED)
            {
                return;
            }

            // Record sets are indexed by the window's rectangle, not by playback ID. A rectangle
            // without an active set is skipped.
            if(m_aBookmarkRecordSet[videoWindow.Rectangle] == null)
                return;
            m_aBookmarkRecordSet[videoWindow.Rectangle].SetPositionByTime(playbackData.CurrentFrameDetails.FrameTime);
        }

        /// <summary>
        /// Refreshes the playback limits, called after a change to the current playbacks.
        /// </summary>
        private bool RefreshPlaybackLimits()
        {
            // The limits are cleared and rebuilt from one request per playback. Each reply widens
            // the range, so removed playbacks no longer count. The ID is also passed as the
            // request ID to match replies.
            m_StartTime = null;
            m_EndTime = null;
            if (m_PlaybackGroup == null)
                CreatePlaybackGroup();

            // calculate the limits again
            List<uint> aPlaybackIDs = m_PlaybackGroup.GetPlaybackIDs();
            foreach (uint nPlaybackID in aPlaybackIDs)
            {
                CapVideoAreaRequest playbackLimits =
                    new CapVideoAreaRequestGetPlaybackLimits(nPlaybackID, nPlaybackID);
                m_RequestsQueue.Enqueue(playbackLimits);
            }

            // A true result means a limits reply is pending. The calling reply handler then
            // returns and leaves HandleReply to that reply.
            return ProccessRequests();
        }

        /// <summary>
        /// Finds a vacant rectangle.
        /// </summary>
        /// <returns>
        /// A rectangle number (0 based) or -1 on failure.
        /// </returns>
        private int FindVacantRect()
        {
            for (int i = 0; i < m_nDisplayedRects; ++i)
            {
                CapVideoWindow videoWindow = FindVideoWindow(i);
                if (videoWindow == null)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Finds a playback item by its device info.
        /// </summary>
        private PlaybackItem FindPlaybackItem(CapDeviceInfo devInfo)
        {
            foreach (VideoAreaItem videoAreaItem in m_VideoAreaItems)
            {
                // An exact type check, so any VideoAreaItem that is not a PlaybackItem is skipped.
                if (videoAreaItem.GetType() == typeof(PlaybackItem))
                {
                    PlaybackItem item = videoAreaItem as PlaybackItem;
                    // Matches with Equals on the device info, so what counts as the same device
                    // depends on CapDeviceInfo's equality.
                    if (item.deviceInfo.Equals(devInfo))
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a playback item by its video window.
        /// </summary>
        private PlaybackItem FindPlaybackItem(CapVideoWindow videoWindow)
        {
            foreach (VideoAreaItem videoAreaItem in m_VideoAreaItems)
            {
                if (videoAreaItem.GetType() == typeof(PlaybackItem))
                {
                    PlaybackItem item = videoAreaItem as PlaybackItem;
                    if (item.videoWindow == videoWindow)
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds a playback item by its playback ID.
        /// </summary>
        private PlaybackItem FindPlaybackItem(uint nPlaybackID)
        {
            foreach (VideoAreaItem videoAreaItem in m_VideoAreaItems)
            {
                if (videoAreaItem.GetType() == typeof(PlaybackItem))
                {
                    PlaybackItem item = videoAreaItem as PlaybackItem;
                    if (item.nID == nPlaybackID)
                        return item;
                }
            }
            return null;
        }

        private uint GeneratePlaybackID()
        {
            if (m_PlaybackGroup == null)
                CreatePlaybackGroup();

            List<uint> aPlaybackIDs = m_PlaybackGroup.GetPlaybackIDs();

            if ((aPlaybackIDs == null || aPlaybackIDs.Count == 0) && m_VideoAreaItems.Count == 0)
                return 0;
            else
            {
                // Takes the largest ID in the group's list and in the listed items, plus one.
                // For example, IDs [0,1,2] give 3, and no IDs at all give 0.
                uint nMaxID = 0;
                if (aPlaybackIDs != null)
                    foreach (uint nID in aPlaybackIDs)
                        nMaxID = Math.Max(nMaxID, nID);
                foreach (VideoAreaItem videoAreaItem in m_VideoAreaItems)
                {
                    PlaybackItem item = videoAreaItem as PlaybackItem;
                    if (item != null)
                        nMaxID = Math.Max(nMaxID, item.nID);
                }
                return nMaxID + 1;
            }
        }
        #endregion

        #region Wait Animation

        /// <summary>
        /// Starts the Wait Animation.
        /// </summary>
        private void StartWaitAnimation()
        {
            if (m_waitAnimationInterface != null)
                m_waitAnimationInterface.StartWaitAnimation();
        }

        /// <summary>
        /// Stops the Wait Animation.
        /// </summary>
        private void StopWaitAnimation()
        {
            if (m_waitAnimationInterface != null)
                m_waitAnimationInterface.StopWaitAnimation();
            // Focus returns to this control when waiting ends, so the mouse wheel reaches
            // OnMouseWheel.
            Focus();
        }

        #endregion

        #region PlaybackGroup Event Handling

        /// <summary>
        /// Called when the playback group is first requested, creates it
        /// and sets up the events it sends.
        /// </summary>
        private void CreatePlaybackGroup()
        {
            // Event handlers are attached once, here. Every path that needs the group creates it
            // through this method, so the events are never missing.
            m_PlaybackGroup = new CvnPlaybackGroup(m_Recorder, true);
            m_PlaybackGroup.PlaybackPlayEofEvent +=
                new CvnPlaybackGroup.GroupPlaybackEventHandler(OnPlaybackEndOfFile);
            m_PlaybackGroup.PlayFrameDirectEvent +=
                new CvnPlaybackGroup.GroupPlaybackEventHandler(OnPlaybackFrame);
        }

        private delegate void SwitchOnPlaybackFrame(uint nPlyabckID);

        /// <summary>
        /// Called by CvnPlaybackGroup when a new frame has been recieved,
        /// calls OnPostPlaybackFrame.
        /// </summary>
        private void OnPlaybackFrame(uint nPlaybackID)
        {
            SwitchOnPlaybackFrame d = new SwitchOnPlaybackFrame(this.OnPostPlaybackFrame);
            // Frame events come from the playback group. BeginInvoke queues the handling onto the
            // thread that owns this control, which makes touching windows and fields safe there.
            this.BeginInvoke(d, new object[] { nPlaybackID });
        }

        /// <summary>
        /// Called by the playback group with each new frame,
        /// redraws the screen.
        /// </summary>
        private void OnPostPlaybackFrame(uint nPlaybackID)
        {
            // Frames still queued when termination began are dropped, because the windows have
            // already been cleared.
            if (m_bTerminating)
                return;

            // Ignore the event if the playback does not exist.
            PlaybackItem playbackItem = FindPlaybackItem(nPlaybackID);
            if (playbackItem == null)
                return;

            // Ignore the event if we haven't got a valid frame yet.
            IPlaybackData playbackData = m_PlaybackGroup.GetPlaybackData(nPlaybackID);
            if (playbackData == null ||
                playbackData.CurrentFrameDetails == null ||
                playbackData.CurrentDBPosition == null)
            {
                    return;
            }


            DrawPlaybackIcons(playbackItem);

            UpdateBookmarkRecordSet(playbackItem);

            if (playbackItem.videoWindow != null)
            {
                // The speed shown is the remembered one, and it is redrawn with every frame.
                playbackItem.videoWindow.DrawPlaybackSpeed(m_nCurrentPlayStep, m_nCurrentPlaySpeed);
            }

            // The current time only advances from frames at a real position. Started, closing and
            // closed positions leave the last time and the event unchanged.
            if (playbackData.CurrentDBPosition.status != MqsDBPositionStatus.MQS_DB_POSITION_STARTED &&
                playbackData.CurrentDBPosition.status != MqsDBPositionStatus.MQS_DB_POSITION_CLOSING &&
                playbackData.CurrentDBPosition.status != MqsDBPositionStatus.MQS_DB_POSITION_CLOSED)
            {
                m_LastPlaybackFrameTime = playbackData.CurrentFrameDetails.FrameTime;

                if (PlaybackTimeChanged != null)
                    PlaybackTimeChanged(m_LastPlaybackFrameTime);
            }
        }

        /// <summary>
        /// Called by the playback group when an end of file has been reached,
        /// stops playing.
        /// </summary>
        private void OnPlaybackEndOfFile(uint nPlaybackID)
        {
            PlaybackItem playbackItem = FindPlaybackItem(nPlaybackID);
            if (playbackItem == null)
                return;
            if (playbackItem.videoWindow == null)
                return;

            // Step and speed 0 mark this window as stopped at end of file.
            playbackItem.videoWindow.DrawPlaybackSpeed(0, 0);

            DrawPlaybackIcons(playbackItem);

            IPlaybackData playbackData = m_PlaybackGroup.GetPlaybackData(nPlaybackID);
            // The last time is kept from the file-end frame, so a replay or a newly added playback
            // starts from here.
            m_LastPlaybackFrameTime = playbackData.CurrentFrameDetails.FrameTime;

            // if none of our playbacks are playing then notify the app
            if (m_PlaybackGroup.IsPlayingNow() == false)
            {
                if (PlaybacksStopped != null)
                    PlaybacksStopped();

                // EoF the current time shouldn't be reset to minvalue as the timestamps are checked when replaying
                if (m_PlaybackGroup.GetCurrentGroupState() != MqsPlaybackState.MQS_PLAYBACK_EOF &&
                    m_PlaybackGroup.GetCurrentGroupState() != MqsPlaybackState.MQS_PLAYBACK_PAUSED)
                {
                    if (PlaybackTimeChanged != null)
                        PlaybackTimeChanged(GetCurrentPlaybacksTime());
                }
            }

            // Get the next or previous frame if we have reached the Eof/PoS
            if (m_PlaybackGroup.GetCurrentGroupState() == MqsPlaybackState.MQS_PLAYBACK_EOF)
                m_PlaybackGroup.RequestMove(MqsMoveType.MQS_MOVE_FORWARD, OnReplyMove);
            else if (m_PlaybackGroup.GetCurrentGroupState() == MqsPlaybackState.MQS_PLAYBACK_PAUSED)
                m_PlaybackGroup.RequestMove(MqsMoveType.MQS_MOVE_BACKWARD, OnReplyMove);
        }

        /// <summary>
        /// Returns the earliest of the current times of the group playbacks.
        /// </summary>
        private DateTime GetCurrentPlaybacksTime()
        {
            DateTime time = DateTime.MinValue;

            List<uint> aPlaybackIDs = m_PlaybackGroup.GetPlaybackIDs();
            // With no playbacks the last displayed time is returned instead of MinValue.
            if (aPlaybackIDs == null || aPlaybackIDs.Count == 0)
                return m_LastPlaybackFrameTime;

            foreach (uint nPlaybackID in aPlaybackIDs)
            {
                IPlaybackData playbackData = m_PlaybackGroup.GetPlaybackData(nPlaybackID);
                if (playbackData == null || playbackData.CurrentFrameDetails == null)
                {
                    continue;
                }

                // The first frame found seeds the result. After that, forward play keeps the
                // latest frame time and backward play the earliest. When not playing, the step is
                // 0 and the first time is kept. For example, going forward with times 10:00:05 and
                // 10:00:07 gives 10:00:07.
                if (time == DateTime.MinValue)
                    time = playbackData.CurrentFrameDetails.FrameTime;
                else if (m_nCurrentPlayStep > 0 && playbackData.CurrentFrameDetails.FrameTime > time)
                    time = playbackData.CurrentFrameDetails.FrameTime;
                else if (m_nCurrentPlayStep < 0 && playbackData.CurrentFrameDetails.FrameTime < time)
                    time = playbackData.CurrentFrameDetails.FrameTime;
            }
            return time;
        }
        #endregion

        #region Bookmark Functions
        /// <summary>
        /// Adds requests to process activating a bookmark record set for each playback.
        /// </summary>		
        private void AddActivateBookmarkRecordSetRequests()
        {
            // A set is requested only for a rectangle that has a window and no set yet, so
            // repeating this never creates duplicates.
            for (int i = 0; i < NumberOfRectangles; ++i)
            {
                if (FindVideoWindow(i) != null && m_aBookmarkRecordSet[i] == null)
                {
                    CapVideoAreaRequest request = new CapVideoAreaRequestActivateBookmarksRecordSet();
                    ((CapVideoAreaRequestActivateBookmarksRecordSet)request).Rect = i;
                    m_RequestsQueue.Enqueue(request);
                }
            }
        }

        /// <summary>
        /// Adds requests to process deactivating any deactivated playback's bookmark record
        /// sets.
        /// </summary>
        private void AddDeactivateBookmarkRecordSetRequests()
        {
            for (int i = 0; i < NumberOfRectangles; ++i)
            {
                // The reverse rule: a rectangle whose window is gone but which still holds a set.
                // Hidden windows stay in Controls, so their sets are kept.
                if (FindVideoWindow(i) == null && m_aBookmarkRecordSet[i] != null)
                {
                    CapVideoAreaRequest request = new CapVideoAreaRequestDeactivateBookmarksRecordSet();
                    ((CapVideoAreaRequestDeactivateBookmarksRecordSet)request).Rect = i;
                    m_RequestsQueue.Enqueue(request);
                }
            }
        }
        #endregion
        #region Request Processing

        /// <summary>
        /// Starts processing the next request in the queue.
        /// Called from the functions that need processing, and the playback responses
        /// </summary>
        private bool ProccessRequests()
        {
            // Runs queued requests in order. A handler returning true has sent an asynchronous
            // call whose reply will arrive later, so the loop stops there and HandleReply resumes
            // the queue when that reply comes in. A handler returning false sent nothing to wait
            // for, so the loop moves straight on to the next request. The return value is true
            // only while a reply is outstanding.
            while (m_RequestsQueue.Count > 0)
            {
                bool bCompletedImmediately;
                CapVideoAreaRequest request = m_RequestsQueue.Dequeue();

                switch (request.RequestType)
                {
                    case VideoAreaRequestType.ActivatePlaybacks:
                        bCompletedImmediately = HandleRequestActivatePlaybacks(request);
                        break;
                    case VideoAreaRequestType.GetPlaybackLimits:
                        bCompletedImmediately = HandleRequestGetPlaybackLimits(request);
                        break;
                    case VideoAreaRequestType.RemoveActivePlaybacks:
                        bCompletedImmediately = HandleRequestRemoveActivePlaybacks(request);
                        break;
                    case VideoAreaRequestType.StartPlay:
                        bCompletedImmediately = HandleRequestStartPlay(request);
                        break;
                    case VideoAreaRequestType.StopPlay:
                        bCompletedImmediately = HandleRequestStopPlay(request);
                        break;
                    case VideoAreaRequestType.MovePlaybacks:
                        bCompletedImmediately = HandleRequestMovePlaybacks(request);
                        break;
                    case VideoAreaRequestType.MovePlaybacksToTime:
                        bCompletedImmediately = HandleRequestMovePlaybacksToTime(request);
                        break;
                    case VideoAreaRequestType.ActivateBookmarksRecordSet:
                        bCompletedImmediately = HandleRequestActivateBookmarksRecordSet(request);
                        break;
                    case VideoAreaRequestType.DeactivateBookmarksRecordSet:
                        bCompletedImmediately = HandleRequestDeactivateBookmarksRecordSet(request);
                        break;
                    case VideoAreaRequestType.DeactivatePlaybacks:
                        bCompletedImmediately = HandleRequestDeactivatePlaybacks(request);
                        break;
                    default:
                        bCompletedImmediately = false;
                        break;
                }

                // The local name aside, true here means a reply is pending. Leaving the loop keeps
                // the remaining requests queued until that reply triggers HandleReply.
                if (bCompletedImmediately)
                    return true;
            }
            // Reached only once every request has been handled without waiting. The wait animation
            // started by the caller is stopped here, because no reply will come to stop it.
            if (m_RequestsQueue.Count == 0)
                StopWaitAnimation();

            return false;
        }

        /// <summary>
        /// Called by ProcessRequests to handle the first item in the queue,
        /// a request to activate playbacks for each active video window.
        /// </summary>
        private bool HandleRequestActivatePlaybacks(CapVideoAreaRequest request)
        {
            m_Logger.ErrorInfo("CapVideoArea.HandleRequestActivatePlaybacks: Calling RequestActivatePlaybacks()\n", m_DebugEntity);

            bool bReturn = m_PlaybackGroup.RequestActivatePlaybacks(this.OnReplyActivatePlaybacks);

            if (bReturn == true)
            {
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestActivatePlaybacks: Waiting for RequestActivatePlaybacks() to complete\n", m_DebugEntity);
            }
            else
            {
                m_Logger.Error("CapVideoArea.HandleRequestActivatePlaybacks: RequestActivatePlaybacks() failed\n", m_DebugEntity);
            }

            return bReturn;
        }

        /// <summary>
        /// Called by the playback group when RequestActivatePlaybacks completes,
        /// updates the layout, refreshes the playback limits and updates the display.
        /// </summary>
        private void OnReplyActivatePlaybacks(MqsResult eResult)
        {
            m_Logger.ErrorInfo("CapVideoArea.OnReplyActivatePlaybacks()\n", m_DebugEntity);

            // On success, the layout event and limits are refreshed. When limit requests are
            // pending, their replies continue the queue. Otherwise, or on failure, the control
            // repaints and continues here.
            if (eResult == MqsResult.MQS_RESULT_OK)
            {
                HandlePlaybackLayoutChanged();
                if (RefreshPlaybackLimits())
                    return;
            }

            Invalidate();

            HandleReply();
        }

        /// <summary>
        /// Called by ProcessRequests, a request to find the playback limits of a
        /// playback.
        /// </summary>
        private bool HandleRequestGetPlaybackLimits(CapVideoAreaRequest request)
        {
            CapVideoAreaRequestGetPlaybackLimits wlRequest =
                request as CapVideoAreaRequestGetPlaybackLimits;

            m_Logger.ErrorInfo("CapVideoArea.HandleRequestGetPlaybackLimits: Calling RequestGetPlaybackLimits()\n", m_DebugEntity);

            bool bReturn = m_PlaybackGroup.RequestGetPlaybackLimits(
                              wlRequest.PlaybackID, wlRequest.RequestID, OnReplyGetPlaybackLimits);
            if (bReturn == true)
            {
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestGetPlaybackLimits: Waiting for RequestGetPlaybackLimits() to complete\n", m_DebugEntity);
            }
            else
            {
                m_Logger.Error("CapVideoArea.HandleRequestGetPlaybackLimits: RequestGetPlaybackLimits() failed\n", m_DebugEntity);
            }

            return bReturn;
        }

        /// <summary>
        /// Called by the playback group when RequestGetPlaybackLimits completes,
        /// combines the new playback limits with the existing, and calls PlaybackLimitsChanged.
        /// </summary>
        private void OnReplyGetPlaybackLimits(uint nPlaybackID, MqsResult eResult, uint nRequestID, TimePair playbackLimits)
        {
            m_Logger.ErrorInfo("CapVideoArea.OnReplyGetPlaybackLimits()\n", m_DebugEntity);

            if (eResult == MqsResult.MQS_RESULT_OK &&
                playbackLimits != null)
            {
                // Widens the combined range: the earliest start and the latest end across all
                // replies. For example, 09:00 to 10:00 and 09:30 to 11:00 combine to 09:00 to
                // 11:00. A failed reply leaves the range unchanged but can still report it.
                if (m_StartTime.HasValue == false || playbackLimits.time1 < m_StartTime)
                    m_StartTime = playbackLimits.time1;

                if (m_EndTime.HasValue == false || playbackLimits.time2 > m_EndTime)
                    m_EndTime = playbackLimits.time2;
            }

            if (m_StartTime.HasValue && m_EndTime.HasValue)
            {
                TimePair limits = new TimePair();
                limits.time1 = m_StartTime.Value;
                limits.time2 = m_EndTime.Value;

                if (PlaybackLimitsChanged != null)
                    PlaybackLimitsChanged(limits);
            }

            HandleReply();
        }

        /// <summary>
        /// Called by ProcessRequests, a request to remove a video window and
        /// deactivate the appropriate playbacks.
        /// </summary>
        private bool HandleRequestRemoveActivePlaybacks(CapVideoAreaRequest request)
        {
            bool bWaiting = false;

            CapVideoAreaRequestRemoveActivePlaybacks removerequest =
                request as CapVideoAreaRequestRemoveActivePlaybacks;

            m_Logger.ErrorInfo("CapVideoArea.HandleRequestRemoveActivePlaybacks: Calling RequestRemovePlaybacks()\n", m_DebugEntity);

            MqsResult eResult =
                m_PlaybackGroup.RequestDeactivateGivenPlaybacks(removerequest.PlaybacksToRemove, OnReplyRemovePlaybacks);
            if (eResult == MqsResult.MQS_RESULT_OK)
            {
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestRemoveActivePlaybacks: Waiting for RequestRemovePlaybacks() to complete\n", m_DebugEntity);
                bWaiting = true;
            }
            else if (eResult == MqsResult.MQS_RESULT_COMPLETED_IMMEDIATELY)
            {
                // everything has already been done
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestRemoveActivePlaybacks: eResult for RequestRemovePlaybacks() is CompletedImmediately\n", m_DebugEntity);
            }
            else
            {
                m_Logger.Error(string.Format(
                        "CapVideoArea.HandleRequestRemoveActivePlaybacks: RequestRemovePlaybacks() failed - {0}\n",
                        eResult),
                    m_DebugEntity);
            }
            return bWaiting;
        }

        /// <summary>
        /// Called by the playback group when RequestRemovePlaybacks completes,
        /// updates the available playback limits.
        /// </summary>
        private void OnReplyRemovePlaybacks(MqsResult eResult)
        {
            m_Logger.ErrorInfo("CapVideoArea.OnReplyRemovePlaybacks()\n", m_DebugEntity);

            // Playbacks deactivated by the request are discarded from the group before the layout
            // is rebuilt from the IDs that remain.
            m_PlaybackGroup.RemoveInactivePlaybacks();

            HandlePlaybackLayoutChanged();

            if (RefreshPlaybackLimits())
                return;
            HandleReply();
        }

        /// <summary>
        /// Called by ProcessRequests, a request to start playback of all of the video area's
        /// playbacks.
        /// </summary>
        private bool HandleRequestStartPlay(CapVideoAreaRequest request)
        {
            CapVideoAreaRequestStartPlay startRequest = request as CapVideoAreaRequestStartPlay;

            m_Logger.ErrorInfo("CapVideoArea.HandleRequestStartPlay: Calling RequestStartPlay()\n", m_DebugEntity);

            bool bReturn = m_PlaybackGroup.RequestStartPlay(
                             startRequest.PlayStep, startRequest.SpeedPercent, startRequest.GetFrameData,
                             startRequest.EpisodesOnly, OnReplyStartPlay);
            if (bReturn == true)
            {
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestStartPlay: Waiting for RequestStartPlay() to complete\n", m_DebugEntity);
            }
            else
            {
                m_Logger.Error("CapVideoArea.HandleRequestStartPlay: RequestStartPlay() failed\n", m_DebugEntity);
            }
            return bReturn;
        }

        /// <summary>
        /// Called by the playback group when RequestStartPlay completes,
        /// sets the direction of the bookmark record sets.
        /// </summary>
        private void OnReplyStartPlay(MqsResult eResult)
        {
            m_Logger.ErrorInfo("CapVideoArea.OnReplyStartPlay()\n", m_DebugEntity);

            CvnBookmarkRecordSet.Direction eDirection;
            // Bookmarks follow the play direction only at up to 100 percent speed. Faster play, or
            // any other step, sets no direction. The remembered step and speed are used, and
            // RequestPlay only sets them after its queue has started.
            if (m_nCurrentPlayStep == 1 && m_nCurrentPlaySpeed <= 100)
                eDirection = CvnBookmarkRecordSet.Direction.MQR_MCS_FORWARD;
            else if (m_nCurrentPlayStep == -1 && m_nCurrentPlaySpeed <= 100)
                eDirection = CvnBookmarkRecordSet.Direction.MQR_MCS_BACKWARD;
            else
                eDirection = CvnBookmarkRecordSet.Direction.MQR_MCS_NONE;

            for (int i = 0; i < m_aBookmarkRecordSet.Length; ++i)
            {
                if(m_aBookmarkRecordSet[i] != null)
                    m_aBookmarkRecordSet[i].CurrentDirection = eDirection;
            }

            HandleReply();
        }

        /// <summary>
        /// Called by ProcessRequests, a request to stop playing all of the
        /// video area's playbacks.
        /// </summary>
        private bool HandleRequestStopPlay(CapVideoAreaRequest request)
        {
            m_Logger.ErrorInfo("CapVideoArea.HandleRequestStopPlay: Calling RequestStopPlay()\n", m_DebugEntity);

            bool bReturn = m_PlaybackGroup.RequestStopPlay(OnReplyStopPlay);
            if (bReturn == true)
            {
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestStopPlay: Waiting for RequestStopPlay() to complete\n", m_DebugEntity);
            }
            else
            {
                m_Logger.Error("CapVideoArea.HandleRequestStopPlay: RequestStopPlay() failed\n", m_DebugEntity);
            }
            return bReturn;
        }

        /// <summary>
        /// Called by the playback group when RequestStopPlay completes,
        /// clears the speed indications and the bookmark record set directions.
        /// </summary>
        private void OnReplyStopPlay(MqsResult eResult)
        {
            m_Logger.ErrorInfo("CapVideoArea.OnReplyStopPlay()\n", m_DebugEntity);

            // Clearing the speed value indication if they are displayed
            foreach (VideoAreaItem videoAreaItem in m_VideoAreaItems)
            {
                // Every window's speed display is cleared, including hidden windows.
                if (videoAreaItem.GetType() == typeof(PlaybackItem))
                {
                    PlaybackItem item = videoAreaItem as PlaybackItem;
                    if (item.videoWindow != null)
                        item.videoWindow.DrawPlaybackSpeed(0, 0);
                }
            }

            for (int i = 0; i < m_aBookmarkRecordSet.Length; ++i)
            {
                if (m_aBookmarkRecordSet[i] != null)
                    m_aBookmarkRecordSet[i].CurrentDirection = CvnBookmarkRecordSet.Direction.MQR_MCS_NONE;
            }

            HandleReply();
        }

        /// <summary>
        /// Called by ProcessRequests, a request to move the playback group to
        /// the next or previous frame.
        /// </summary>
        private bool HandleRequestMovePlaybacks(CapVideoAreaRequest request)
        {
            CapVideoAreaRequestMovePlaybacks moveRequest = request as CapVideoAreaRequestMovePlaybacks;

            m_Logger.ErrorInfo("CapVideoArea.HandleRequestMovePlaybacks: Calling RequestMove()\n", m_DebugEntity);

            bool bReturn = m_PlaybackGroup.RequestMove(moveRequest.MoveType, OnReplyMove);
            if (bReturn == true)
            {
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestMovePlaybacks: Waiting for RequestMove() to complete\n", m_DebugEntity);
            }
            else
            {
                m_Logger.Error("CapVideoArea.HandleRequestMovePlaybacks: RequestMove() failed\n", m_DebugEntity);
            }

            return bReturn;
        }

        /// <summary>
        /// Called by the playback group when RequestMove completes,
        /// updates the display.
        /// </summary>
        private void OnReplyMove(MqsResult eResult)
        {
            m_Logger.ErrorInfo("CapVideoArea.OnReplyMove()\n", m_DebugEntity);

            HandleReply();
        }

        /// <summary>
        /// Called by ProcessRequests, a request to move the playback group to
        /// a specified time (stored in the request object).
        /// </summary>
        private bool HandleRequestMovePlaybacksToTime(CapVideoAreaRequest request)
        {
            CapVideoAreaRequestMovePlaybacksToTime moveToTimeRequest =
                request as CapVideoAreaRequestMovePlaybacksToTime;

            m_Logger.ErrorInfo("CapVideoArea.HandleRequestMovePlaybacksToTime: Calling RequestMoveToTime()\n", m_DebugEntity);

            bool bReturn = m_PlaybackGroup.RequestMoveToTime(moveToTimeRequest.MoveTime, OnReplyMovePlaybacksToTime);
            if (bReturn == true)
            {
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestMovePlaybacksToTime: Waiting for RequestMoveToTime() to complete\n", m_DebugEntity);
            }
            else {
                m_Logger.Error("CapVideoArea.HandleRequestMovePlaybacksToTime: RequestMoveToTime() failed\n", m_DebugEntity);
            }
            return bReturn;
        }

        /// <summary>
        /// Called by the playback group when RequestMoveToTime completes,
        /// updates the display.
        /// </summary>
        private void OnReplyMovePlaybacksToTime(MqsResult eResult)
        {
            m_Logger.ErrorInfo("CapVideoArea.OnReplyMovePlaybacksToTime()\n", m_DebugEntity);

            List<uint> aPlaybackIDs = m_PlaybackGroup.GetPlaybackIDs();
            foreach (uint nPlaybackID in aPlaybackIDs)
            {
                PlaybackItem playbackItem = FindPlaybackItem(nPlaybackID);
                if (playbackItem != null)
                {
                    DrawPlaybackIcons(playbackItem);
                    UpdateBookmarkRecordSet(playbackItem);
                }
            }

            HandleReply();
        }

        /// <summary>
        /// Called by ProcessRequests, a request to activate a bookmark record set
        /// for the chosen rect.
        /// </summary>		
        private bool HandleRequestActivateBookmarksRecordSet(CapVideoAreaRequest request)
        {
            int nRect = -1;
            CapVideoAreaRequestActivateBookmarksRecordSet wlRequest =
                request as CapVideoAreaRequestActivateBookmarksRecordSet;
            nRect = wlRequest.Rect;
            // FindVideoWindow returns null for a rectangle without a window, and no playback item
            // matches null.
            PlaybackItem playbackItem = FindPlaybackItem(FindVideoWindow(nRect));
            // With no playback or no data for the rectangle, nothing is created. Returning false
            // lets the queue move on without waiting.
            if (playbackItem == null)
                return false;

            IPlaybackData playbackData = m_PlaybackGroup.GetPlaybackData(playbackItem.nID);
            if (playbackData == null)
                return false;
            m_aBookmarkRecordSet[nRect] = new CvnBookmarkRecordSet(m_Recorder, true,
                                                               playbackData.InitTime, playbackData.DeviceAddress,
                                                               playbackData.DBSiteType, playbackData.DBSiteID,
                                                               string.Empty, playbackData.DBSiteIP, playbackData.DBInformation);
            m_aBookmarkRecordSet[nRect].NewRecordEvent +=
                new CvnBookmarkRecordSet.NewRecordEventHandler(this.OnEventNewBookmarkRecord);
            bool bReturn = m_aBookmarkRecordSet[nRect].RequestActivate(OnReplyActivateBookmarksRecordSet);
            if (bReturn == true)
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestActivateBookmarksRecordSet: Waiting for RequestActivate() to complete\n", m_DebugEntity);
            else
            {
                m_Logger.Error("CapVideoArea.HandleRequestActivateBookmarksRecordSet: RequestActivate() failed\n", m_DebugEntity);
                // A set whose activation could not start is disposed straight away, so the slot
                // stays free for a later attempt.
                m_aBookmarkRecordSet[nRect].Dispose();
                m_aBookmarkRecordSet[nRect] = null;
            }

            return bReturn;
        }

        /// <summary>
        /// Called by the bookmark record set when RequestActivate completes.
        /// </summary>
        private void OnReplyActivateBookmarksRecordSet(object sender, MqsResult eResult)
        {
            int nRect = -1;

            for (int i = 0; i < m_aBookmarkRecordSet.Length; ++i)
            {
                // The rectangle is found by matching the sender against the slots. If it is no
                // longer in any slot, nRect stays -1.
                if (m_aBookmarkRecordSet[i] == sender)
                {
                    nRect = i;
                    break;
                }
            }

            CvnBookmarkRecordSet record = (CvnBookmarkRecordSet)sender;

            if (eResult!=MqsResult.MQS_RESULT_OK)
            {
                if (nRect >= 0)
                {
                    m_aBookmarkRecordSet[nRect] = null;
                    record.Dispose();
                }
            }
            else
            {
                // A successful set is positioned at once to the playback's current frame time.
                PlaybackItem playbackItem = FindPlaybackItem(FindVideoWindow(nRect));
                UpdateBookmarkRecordSet(playbackItem);
            }

            HandleReply();
        }

        /// <summary>
        /// Called by ProcessRequests, a request to deactivate a bookmark record set.
        /// </summary>		
        private bool HandleRequestDeactivateBookmarksRecordSet(CapVideoAreaRequest request)
        {
            bool bReturn;
            int nRect = -1;
            CapVideoAreaRequestDeactivateBookmarksRecordSet wlRequest =
                request as CapVideoAreaRequestDeactivateBookmarksRecordSet;
            nRect = wlRequest.Rect;

            // A slot already empty needs no deactivation, and returning false keeps the queue
            // moving.
            if (m_aBookmarkRecordSet[nRect] == null)
                return false;
            bReturn = m_aBookmarkRecordSet[nRect].RequestDeactivate(OnReplyDeactivateBookmarksRecordSet);
            if (bReturn == true)
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestDeactivateBookmarksRecordSet: Waiting for RequestDeactivate() to complete\n", m_DebugEntity);
            else
            {
                m_Logger.Error("CapVideoArea.HandleRequestDeactivateBookmarksRecordSet: RequestDeactivate() failed\n", m_DebugEntity);
                m_aBookmarkRecordSet[nRect].Dispose();
                m_aBookmarkRecordSet[nRect] = null;
            }

            return bReturn;
        }

        /// <summary>
        /// Called by the bookmark record set when RequestDeactivate completes.
        /// </summary>
        private void OnReplyDeactivateBookmarksRecordSet(object sender, MqsResult eResult)
        {
            int nRect = -1;

            for (int i = 0; i < m_aBookmarkRecordSet.Length; ++i)
            {
                if (m_aBookmarkRecordSet[i] == sender)
                {
                    nRect = i;
                    break;
                }
            }
            
            if (nRect >= 0)
            {
                // The set is disposed here, on its deactivate reply, whatever the result.
                m_aBookmarkRecordSet[nRect].Dispose();
                m_aBookmarkRecordSet[nRect] = null;
            }

            HandleReply();
        }

        /// <summary>
        /// Deactivates all the current playbacks.
        /// </summary>
        /// <param name="request">
        /// The request.
        /// </param>
        /// <returns>
        /// Whether or not the call ultimately succeeded, false indicates that the reply
        /// should be called manually.
        /// </returns>
        private bool HandleRequestDeactivatePlaybacks(CapVideoAreaRequest request)
        {
            // Used only during termination. If the request cannot start, the group is disposed at
            // once; otherwise it is disposed in the reply.
            bool bReturn = m_PlaybackGroup.RequestDeactivatePlaybacks(OnReplyDeactivatePlaybacks);
            if (bReturn == true)
            {
                m_Logger.ErrorInfo("CapVideoArea.HandleRequestDeactivatePlaybacks: Waiting for RequestDeactivatePlaybacks() to complete\n", m_DebugEntity);
            }
            else
            {
                m_Logger.Error("CapVideoArea.HandleRequestDeactivateBookmarksRecordSet: RequestDeactivatePlaybacks() failed\n", m_DebugEntity);
                m_PlaybackGroup.Dispose();
                m_PlaybackGroup = null;
            }

            return bReturn;
        }

        /// <summary>
        /// Eats the reply from the deactivate playback group function and disposes the
        /// playback group.
        /// </summary>
        private void OnReplyDeactivatePlaybacks(MqsResult eResult)
        {
            // The group is released after its deactivate reply. HandleReply then finishes
            // termination once nothing else is queued.
            m_PlaybackGroup.Dispose();
            m_PlaybackGroup = null;

            HandleReply();
        }

        private void OnEventNewBookmarkRecord(CvnBookmarkRecordSet sender, string bookmarkXml)
        {
            int nRect = -1;

            // When text display is off, new bookmark records are ignored entirely, and their text
            // is not kept for a later redraw.
            if (DisplayBookmarkText == false)
                return;

            for (int i = 0; i < m_aBookmarkRecordSet.Length; ++i)
            {
                if (m_aBookmarkRecordSet[i] == sender)
                {
                    nRect = i;
                    break;
                }
            }

            if (nRect == -1)
                return;

            SetBookmarkImages(nRect, bookmarkXml);
        }
        #endregion
        #region Bookmark Text Management
		/// <summary>
		/// Updates the bookmark text rectangles
		/// </summary>
		private void UpdateBookmarkRects()
		{
			// Redraws bookmark text for each rectangle after a resize. The loop ends at the first
			// rectangle without a window, so later rectangles are not visited.
			for (int iRect = 0; iRect < this.NumberOfRectangles; ++iRect)
			{
				// Findit, Getit, use it.
				CapVideoWindow aVideoWindow = FindVideoWindow(iRect);
				if (aVideoWindow == null)
					return;

				// Refresh the UI for this window if we have a bookmark for it
				if (m_BookmarkTextManager.RectangleContainers[iRect] != null &&
					String.IsNullOrEmpty(m_BookmarkTextManager.RectangleContainers[iRect].sBookmarkXml) == false)
				{
					SetBookmarkImages(iRect, m_BookmarkTextManager.RectangleContainers[iRect].sBookmarkXml);
				}
			}
		}

		/// <summary>
		/// Sets the positional ack areas to draw the outputted images.
		/// </summary>
		/// <param name="iRect">
		/// The index of the rect where the images are to be displayed.
		/// </param>
		/// <param name="sBookmarkXml">
		/// The bookmark.
		/// </param>
		private void SetBookmarkImages(int iRect, string sBookmarkXml)
		{
			// Get rid of old ones
			CapVideoWindow aVideoWindow = FindVideoWindow(iRect);
			if (aVideoWindow == null)
				return;
			// Old images are removed first. A failed layout of the new bookmark then leaves the
			// window with no text rather than stale text.
			aVideoWindow.RemovePositionalImages();

			// Add new ones
			Rectangle renderRect = new Rectangle(0, 0, aVideoWindow.Bounds.Width,
												 aVideoWindow.Bounds.Height - 32);

			bool bSucceeded = 
				m_BookmarkTextManager.GetTextImagesForBookmark(sBookmarkXml,
													                           BookmarkSettingsXml,
													                           iRect, renderRect);
			if (bSucceeded == true)
			{
                CqwBookmarkTextManager.BookmarkTextImageContainer aContainer =
                        m_BookmarkTextManager.RectangleContainers[iRect];


				// Add our new images.
				bool bDidAdd = false;
				for (int iImage = 0; iImage < aContainer.aBookmarkTextImages.Length; ++iImage)
				{
					if (aContainer.aBookmarkTextImages[iImage] == null)
						continue;

                    Rectangle imageRect = (Rectangle)aContainer.aBookmarkTextImages[iImage].pImageRect;
                    Bitmap textImage = aContainer.aBookmarkTextImages[iImage].pTextImage;
					aVideoWindow.AddPositionalImage(textImage, imageRect,
						                            DisplayBookmarkTextBorder, false);
					bDidAdd = true;
				}

				// The image region is recomputed only when at least one image was added.
				if (bDidAdd == true)
					aVideoWindow.UpdateImagesRegion();
			}
		}

		/// <summary>
		/// Called when we should clear anything to do with text stuff for a given rect
		/// </summary>
		/// <param name="iRect">
		/// The index of the rect where we are to clear bookmark area from.
		/// </param>
        private void OnRequestClearBookmarkRectText(int iRect, IntPtr ptr)
		{
			// Don't do anything if we are not displaying bookmark styles.
			if (DisplayBookmarkText == false)
				return;

			// Findit, Getit, use it.
			CapVideoWindow aVideoWindow = FindVideoWindow(iRect);
			if (aVideoWindow == null)
				return;

			aVideoWindow.RemovePositionalImages();
		}
		#endregion

        #region Reply/Request Handling

        /// <summary>
        /// After a reply is received, calls ProccessRequests if there is further queued
        /// activity, otherwise stops the wait animation and, when terminating, calls
        /// the terminate callback.
        /// </summary>
        private void HandleReply()
        {
            // if we have more requests to go through, do it right away
            if (m_RequestsQueue.Count == 0)
            {
                // No more work is queued, so the whole chain started by a public request has
                // finished. During termination this is the only place the caller's terminate
                // callback is invoked.
                StopWaitAnimation();
                if (m_bTerminating && m_TerminateCallback != null)
                    m_TerminateCallback(MqsResult.MQS_RESULT_OK);
            }
            else
            {
                // A false result means the remaining requests all finished without waiting.
                // ProccessRequests then stops the animation itself only if the queue is empty.
                if (ProccessRequests() == false)
                    StopWaitAnimation();
            }
        }
        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                if(m_WinformsBaseLoader != null)
                {
                    m_WinformsBaseLoader.Dispose();
                    m_WinformsBaseLoader = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CapVideoArea
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CapVideoArea";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
