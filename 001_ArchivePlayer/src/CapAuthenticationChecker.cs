/*
 * Checks one archived device recording for frame authentication by playing it back without showing
 * it and inspecting each frame's flags. RequestCheckAuthentication builds a playback group and
 * asks it to activate. The activation reply requests the recording's time limits, and the limits
 * reply stores StartTime and EndTime and starts a worker thread. The worker steps frame by frame,
 * raising OnFrameChecked for each good frame, and stops at the first bad frame, at the end of
 * playback or on cancellation. It then requests deactivation, whose reply raises
 * OnAuthenticationCheckCompleted, so failures after a successful request arrive through that event
 * rather than a return value.
 */
using System;
using ValnebexDotNet;
using System.Threading;
using System.Net;

namespace ArchivePlayer
{
    internal class CapAuthenticationChecker : IDisposable
    {       
        /// <summary>
        /// Carries the final result: eCapMqsResultOk when the loop ended without a step or flag
        /// failure (including after a cancel), otherwise the first failing reason or Failed.
        /// </summary>
        public delegate void AuthenticationCheckCompletedHandler(MqsResult eResult);
        /// <summary>
        /// Raised on the worker thread for each frame that passed both flag checks; the number
        /// starts at 1 and counts frames of this device only.
        /// </summary>
        public delegate void FrameCheckedEventHandler(int nFrameNumber, DateTime frameTime);

        public event AuthenticationCheckCompletedHandler OnAuthenticationCheckCompleted;
        public event FrameCheckedEventHandler OnFrameChecked;

        /// <summary>
        /// Only stores its arguments; no playback exists until RequestCheckAuthentication.
        /// m_bRunning starts true so the loop runs until cancelled or finished, and the event
        /// starts signalled so the first worker passes its WaitOne at once.
        /// </summary>
        public CapAuthenticationChecker(CvnRecorder2 recorder, CapDeviceInfo deviceInfo,
            IPAddress AssistantSiteIp, MqsSiteType AssistantSiteType, MqsSiteID AssistantSiteId, MqsDBInformation dbInfo)
        {
            m_Recorder = recorder;
            m_DeviceInfo = deviceInfo;
            m_AssistantSiteIp = AssistantSiteIp;
            m_AssistantSiteType = AssistantSiteType;
            m_AssistantSiteId = AssistantSiteId;
            m_dbInfo = dbInfo;
            m_PlaybackGroup = null;
            m_eState = State.eDeaactivated;
            m_eResult = MqsResult.eCapMqsResultOk;
            m_bRunning = true;

            m_ThreadEvent = new AutoResetEvent(true);
        }

        public CapDeviceInfo DeviceInfo
        {
            get { return m_DeviceInfo; }
        }

        /// <summary>
        /// Set from the time-limits reply and default until it succeeds; callers compute progress
        /// from StartTime and EndTime.
        /// </summary>
        public DateTime StartTime
        {
            get { return m_StartTime; }
        }

        public DateTime EndTime
        {
            get { return m_EndTime; }
        }

        #region Public Functions

        /// <summary>
        /// Returns false when the playback cannot be added or activation cannot be requested,
        /// leaving the state deactivated; true only means activation was requested. A device type
        /// other than video or audio leaves bRes false and so returns false.
        /// </summary>
        public bool RequestCheckAuthentication()
        {
            bool bRes = false;

            // create the group and add the playbacks
            m_eState = State.eInitializing;
            m_PlaybackGroup = new CvnPlaybackGroupEx(m_Recorder);

            // add video + audio playbacks to group 
            switch (m_DeviceInfo.DeviceAddress.deviceAddress.deviceType)
            {
                case MqsDeviceType.eCapMqsDeviceTypeVideo:
                    // create dummy panel to play all devices
                    m_VideoControl = new System.Windows.Forms.Control("", 0, 0, 1024, 768);
                    m_VideoControl.Visible = false;
                    m_VideoControl.CreateControl();

                    // set up display window 
                    System.Drawing.Rectangle dispRect = m_VideoControl.ClientRectangle;

                    MqsWinRect rect = new MqsWinRect(dispRect.Left, dispRect.Top, dispRect.Right,
                                                     dispRect.Bottom);
                    // get a video playback for the playback group
                    bRes = m_PlaybackGroup.AddVideoPlayback(0, m_AssistantSiteIp, m_AssistantSiteType,
                                            m_AssistantSiteId, m_dbInfo,
                                            m_DeviceInfo.DeviceAddress.deviceAddress, DateTime.MinValue, m_VideoControl.Handle, rect);
                    break;
                case MqsDeviceType.eCapMqsDeviceTypeAudio:
                    // get an audio playback for the playback group
                    bRes = m_PlaybackGroup.AddAudioPlayback(0, m_AssistantSiteIp, m_AssistantSiteType,
                                            m_AssistantSiteId, m_dbInfo,
                                            m_DeviceInfo.DeviceAddress.deviceAddress, DateTime.MinValue);
                    break;
            }

            if (!bRes)
            {
                m_eState = State.eDeaactivated;
                return false;
            }

            //activate playbacks in the group
            bRes = m_PlaybackGroup.RequestActivatePlaybacks(OnReplyActivatePlaybacks);
            if (!bRes)
            {
                m_eState = State.eDeaactivated;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reply to the activation request. On failure it reports Failed directly; on success it
        /// asks for the time limits of playback 0. If that request cannot be sent, deactivation is
        /// requested, and since the state is still eInitializing, OnReplyDeactivatePlaybacks turns
        /// the result into Failed.
        /// </summary>
        private void OnReplyActivatePlaybacks(MqsResult eResult)
        {
            if (eResult != MqsResult.eCapMqsResultOk)
            {
                m_eState = State.eDeaactivated;
                if (OnAuthenticationCheckCompleted != null)
                    OnAuthenticationCheckCompleted(MqsResult.eCapMqsResultFailed);
                return;
            }

            //Get playback times
            bool bRes = m_PlaybackGroup.RequestGetPlaybackLimits(0, 0, OnReplyGetTimeLimits);
            if (!bRes)
            {
                bRes = m_PlaybackGroup.RequestDeactivatePlaybacks(OnReplyDeactivatePlaybacks);
                if (!bRes)
                    OnReplyDeactivatePlaybacks(MqsResult.eCapMqsResultFailed);
            }
        }

        /// <summary>
        /// On failure it requests deactivation, which reports Failed because the state is not
        /// eDeactivating; if even that request cannot be sent, Failed is raised here. On success
        /// time1 and time2 become StartTime and EndTime and the worker thread starts.
        /// </summary>
        private void OnReplyGetTimeLimits(uint nPlaybackID, MqsResult eResult, uint nRequestID, TimePair playbackLimits)
        {
            //failed
            if (eResult != MqsResult.eCapMqsResultOk)
            {
                bool bRes = m_PlaybackGroup.RequestDeactivatePlaybacks(OnReplyDeactivatePlaybacks);
                if (!bRes)
                {
                    m_eState = State.eDeaactivated;
                    if (OnAuthenticationCheckCompleted != null)
                        OnAuthenticationCheckCompleted(MqsResult.eCapMqsResultFailed);
                }

                return;
            }

            m_StartTime = playbackLimits.time1;
            m_EndTime = playbackLimits.time2;
           
            m_eState = State.eInitialized;
            m_CheckerThread = new System.Threading.Thread(CheckerThread);
            m_CheckerThread.Start();
        }

        /// <summary>
        /// Runs on its own thread, so OnFrameChecked handlers must marshal to their UI thread.
        /// m_eResult stays eCapMqsResultOk unless a step or flag check fails, so a cancel, null
        /// playback data or reaching the end all report Ok.
        /// </summary>
        private void CheckerThread()
        {
            int nCurrentFrame = 0;
            bool bRes;
            IPlaybackData PlaybackData;
            MqsResult eRes = MqsResult.eCapMqsResultOk;
            
            // The event is auto-reset: this wait passes once and clears it, and Set after the loop
            // re-arms it, so a second worker on this object would block until the first had left
            // its loop.
            m_ThreadEvent.WaitOne();
            
            while (m_bRunning)
            {
                eRes = m_PlaybackGroup.MoveSync(MqsMoveType.eCapMqsMoveTypeNextFrame);

                if (eRes != MqsResult.eCapMqsResultOk)
                {
                    m_eResult = eRes;
                    break;
                }

                PlaybackData = m_PlaybackGroup.GetPlaybackData(0);
                if (PlaybackData == null)
                {
                    break;
                }

                // A frame fails if it lacks the signed-protocol bit or carries the unsigned-frame
                // bit; for example flags with only signed-protocol and authenticated set pass this
                // test and the next one.
                if (((int)PlaybackData.CurrentFrameDetails.FrameFlags & (int)MqsFrameFlag.eCapMqsFrameFlagSignedProtocol) == 0 ||
                    ((int)PlaybackData.CurrentFrameDetails.FrameFlags & (int)MqsFrameFlag.eCapMqsFrameFlagUnsignedFrame) != 0)
                {
                    m_eResult = MqsResult.eCapMqsResultFlagsNotFound;
                    break;
                }
                
                // A signed frame must also carry the authenticated bit.
                if (((int)PlaybackData.CurrentFrameDetails.FrameFlags & (int)MqsFrameFlag.eCapMqsFrameFlagAuthenticated) == 0)
                {
                    m_eResult = MqsResult.eCapMqsResultNoFramesAuthenticated;
                    break;
                }
                
                // Pre-increment makes the first reported frame number 1.
                if (OnFrameChecked != null)
                    OnFrameChecked(++nCurrentFrame, PlaybackData.CurrentFrameDetails.FrameTime);
                
                MqsDBPositionStatus eState = PlaybackData.CurrentDBPosition.status;

                //possible states: pausing, resuming, paused, stopped, playing and play finished
                //pausing - never going to be a problem
                //resuming - never going to be a problem
                //paused - never going to be a problem
                //stopped - change to play finished
                //playing - continue
                //play finished - exit the loop
                if (eState == MqsDBPositionStatus.eCapMqsDBPositionStatusFinished ||
                    eState == MqsDBPositionStatus.eCapMqsDBPositionStatusPlayFinished ||
                    eState == MqsDBPositionStatus.eCapMqsDBPositionStatusStopped)
                {
                    break;//quit the loop
                }
                
                // Cancellation is seen only at the top of the next iteration, so the current frame
                // always finishes first.
                Thread.Sleep(1);
           }
           
            m_ThreadEvent.Set();
            // Setting eDeactivating before the request makes OnReplyDeactivatePlaybacks report
            // m_eResult instead of Failed; if the request cannot be sent, the handler is called
            // directly with the same result.
            m_eState = State.eDeactivating;
            bRes = m_PlaybackGroup.RequestDeactivatePlaybacks(OnReplyDeactivatePlaybacks);
            
            if (!bRes)
                OnReplyDeactivatePlaybacks(m_eResult);
        }

        /// <summary>
        /// Ignores its argument: it reports m_eResult only when deactivation came from the worker
        /// loop and Failed otherwise, because the earlier failure paths also end here.
        /// </summary>
        private void OnReplyDeactivatePlaybacks(MqsResult eResult)
        {
            if (m_eState == State.eDeactivating)
                eResult = m_eResult;
            else
                eResult = MqsResult.eCapMqsResultFailed;
            
            OnAuthenticationCheckCompleted(eResult);   
        }

        /// <summary>
        /// Releases only the playback group and clears the field; the worker must be done with the
        /// group, which CapCheckDbAuthentication ensures by disposing only in its completion
        /// handler.
        /// </summary>
        public void Dispose()
        {
            if (m_PlaybackGroup != null)
                m_PlaybackGroup.Dispose();

            m_PlaybackGroup = null;
        }

        /// <summary>
        /// Only clears m_bRunning, and only once the worker thread exists; while activation is
        /// still pending the request is ignored. The loop then deactivates and reports completion
        /// as usual.
        /// </summary>
        public void RequestCancelCheck()
        {
            if (m_CheckerThread != null)
            {
                m_bRunning = false;
            }
        }

        #endregion


        #region Members

        private CvnRecorder2 m_Recorder;
        private CapDeviceInfo m_DeviceInfo;
        private IPAddress m_AssistantSiteIp;
        private MqsSiteType m_AssistantSiteType;
        private MqsSiteID m_AssistantSiteId;
        private MqsDBInformation m_dbInfo;

        /// <summary>
        /// OnReplyDeactivatePlaybacks relies on eDeactivating to tell a normal finish from a
        /// failure path.
        /// </summary>
        private State m_eState;
        private CvnPlaybackGroupEx m_PlaybackGroup;
        private System.Windows.Forms.Control m_VideoControl;

        private DateTime m_StartTime;
        private DateTime m_EndTime;

        private System.Threading.Thread m_CheckerThread;
        private AutoResetEvent m_ThreadEvent;
        private MqsResult m_eResult;
        /// <summary>
        /// Cleared from the caller's thread by RequestCancelCheck and polled by the worker loop.
        /// </summary>
        private bool m_bRunning;
       
        private enum State
        {
            eDeaactivated = 0,
            eInitializing = 1,
            eInitialized = 2,
            eDeactivating = 3
        };
        #endregion

    }
}
