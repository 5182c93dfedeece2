/*
 * Feeds live or recorded video and audio from a frame source into a Silverlight media pipeline.
 * Frames arrive through HandleNewVideoFrame and HandleNewAudioFrame and are placed in
 * _bufferedFrames, a queue shared by the caller's thread, the JPEG display thread, the UI thread
 * and the MediaStreamSource callbacks, all of which lock it before touching it. H.264, MPEG and
 * audio frames are handed to the MediaElement when it calls GetSampleAsync, while JPEG frames are
 * decoded into a BitmapImage on the UI thread by a background display loop. Every frame that is
 * shown, discarded or cleared is acknowledged to StreamsAckManagementService for each context id.
 * CurrentState drives setup and teardown, and subclasses supply activation, device lookup and all
 * UI updates.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valnebex.Web.Silverlight.Core.Data;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.DomainModel.Video;
using Valnebex.Web.Silverlight.Core.Services.Ack;
using Valnebex.Web.Silverlight.Core.Services.Logs;
using Valnebex.Web.Silverlight.Core.Streams.Audio;
using Valnebex.Web.Silverlight.Core.Streams.Events;
using Valnebex.Web.Silverlight.Core.Streams.Video;
using System.Windows.Threading;
using Valnebex.Web.Silverlight.Core.Localization;
using Valnebex.Web.Silverlight.Core.AppModel;
using System.IO;
using System.Linq;
using System.Globalization;

namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// Subclasses implement the abstract hooks below. This class calls them from network, display
    /// and UI threads, so implementations cannot assume any one thread.
    /// </summary>
    public abstract class Stream : MediaStreamSource, IFrameHandler
    {
        /// <summary>
        /// Read by IsCanUploadSample. One buffered video frame is enough to answer a pending sample
        /// request, as long as the device is not paused.
        /// </summary>
        private const int VIDEO_MINIMUM_BUFFER_SIZE = 1;
        private const int AUDIO_MINIMUM_BUFFER_SIZE = 1;
        /// <summary>
        /// Number of audio frames a fresh live audio stream buffers before its first sample is
        /// sent. IsCanUploadSample lowers the need by one for each sample already loaded.
        /// </summary>
        private const int AUDIO_FIRST_SAMPLE_MINIMUM_BUFFER_SIZE = 25;
        private const int IMMEDIATE_ACK_COUNT = 200;
        /// <summary>
        /// Read by HandleNewAudioFrame. Once more than this many frames have arrived with a
        /// non-positive sample rate, each further one reports an unsupported format.
        /// </summary>
        private const int BAD_FRAME_INFO_LIMIT = 5;
        private const int TIME_LAG_CORRECT_THR_MS = 500;
        /// <summary>
        /// Moves from Closed to Opening in OpenMediaAsync, and to Active in Initialize*Media or
        /// when the JPEG display thread starts. It returns to Closed in CloseMedia or when
        /// DisplayProc ends. H.264 frames that arrive while it is Closed are discarded.
        /// </summary>
        private MediaElementState _mediaElementState = MediaElementState.Closed;

        /// <summary>
        /// bSuccessful carries the outcome that the subclass passes to RaiseActivatedEvent or
        /// RaiseDeactivatedEvent.
        /// </summary>
        public delegate void StreamCallbackDelegate(Stream sender, bool bSuccessful);

        public event StreamCallbackDelegate Activated;

        #region callback
        public abstract bool Activate();
        public abstract bool Deactivate();
        public abstract bool ChangeParams(VideoActivateParams videoParams);
        #endregion

        #region current state
        public enum State { Deactivated, Activating, Activated, Deactivating }

        private State _state = State.Deactivated;
        /// <summary>
        /// The setter does work only when the value really changes. Entering Activated registers
        /// the contexts and starts the statistics timer. Any other value, including Activating and
        /// Deactivating, tears down display and buffering.
        /// </summary>
        public State CurrentState
        {
            get
            {
                return _state;
            }
            protected set
            {
                // Notify State change
                if (_state != value)
                {
                    // The field is assigned before anything else so that DisplayProc's loop
                    // condition already sees a non-Activated state and ends. This lets the Join
                    // below return before its timeout.
                    _state = value;
                    if (_state == State.Activated)
                    {
                        // HandleFirstFrame registers the same context ids again when the first
                        // frame arrives.
                        foreach (ulong nContextId in GetContextIds())
                        {
                            StreamsAckManagementService.Instance.Register(nContextId);
                        }

                        Execute.Instance.SendToUiThread(delegate
                        {
                            if (_fpsTimer != null)
                                _fpsTimer.Start();
                        }, null);
                    }
                    else
                    {
                        // Deactivated, stop display thread, clear current frames
                        if (_displayThread != null)
                            _displayThread.Join(1000);
                        // The reference is dropped even if Join timed out, so the next JPEG frame
                        // after reactivation starts a new display thread.
                        _displayThread = null;
                        Execute.Instance.SendToUiThread(delegate
                        {
                            if (_fpsTimer != null && (_fpsTimer.IsEnabled))
                                _fpsTimer.Stop();
                        }, null);
                        // Buffered frames are acknowledged here, before the contexts are
                        // unregistered below, so the ack service hears about every dropped frame
                        // while it still tracks the context.
                        ClearBufferedFrames();

                        foreach (ulong nContextId in GetContextIds())
                        {
                            // Unregister for Ack manager
                            StreamsAckManagementService.Instance.Unregister(nContextId);
                        }

                        // Makes the next frame go through HandleFirstFrame again, which resets the
                        // timestamp baselines and the upload clock.
                        _bGotOneFrame = false;
                    }
                }
            }
        }
        #endregion
        #region device

        /// <summary>
        /// Typed as object. The playback helpers and IsDeviceReadyForDisplay inspect it with type
        /// checks for LiveDevice, PlaybackDevice and PlaybackGroup to choose the speed, direction
        /// and pause behaviour.
        /// </summary>
        public object Device
        {
            get;
            set;
        }

        #endregion
        #region activate params

        public VideoActivateParams ActivateParams { get; set; }

        #endregion
        #region display

        /// <summary>
        /// Acknowledges and empties the queue under the lock. It then zeroes
        /// _lastReceivedTimeStamp, so the next video frame is given a diff of 0 and does not wait
        /// for the gap from before the reset.
        /// </summary>
        public virtual bool ResetDisplay()
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                foreach (Frame frame in _bufferedFrames)
                    AcknowledgeFrame(frame);

                _bufferedFrames.Clear();
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }

            _lastReceivedTimeStamp = 0;
            return true;
        }

        /// <summary>
        /// Called once a frame has gone to the media pipeline or the image control. It feeds the
        /// per-second Displayed statistic and releases the frame's acknowledgement.
        /// </summary>
        protected void HandleDisplayedFrame(Frame frame)
        {
            _displayedFramesCount++;
            AcknowledgeFrame(frame);
        }

        protected void HandleReceivedFrame(Frame frame)
        {
            _recievedFramesCount++;
        }

        /// <summary>
        /// Used when a frame cannot be shown. It still moves the timestamp reference forward and
        /// acknowledges the frame, so the sender is not left waiting on it.
        /// </summary>
        protected void DiscardFrame(Frame frame)
        {
            _recievedFramesCount++;
            _nTotalReceived++;
            _lastReceivedTimeStamp = frame.Timestamp;

            AcknowledgeFrame(frame);
        }

        /// <summary>
        /// Frames with IsAckNeeded false, such as end-of-file markers and merged or silent samples,
        /// are skipped. For the others, the current queue length is reported to the ack service
        /// once per context. _nTotalAcked feeds the hourly Got/Acked log.
        /// </summary>
        protected virtual void AcknowledgeFrame(Frame frame)
        {
            if (frame.IsAckNeeded)
            {
                _nTotalAcked++;
                foreach (ulong nContextId in GetContextIds())
                {
                    // Inside ClearBufferedFrames the frame has already been dequeued, so the
                    // reported count is the number still waiting after it.
                    StreamsAckManagementService.Instance.HandleNewDisplayedFrame(nContextId, (ulong)_bufferedFrames.Count);
                }
            }
        }

        protected void RaiseActivatedEvent(bool bResult)
        {
            // Posted to the UI thread, so handlers run there. The null check happens when the post
            // runs, not when the event is raised.
            Execute.Instance.PostToUiThread(delegate
            {
                if (Activated != null)
                    Activated(this, bResult);
            }, null);
        }

        public event StreamCallbackDelegate Deactivated;

        protected void RaiseDeactivatedEvent(bool bResult)
        {
            Execute.Instance.PostToUiThread(delegate
            {
                if (Deactivated != null)
                    Deactivated(this, bResult);
            }, null);
        }

        /// <summary>
        /// Holds the format of the last video frame handled, as set by HandleH264Frame or
        /// HandleJpegFrame. It starts as JPEG.
        /// </summary>
        protected VideoFormat Format
        {
            get
            {
                return _videoFormat;
            }
        }
        #endregion

        #region image source
        /// <summary>
        /// HandleNewVideoFrame overwrites this field with every frame whose width and height are
        /// both positive.
        /// </summary>
        public int NaturalHeight
        {
            get
            {
                return _naturalHeight;
            }
            set
            {
                _naturalHeight = value;
            }
        }

        public int NaturalWidth
        {
            get
            {
                return _naturalWidth;
            }
            set
            {
                _naturalWidth = value;
            }
        }

        /// <summary>
        /// The following hooks are called by this class. SetImageSource runs on the UI thread with
        /// a decoded JPEG. SetVideoFormat runs for every video frame. SetImageSize and
        /// SetNewFrameTime run per uploaded frame. UpdateFps, UpdateConnectingMessage and
        /// UpdateIsConnected run on every timer tick. GetDeviceName is used by the hourly log.
        /// </summary>
        public abstract void SetImageSource(ImageSource source);
        public abstract void SetVideoFormat(VideoFormat format);
        public abstract void UpdateFps(string sFpsDescription);
        public abstract void UpdateConnectingMessage(string sConnectingMessage);
        public abstract void UpdateIsConnected(bool bIsConnected);
        public abstract void SetImageSize(Size size);
        public abstract string GetDeviceName();
        public abstract void SetNewFrameTime(DateTime frameTime);

        /// <summary>
        /// Rescales the gap between playback frames according to the device's playback speed. Live
        /// devices keep the original gap. A device that is neither a PlaybackDevice nor a
        /// PlaybackGroup is treated as Forward1.
        /// </summary>
        protected long CalcActualFramesDiffForPlaybackStream(long nOriginalDiff)
        {
            int nPlayStep = 0;
            uint nPlaySpeed = 0;
            PlaybackSpeedEnum baseSpeed = PlaybackSpeedEnum.Forward1;

            if (Device is LiveDevice)
                return nOriginalDiff;

            if (Device is PlaybackDevice)
            {
                var device = Device as PlaybackDevice;
                baseSpeed = device.PlaybackSpeed;
            }
            else if (Device is PlaybackGroup)
            {
                var group = Device as PlaybackGroup;
                baseSpeed = group.PlaybackSpeed;
            }

            nPlayStep = PlaybackSpeedUtil.PlaybackSpeedEnumToPlayStep(baseSpeed);
            nPlaySpeed = PlaybackSpeedUtil.PlaybackSpeedEnumToSpeedPercent(baseSpeed);
            // The step sign gives the direction, but only its size matters for the delay.
            // Direction is handled separately by IsPlaybackRunningBackwards.
            nPlayStep = Math.Abs(nPlayStep);
            switch (nPlayStep)
            {
                // For steps 1 and 2 the gap is scaled by speed and step. With a 40 ms gap, a 200
                // percent speed and step 1, 40*100/200/1 gives 20 ms. A speed percent of 0 would
                // throw DivideByZeroException.
                case 1:
                case 2:
                    // Dropping time 
                    return nOriginalDiff * 100 / nPlaySpeed / nPlayStep;

                // Larger steps ignore the incoming gap and use a fixed delay: 200 ms for step 21,
                // and 100 ms for steps 25, 50, 100 and anything else.
                case 21:
                    // 1 frame has to be torn
                    return 200;
                case 25:
                case 50:
                case 100:
                    // Concatenation of several frames
                    return 100;

                default:
                    return 100;
            }
        }

        /// <summary>
        /// Returns true only for the eight Backward speeds. Live devices, and devices of unknown
        /// type (which default to Forward1), report false.
        /// </summary>
        protected Boolean IsPlaybackRunningBackwards()
        {
            PlaybackSpeedEnum baseSpeed = PlaybackSpeedEnum.Forward1;

            if (Device is LiveDevice)
                return false;

            if (Device is PlaybackDevice)
            {
                var device = Device as PlaybackDevice;
                baseSpeed = device.PlaybackSpeed;
            }
            else if (Device is PlaybackGroup)
            {
                var group = Device as PlaybackGroup;
                baseSpeed = group.PlaybackSpeed;
            }

            switch (baseSpeed)
            {
                case PlaybackSpeedEnum.Backward100:
                case PlaybackSpeedEnum.Backward50:
                case PlaybackSpeedEnum.Backward10:
                case PlaybackSpeedEnum.Backward5:
                case PlaybackSpeedEnum.Backward2:
                case PlaybackSpeedEnum.Backward1:
                case PlaybackSpeedEnum.Backward1_2:
                case PlaybackSpeedEnum.Backward1_4:
                    return true;
                default:
                    return false;
            }
        }

        #endregion
        #region handle frames

        /// <summary>
        /// Entry point for every video frame. It updates the statistics and the stall-detection
        /// clock, builds a VideoFrame with the gap since the previous frame, corrects that gap for
        /// stream type and playback speed, and then routes the frame to the JPEG or H.264 path.
        /// </summary>
        public virtual void HandleNewVideoFrame(byte[] aFrameBytes, VideoFormat format, ulong timeStamp, int width, int height)
        {
            // OnFpsTimerTick compares against this value. If 30 seconds pass without a video
            // frame, the stream is reported as lost.
            _lastReceivedDateTime = DateTime.Now;
            _framesCounter++;

            LogService.LogWarning(string.Format("Stream::HandleNewVideoFrame context={0} _framesCounter={1} bytes={2} timestamp={3}",
                GetContextIds().FirstOrDefault(), _framesCounter, aFrameBytes == null ? 0 : aFrameBytes.Length, timeStamp));

            SetVideoFormat(format);

            // The first frame after activation or deactivation sets the timestamp baselines and
            // clears any stale queue before this frame is used.
            if (!_bGotOneFrame)
            {
                HandleFirstFrame(timeStamp);
            }

            if (height > 0 && width > 0)
            {
                _naturalHeight = height;
                _naturalWidth = width;
            }

            _recievedFramesCount++;
            _nTotalReceived++;

            // The subtraction is done on ulong and then cast. A frame older than the last one
            // wraps around and comes out negative: with timeStamp 1000 and last 1040, the wrapped
            // value casts to -40.
            VideoFrame frame = new VideoFrame()
                                   {
                                       DiffFromLastTimestamp = (long) (timeStamp - _lastReceivedTimeStamp),
                                       FrameBytes = aFrameBytes,
                                       Height = height,
                                       Timestamp = timeStamp,
                                       Width = width,
                                       VideoFormat = format,
                                       IsAckNeeded = true
                                   };            

            // Zero means there is no reference point, for example after ResetDisplay, so the frame
            // is shown without waiting and becomes the reference.
            if(_lastReceivedTimeStamp == 0)
            {
                frame.DiffFromLastTimestamp = 0;
                _lastReceivedTimeStamp = timeStamp;
            }

            // Empty payloads are acknowledged at once and never queued. They also do not move
            // _lastReceivedTimeStamp unless it was zero.
            if ((aFrameBytes == null) || (aFrameBytes.Length == 0))
            {
                AcknowledgeFrame(frame);
            }
            else
            {
                // A negative gap means the timestamps went backwards. Playback keeps its size,
                // since reverse play is expected. Live uses 0 so the frame is shown at once.
                if (frame.DiffFromLastTimestamp < 0)
                {
                    if (_streamType == StreamType.PlaybackVideo)
                        frame.DiffFromLastTimestamp = Math.Abs(frame.DiffFromLastTimestamp); //In case of reverse reading i will turn negative value into positive
                    else
                        frame.DiffFromLastTimestamp = 0;     //For some reason we have received a frame behind the last lets display the frame and hold on
                }
                long lDiff = frame.DiffFromLastTimestamp;

                if (_streamType == StreamType.PlaybackVideo)
                    frame.DiffFromLastTimestamp = CalcActualFramesDiffForPlaybackStream(frame.DiffFromLastTimestamp);
                if (lDiff != frame.DiffFromLastTimestamp)
                    LogService.LogRepeatedInfo(
                        $"Diff changed to {frame.DiffFromLastTimestamp} from {lDiff}. Current speed in the object is {(Device is PlaybackGroup ? ((PlaybackGroup) Device).PlaybackSpeed : ((PlaybackDevice) Device).PlaybackSpeed)}", GetType());
                _lastReceivedTimeStamp = timeStamp;

                // Long live gaps, such as after a network stall, are cut to 1 ms so playback does
                // not pause. For example, 2500 becomes 1.
                if(_streamType == StreamType.LiveVideo)
                    if (frame.DiffFromLastTimestamp > 1000)
                        frame.DiffFromLastTimestamp = 1;

                // For live streams this cannot fire, because the clamp above keeps live gaps at
                // 1000 ms or less.
                if(frame.DiffFromLastTimestamp > 1500)
                    LogService.LogErrorInfo("HandleNewVideoFrame - DiffFromLastTimestamp is - " + frame.DiffFromLastTimestamp);

                // Only JPEG uses the bitmap path. H.264, MPEG and any other format go through
                // HandleH264Frame and the MediaElement.
                switch (format)
                {
                    case VideoFormat.JPEG:
                        HandleJpegFrame(frame);
                        break;
                    default:
                        HandleH264Frame(frame);
                        break;
                }

                _bytesCounter += aFrameBytes.Length;
            }
        }

        /// <summary>
        /// Audio entry point. Frames with a non-positive sample rate are dropped without
        /// acknowledgement. _badFrameInfoCount only grows, so every bad frame after the fifth
        /// raises OnEventUnsupportedFormat with context 0. Valid frames are queued and may be
        /// pushed straight away to a pending sample request.
        /// </summary>
        public virtual void HandleNewAudioFrame(byte[] aFrameBytes, int sampleRate, ulong timeStamp)
        {
            _framesCounter++;

            if (sampleRate <= 0)
            {
                _badFrameInfoCount++;
                if (_badFrameInfoCount > BAD_FRAME_INFO_LIMIT)
                    OnEventUnsupportedFormat(0);
                return;
            }

            if (!_bGotOneFrame)
                HandleFirstFrame(timeStamp);

            _recievedFramesCount++;

            // The gap uses the same ulong wrap-around as video, but it is not corrected here.
            AudioFrame frame = new AudioFrame()
            {
                SampleRate = sampleRate,
                DiffFromLastTimestamp = (long)(timeStamp - _lastReceivedTimeStamp),
                FrameBytes = aFrameBytes,
                Timestamp = timeStamp,
                IsAckNeeded = true
            };

            _lastReceivedTimeStamp = timeStamp;

            if ((aFrameBytes == null) || (aFrameBytes.Length == 0))
            {
                AcknowledgeFrame(frame);
            }
            else
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                    // The frame is queued before the overload below runs, so it is already waiting
                    // even if the media element is not yet active.
                    _bufferedFrames.Enqueue(frame);
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
                }

                _bytesCounter += aFrameBytes.Length;

                HandleNewAudioFrame(frame);
            }
        }

        /// <summary>
        /// Forwarded at once. End of file, by contrast, is queued so that it is handled after the
        /// frames ahead of it.
        /// </summary>
        public void OnEventEndOfStream(ulong nContextId)
        {
            OnVideoEventEndOfStream(nContextId);
        }

        /// <summary>
        /// Queued as a marker frame so it takes its place after frames already buffered.
        /// GetSampleAsync or DisplayProc calls OnVideoEventEndOfFile when the marker reaches the
        /// head. It needs no acknowledgement.
        /// </summary>
        public void OnEventEndOfFile(ulong nContextId)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                EndOfFileFrame endOfFileFrame = new EndOfFileFrame() { ContextID = nContextId, IsAckNeeded = false };
                _bufferedFrames.Enqueue(endOfFileFrame);
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }
        }

        public void OnEventNoPlaybackRecord(ulong nContextId)
        {
            OnVideoEventNoPlaybackRecord(nContextId);
        }

        public void OnEventUnsupportedResolution(ulong nContextId)
        {
            OnVideoEventUnsupportedResolution(nContextId);
        }

        public void OnEventUnsupportedFormat(ulong nContextId)
        {
            OnVideoEventUnsupportedFormat(nContextId);
        }

        public void OnEventUnauthorizedAction(ulong nContextId)
        {
            // The error is shown only if a master view model is current. The message text comes
            // from the localization manager.
            MasterViewModel vm = ApplicationDataManager.Instance.ApplicationModel.CurrentMasterViewModel;
            if (vm != null)
                vm.AddError(LocalizationManager.Instance.LoadString("4"));
        }

        public void OnEventEndOfPlaybackChunk(ulong nContextId)
        {
            OnVideoEndOfPlaybackChunk(nContextId);
        }

        public abstract void OnVideoEventEndOfFile(ulong nContextId);
        public abstract void OnVideoEventEndOfStream(ulong nContextId);
        public abstract void OnVideoEventNoPlaybackRecord(ulong nContextId);
        public abstract void OnVideoEventUnsupportedResolution(ulong nContextId);
        public abstract void OnVideoEventUnsupportedFormat(ulong nContextId);
        public abstract void OnVideoEndOfPlaybackChunk(ulong nContextId);

        #endregion

        /// <summary>
        /// Each instance takes the next value of the static counter as its id.
        /// </summary>
        public Stream(StreamType streamType)
        {
            _streamType = streamType;
            _streamId = _streamCount;
            _streamCount++;

            // DispatcherTimer belongs to the dispatcher that creates it, so it is built on the UI
            // thread. It ticks once a second, but starts only when CurrentState becomes Activated.
            Execute.Instance.SendToUiThread(delegate
            {
                _fpsTimer = new System.Windows.Threading.DispatcherTimer();
                _fpsTimer.Interval = System.TimeSpan.FromMilliseconds(1000);
                _fpsTimer.Tick += OnFpsTimerTick;
            }, null);
        }

        #region MediaStreamSource Members

        /// <summary>
        /// Called when the MediaElement releases this source. The queue is cleared with
        /// acknowledgements, and the state is set to Closed so later H.264 frames are discarded
        /// until OpenMediaAsync runs again.
        /// </summary>
        protected override void CloseMedia()
        {
            LogService.LogErrorInfo(string.Format("Stream::CloseMedia context={0} _framesCounter={1}",
                GetContextIds().FirstOrDefault(), _framesCounter));
            ClearBufferedFrames();
            _mediaElementState = MediaElementState.Closed;
        }

        protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
        {
        }

        /// <summary>
        /// Called by the media pipeline each time it wants the next sample. It answers from the
        /// queue if it can. Otherwise it reports buffering and leaves a pending request that the
        /// next arriving frame completes.
        /// </summary>
        protected override void GetSampleAsync(MediaStreamType mediaStreamType)
        {
            if (_state != State.Activated)
            {
                _bIsWaitingForSample = false;
                // When not activated, it answers with a sample that has a null stream and zero
                // length, which the pipeline treats as the end of the stream.
                ReportGetSampleCompleted(new MediaStreamSample(_mediaStreamDescription, null, 0, 0, 0, new Dictionary<MediaSampleAttributeKeys, string>()));
                return;
            }

            bool lockTaken = false;

            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                // Marks a request as outstanding. HandleH264Frame and HandleNewAudioFrame check
                // this flag through IsCanUploadSample to complete it later from their own threads.
                _bIsWaitingForSample = true;

                // Only a marker at the head is consumed, and only one per call. A marker behind
                // other frames waits until they have been sent.
                if ((_bufferedFrames.Count > 0) && (_bufferedFrames.Peek() is EndOfFileFrame))
                {
                    EndOfFileFrame endOfFileFrame = _bufferedFrames.Dequeue() as EndOfFileFrame;
                    OnVideoEventEndOfFile(endOfFileFrame.ContextID);
                }

                if (IsCanUploadSample())
                {
                    if (_streamType == StreamType.LiveAudio)
                        SendAudioSample();
                    else
                        SendVideoSample();
                }
                else
                {
                    // Progress 0 tells the pipeline that it is buffering. The flag stays set, so
                    // the request is answered when enough frames arrive.
                    LogService.LogInfo("GetSampleAsync: Buffering...");
                    ReportGetSampleProgress(0);
                }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }
        }

        /// <summary>
        /// Called when a MediaElement opens this source. _restartsCount counts these opens. If a
        /// frame is already queued, the media is described at once from it. Otherwise the next
        /// H.264 or audio frame does this while the state is Opening.
        /// </summary>
        protected override void OpenMediaAsync()
        {
            LogService.LogInfo("Stream::OpenMediaAsync()");
            _mediaElementState = MediaElementState.Opening;
            _restartsCount++;

            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                if (_bufferedFrames.Count > 0)
                {
                    if (_bufferedFrames.Peek() is VideoFrame)
                    {
                        VideoFrame frame = _bufferedFrames.Peek() as VideoFrame;
                        // Uses _videoFormat, the last format seen, together with the size of the
                        // frame at the head of the queue.
                        InitializeVideoMedia(_videoFormat, frame.Width, frame.Height);
                    }
                    else if (_bufferedFrames.Peek() is AudioFrame)
                    {
                        AudioFrame frame = _bufferedFrames.Peek() as AudioFrame;
                        InitializeAudioMedia(frame.SampleRate);
                    }
                }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }
        }

        /// <summary>
        /// Seeking is not supported (CanSeek is false), so the request is reported complete at the
        /// asked-for time without touching the queue.
        /// </summary>
        protected override void SeekAsync(long seekToTime)
        {
            ReportSeekCompleted(seekToTime);
        }

        protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
        {
        }

        /// <summary>
        /// Resets the timing baselines used by UploadMpegFrame, restarts the upload clock and
        /// sample count, and drops any older queued frames, acknowledging them.
        /// </summary>
        private void HandleFirstFrame(ulong timeStamp)
        {
            LogService.LogInfo("HandleFirstFrame - First frame");
            foreach (ulong nContextId in GetContextIds())
            {
                StreamsAckManagementService.Instance.Register(nContextId);
            }
            _lastReceivedTimeStamp = timeStamp;
            _firstReceivedTimeStamp = timeStamp;
            _firstReceivedDateTime = DateTime.Now;
            _lastUploadedTimeStamp = 0;
            _bGotOneFrame = true;
            _nSamplesLoaded = 0;

            ClearBufferedFrames();

            // A fresh live audio stream waits for 25 frames before its first sample, so playback
            // begins with a cushion.
            if (_streamType == StreamType.LiveAudio)
                _nAudioSampleNeeded = AUDIO_FIRST_SAMPLE_MINIMUM_BUFFER_SIZE;
        }

        /// <summary>
        /// If the element is Opening, the first audio frame describes the media with its sample
        /// rate. If it is Closed, frames only collect until OpenMediaAsync is called. Once it is
        /// Active, a pending request is served straight away.
        /// </summary>
        private void HandleNewAudioFrame(AudioFrame frame)
        {
            if (_mediaElementState != MediaElementState.Active)
            {
                LogService.LogWarning("HandleNewAudioFrame: Media element is not active - " + _mediaElementState.ToString());
                if (_mediaElementState == MediaElementState.Opening)
                {
                    LogService.LogInfo("HandleNewAudioFrame: Calling InitializeMedia");
                    InitializeAudioMedia(frame.SampleRate);
                }
                else
                {
                    LogService.LogInfo("HandleNewAudioFrame: Calling Waiting for media element to request init");
                }
                return;
            }

            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                if (IsCanUploadSample())
                    SendAudioSample();
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }
        }

        /// <summary>
        /// Discards the frame if no media element is attached. Otherwise the frame is queued (for
        /// LiveVideo and PlaybackVideo stream types) and either initialises an opening element with
        /// its size or answers a pending sample request.
        /// </summary>
        private void HandleH264Frame(VideoFrame frame)
        {
            _videoFormat = VideoFormat.H264;
            if (_mediaElementState == MediaElementState.Closed)
            {
                LogService.LogErrorInfo(string.Format("Stream::HandleH264Frame context={0} MediaElementState is closed. Frame will be discarded!",
    GetContextIds().FirstOrDefault()));
                DiscardFrame(frame);
                // This clears only the local reference; the frame has already been acknowledged by
                // DiscardFrame.
                frame = null;
                return;
            }
            if(_streamType == StreamType.LiveVideo)
                DecomposeLiveFrame(frame);
            else if(_streamType == StreamType.PlaybackVideo)
                DecomposePlaybackFrame(frame);

            // While the element is Opening, this frame's size is used to describe the media. The
            // frame stays queued for a later GetSampleAsync.
            if (_mediaElementState != MediaElementState.Active)
            {
                LogService.LogErrorInfo(string.Format("Stream::HandleH264Frame context={0} Media element is not active - {1}",
                    GetContextIds().FirstOrDefault(), _mediaElementState.ToString()));
                if (_mediaElementState == MediaElementState.Opening)
                {
                    LogService.LogInfo(string.Format("Stream::HandleH264Frame context={0} Calling InitializeMedia",
                        GetContextIds().FirstOrDefault()));
                    InitializeVideoMedia(VideoFormat.H264, frame.Width, frame.Height);
                }
                else
                {
                    LogService.LogInfo(string.Format("Stream::HandleH264Frame context={0} Calling Waiting for media element to request init",
                        GetContextIds().FirstOrDefault()));
                }
                return;
            }

            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                if (IsCanUploadSample())
                    SendVideoSample();
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }
        }

        /// <summary>
        /// JPEG frames bypass the MediaElement. They are queued for DisplayProc, which is started
        /// lazily, and only while activated. The CurrentState setter clears _displayThread so it
        /// can be started again.
        /// </summary>
        private void HandleJpegFrame(VideoFrame frame)
        {
            _videoFormat = VideoFormat.JPEG;
            bool lockTaken = false;

            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                _bufferedFrames.Enqueue(frame);
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }

            if (_displayThread == null)
            {
                if (_state == State.Activated)
                {
                    // Marked Active directly, because no OpenMediaAsync/InitializeVideoMedia
                    // handshake takes place for JPEG.
                    _mediaElementState = MediaElementState.Active;
                    _displayThread = new Thread(DisplayProc);
                    _displayThread.Start();
                }
            }
        }

        /// <summary>
        /// Runs on its own thread while the stream is Activated. It takes frames in order, handles
        /// end-of-file markers, waits roughly the frame gap, and then shows the frame or
        /// acknowledges it unshown if playback is paused.
        /// </summary>
        private void DisplayProc()
        {
            Frame currentFrame;
            int nTimeToSleep = 0;
            UInt64 nTimeDiff_ms = 0;
            while (_state == State.Activated)
            {
                bool lockTaken = false;

                try
                {
                    System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                    if (_bufferedFrames.Count == 0)
                    {
                        Thread.Sleep(10);
                        // continue still runs the finally block, so the lock is released before
                        // the loop condition is checked again.
                        continue;
                    }

                    currentFrame = _bufferedFrames.Dequeue();
                }
                finally
                {
                    if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
                }

                if (currentFrame is EndOfFileFrame)
                {
                    EndOfFileFrame endOfFileFrame = currentFrame as EndOfFileFrame;
                    OnVideoEventEndOfFile(endOfFileFrame.ContextID);
                    continue;
                }

                VideoFrame videoFrame = currentFrame as VideoFrame;

                // HandleNewVideoFrame has already made the gap non-negative, so the cast to ulong
                // keeps its value.
                nTimeDiff_ms = (ulong)currentFrame.DiffFromLastTimestamp;

                // The wait is 20 percent shorter than the gap. For example, 40 ms gives 40 - 8 =
                // 32 ms of sleep.
                nTimeToSleep = (int)(nTimeDiff_ms - nTimeDiff_ms * 0.2);

                if (nTimeToSleep > 0)
                    Thread.Sleep(nTimeToSleep);

                if (IsDeviceReadyForDisplay())
                {
                    UploadJpegFrame(videoFrame);
                }
                else
                {
                    // A frame that is not shown because playback is paused is still acknowledged,
                    // so its ack is not held back.
                    AcknowledgeFrame(videoFrame);
                }
            }
            _mediaElementState = MediaElementState.Closed;
        }

        /// <summary>
        /// Describes a single non-seekable video stream with zero duration to the pipeline. The
        /// FourCC is chosen by format: H264, MP42 for MPEG, RGBA for JPEG. It then resets the
        /// upload clock and the request flag before reporting that opening has finished.
        /// </summary>
        private bool InitializeVideoMedia(VideoFormat format, int width, int height)
        {
            List<MediaStreamDescription> availableStreams = new List<MediaStreamDescription>();
            Dictionary<MediaStreamAttributeKeys, string> streamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();
            Dictionary<MediaSourceAttributesKeys, string> sourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();

            switch(format)
            {
                case VideoFormat.H264:
                    streamAttributes[MediaStreamAttributeKeys.VideoFourCC] = "H264";
                    break;
                case VideoFormat.MPEG:
                    streamAttributes[MediaStreamAttributeKeys.VideoFourCC] = "MP42";
                    break;
                case VideoFormat.JPEG:
                    streamAttributes[MediaStreamAttributeKeys.VideoFourCC] = "RGBA";
                    break;
            }

            _mediaStreamDescription = new MediaStreamDescription(MediaStreamType.Video, streamAttributes);

            availableStreams.Add(_mediaStreamDescription);

            sourceAttributes[MediaSourceAttributesKeys.CanSeek] = false.ToString();
            sourceAttributes[MediaSourceAttributesKeys.Duration] = TimeSpan.FromMilliseconds(0).Ticks.ToString();

            _mediaElementState = MediaElementState.Active;
            _lastUploadedTimeStamp = 0;
            _nSamplesLoaded = 0;
            _bIsWaitingForSample = false;

            ReportOpenMediaCompleted(sourceAttributes, availableStreams);

            return true;
        }

        /// <summary>
        /// Describes mono 16-bit PCM, with format tag 1, at the given rate, or 8000 Hz if the rate
        /// is not positive. At 8000 Hz, BlockAlign is 1*16/8 = 2 and AvgBytesPerSec is 8000*2 =
        /// 16000. The structure goes to the pipeline as hex codec private data.
        /// </summary>
        private bool InitializeAudioMedia(int nSampleRate)
        {
            List<MediaStreamDescription> availableStreams = new List<MediaStreamDescription>();
            Dictionary<MediaStreamAttributeKeys, string> streamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();
            Dictionary<MediaSourceAttributesKeys, string> sourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();

            // Initializing WaveFormatEx object to fit 16 bit 8K audio.s
            _waveFormat = new WaveFormatEx();
            _waveFormat.SamplesPerSec = nSampleRate > 0 ? nSampleRate : 8000;
            _waveFormat.FormatTag = 1;
            _waveFormat.Channels = 1;
            _waveFormat.BitsPerSample = 16;
            _waveFormat.BlockAlign = (short)(_waveFormat.Channels * _waveFormat.BitsPerSample / 8);
            _waveFormat.AvgBytesPerSec = _waveFormat.SamplesPerSec * _waveFormat.BlockAlign;
            _waveFormat.Size = 0;
            _waveFormat.ext = null;

            streamAttributes[MediaStreamAttributeKeys.CodecPrivateData] = _waveFormat.ToHexString();

            _mediaStreamDescription = new MediaStreamDescription(MediaStreamType.Audio, streamAttributes);

            availableStreams.Add(_mediaStreamDescription);

            sourceAttributes[MediaSourceAttributesKeys.Duration] = TimeSpan.FromMinutes(0).Ticks.ToString(CultureInfo.InvariantCulture);
            sourceAttributes[MediaSourceAttributesKeys.CanSeek] = "0";

            _mediaElementState = MediaElementState.Active;
            _lastUploadedTimeStamp = 0;
            _nSamplesLoaded = 0;
            _bIsWaitingForSample = false;

            ReportOpenMediaCompleted(sourceAttributes, availableStreams);

            return true;
        }

        /// <summary>
        /// The caller must hold the _bufferedFrames lock. Nothing is sent unless the pipeline has a
        /// request outstanding.
        /// </summary>
        private bool IsCanUploadSample()
        {
            if (!_bIsWaitingForSample)
                return false;

            // ***ACK*** This if is temporary, until we will start evaluating there RTP timestamps. 
            if (_streamType == StreamType.LiveAudio)
            {
                // The requirement shrinks as samples are loaded, with a floor of 1. After 10
                // samples, 15 frames must be buffered; from 24 samples on, one is enough.
                _nAudioSampleNeeded = AUDIO_FIRST_SAMPLE_MINIMUM_BUFFER_SIZE - _nSamplesLoaded;

                if (_nAudioSampleNeeded < 1)
                    _nAudioSampleNeeded = 1;

                return _bufferedFrames.Count >= _nAudioSampleNeeded;
            }
            else
            {
                // Video needs at least one queued frame, and the device must not be a paused
                // PlaybackDevice.
                return    _bufferedFrames.Count >= VIDEO_MINIMUM_BUFFER_SIZE
                    && IsDeviceReadyForDisplay();
            }
        }

        /// <summary>
        /// Precondition: the queue is not empty, which IsCanUploadSample has checked. Progress 1.0
        /// ends any buffering indication before the head frame is sent.
        /// </summary>
        private void SendVideoSample()
        {
            if (_bIsWaitingForSample)
            {
                ReportGetSampleProgress(1.0);
            }

            SendSample(_bufferedFrames.Dequeue());
        }

        /// <summary>
        /// Builds one sample of silence: BitsPerSample/8 bytes, which is 2 bytes at 16 bits.
        /// _waveFormat must already be set by InitializeAudioMedia.
        /// </summary>
        private void SendEmptyAudioSample()
        {
            int frameSize = 0;
            if (_bIsWaitingForSample)
            {
                ReportGetSampleProgress(1.0);
            }

            double bits = _waveFormat.BitsPerSample;
            frameSize = (Int32)(bits / 8);

            AudioFrame silentFrame = new AudioFrame()
                {
                    DiffFromLastTimestamp = 0,
                    FrameBytes = new byte[frameSize],
                    IsAckNeeded = false,
                    SampleRate = _waveFormat.SamplesPerSec,
                    Timestamp = 0
                };

            SendSample(silentFrame);
        }

        private void SendAudioSample()
        {
            if (_bIsWaitingForSample)
            {
                ReportGetSampleProgress(1.0);
            }

            SendSample(_bufferedFrames.Dequeue());
        }

        /// <summary>
        /// Live audio goes to UploadAudioFrame, and video is chosen by _videoFormat. After that,
        /// the frame is counted and acknowledged as displayed, and the request flag is cleared, so
        /// later frames wait for the pipeline's next GetSampleAsync.
        /// </summary>
        private void SendSample(Frame frame)
        {
            if (_streamType == StreamType.LiveAudio)
            {
                UploadAudioFrame(frame as AudioFrame);
            }
            else
            {
                switch (_videoFormat)
                {
                    case VideoFormat.H264:
                        UploadH264Frame(frame as VideoFrame);
                        break;
                    case VideoFormat.MPEG:
                        UploadMpegFrame(frame as VideoFrame);
                        break;
                }
            }

            HandleDisplayedFrame(frame);
            _nSamplesLoaded++;
            _bIsWaitingForSample = false;
        }

        /// <summary>
        /// Merges several frames into one sample, using the first frame's timing and size metadata.
        /// For example, payloads of 100 and 60 bytes give a 160-byte buffer with the second frame
        /// copied at offset 100. The merged frame needs no ack, and the originals are acknowledged
        /// after it is sent. An empty array throws on aFrames[0].
        /// </summary>
        private void SendSample(Frame[] aFrames)
        {
            Frame outFrame = null;
            VideoFrame outVideoFrame = null;
            AudioFrame outAudioFrame = null;
            int nTotalLength = 0;
            int nCurrentOffset = 0;
            foreach (Frame aFrame in aFrames)
            {
                nTotalLength += aFrame.FrameBytes.Length;
            }

            switch (_streamType)
            {
                case StreamType.LiveAudio:
                    outFrame = outAudioFrame = new AudioFrame()
                    {
                        DiffFromLastTimestamp = aFrames[0].DiffFromLastTimestamp,
                        FrameBytes = new byte[nTotalLength],
                        IsAckNeeded = false,
                        SampleRate = (aFrames[0] as AudioFrame).SampleRate,
                        Timestamp = aFrames[0].Timestamp
                    };
                    break;
                default:
                    outFrame = outVideoFrame = new VideoFrame()
                    {
                        DiffFromLastTimestamp = aFrames[0].DiffFromLastTimestamp,
                        FrameBytes = new byte[nTotalLength],
                        Height = ((VideoFrame)aFrames[0]).Height,
                        Width = ((VideoFrame)aFrames[0]).Width,
                        IsAckNeeded = false,
                        Timestamp = aFrames[0].Timestamp
                    };
                    break;
            }

            foreach (Frame aFrame in aFrames)
            {
                Array.Copy(aFrame.FrameBytes, 0, outFrame.FrameBytes, nCurrentOffset, aFrame.FrameBytes.Length);
                nCurrentOffset += aFrame.FrameBytes.Length;
            }
            SendSample(outFrame);

            foreach (Frame aFrame in aFrames)
            {
                if (aFrame.IsAckNeeded)
                    AcknowledgeFrame(aFrame);
            }

            _nSamplesLoaded++;
            _bIsWaitingForSample = false;
        }

        /// <summary>
        /// Reports one video sample. Its presentation time is the running total of the gaps of
        /// earlier samples. Gaps of 40 and 40 ms give times of 0 and 40 ms (400000 ticks) for the
        /// first two samples. The frame's own gap, shortened for live streams when the queue backs
        /// up, then moves the clock forward.
        /// </summary>
        private void UploadMpegFrame(VideoFrame frame)
        {
            long timestamp = 0;
            double miliseconds = 0;

            // _timeLag is the measure of the difference between the time information last received from Core and the difference
            // between current time on GUI and the time when the frame was displayed
            long coreLastTimestampMS = (long)_lastReceivedTimeStamp;
            long coreFirstTimestampMS = (long)_firstReceivedTimeStamp;
            long guiDiffMS = (long)(DateTime.Now - _firstReceivedDateTime).TotalMilliseconds;
            // For example, if 10000 ms have passed on the GUI clock since the first frame but
            // source timestamps have advanced only 9400 ms, the lag is 600. Negative values are
            // clamped to 0. The lag is only logged.
            _timeLag = guiDiffMS - (coreLastTimestampMS - coreFirstTimestampMS);
            _timeLag = Math.Max(_timeLag, 0);

            SetImageSize(new Size(frame.Width, frame.Height));
            UpdateNewFrameTime(frame);

            using (MemoryStream memoryStream = new MemoryStream(frame.FrameBytes))
            {
                Dictionary<MediaSampleAttributeKeys, string> sampleAttributes = new Dictionary<MediaSampleAttributeKeys, string>();
                sampleAttributes[MediaSampleAttributeKeys.FrameWidth] = frame.Width.ToString();
                sampleAttributes[MediaSampleAttributeKeys.FrameHeight] = frame.Height.ToString();
                miliseconds = frame.DiffFromLastTimestamp;
                if (_streamType != StreamType.PlaybackVideo)
                {
                    miliseconds = AdjustMilisecondsDiff(miliseconds);
                }

                // _lastUploadedTimeStamp is kept in milliseconds for video and converted to 100-ns
                // ticks here. The audio path stores ticks in the same field.
                timestamp = TimeSpan.FromMilliseconds(_lastUploadedTimeStamp).Ticks;
                _lastUploadedTimeStamp += miliseconds;

                ReportGetSampleCompleted(new MediaStreamSample(_mediaStreamDescription, memoryStream, 0, memoryStream.Length, timestamp, sampleAttributes));
                LogService.LogInfo("UploadMpegFrame: Timestamp is - " + timestamp.ToString());
            }
            LogService.LogWarning(string.Format("Stream::UploadMpegFrame context={0} _framesCounter={1} bytes={2} timestamp={3} render_time={4} time_lag={5}",
                GetContextIds().FirstOrDefault(), _framesCounter, frame.FrameBytes.Length, frame.Timestamp, (timestamp / 10000).ToString(), _timeLag));
        }

        /// <summary>
        /// The first 50 samples are left alone. After that, the deeper the queue, the more the gap
        /// is shortened so the backlog drains: under 10 frames by 2.5 percent, under 50 by 5, under
        /// 100 by 10, otherwise by 20. A 40 ms gap with 60 queued frames becomes 36 ms.
        /// </summary>
        private double AdjustMilisecondsDiff(double milisecondsDiff)
        {
            double cutValue = 0;
            if (_nSamplesLoaded < 50)
                cutValue = 0;
            else if (_bufferedFrames.Count < 10)
                cutValue = 0.025;
            else if (_bufferedFrames.Count < 50)
                cutValue = 0.05;
            else if (_bufferedFrames.Count < 100)
                cutValue = 0.1;
            else
                cutValue = 0.2;

            milisecondsDiff -= milisecondsDiff * cutValue;
            return milisecondsDiff;
        }

        private void UploadH264Frame(VideoFrame frame)
        {
            UploadMpegFrame(frame);
        }

        /// <summary>
        /// The sample is stamped with the running audio clock in ticks. The clock then advances by
        /// the frame's play time: bytes*8/BitsPerSample samples, divided by SamplesPerSec, in
        /// seconds, as FromSeconds shows. For example, 320 bytes of 16-bit audio at 8000 Hz is 160
        /// samples, 0.02 s, or 200000 ticks.
        /// </summary>
        private void UploadAudioFrame(AudioFrame frame)
        {
            long iSize;
            double miliseconds = 0;

            double iSizeInBits = 0;

            try
            {
                using (MemoryStream memoryStream = new MemoryStream(frame.FrameBytes))
                {
                    ReportGetSampleCompleted(new MediaStreamSample(_mediaStreamDescription, memoryStream, 0, memoryStream.Length, (long)_lastUploadedTimeStamp, _emptySampleDictionary));
                    iSize = memoryStream.Length;
                    iSizeInBits = iSize * 8;
                    double iNumberOfSamples = iSizeInBits / _waveFormat.BitsPerSample;
                    miliseconds = iNumberOfSamples / _waveFormat.SamplesPerSec;

                    _lastUploadedTimeStamp += (ulong)TimeSpan.FromSeconds(miliseconds).Ticks;
                }
            }    
            catch(Exception ex)
            {
                // Failures are only logged. The clock is not advanced, and the caller still marks
                // the frame as displayed.
                LogService.LogError("Stream::UploadAudioFrame: Creation of MemoryStream or MediaStreamSample threw - " + ex.Message);
            }
            
        }

        private void UploadJpegFrame(VideoFrame frame)
        {
            SetImageSize(new Size(frame.Width, frame.Height));
            UpdateNewFrameTime(frame);

            // BitmapImage and the image control have to be used on the UI thread, so the decode is
            // posted there. The frame is acknowledged when the post runs, not here.
            Execute.Instance.PostToUiThread(UpdateImageSource, frame);
        }

        private void UpdateImageSource(object obj)
        {
            VideoFrame frame = (VideoFrame)obj;
            // The frame is acknowledged before decoding, so a JPEG that fails to decode is still
            // released.
            HandleDisplayedFrame(frame);

            using (MemoryStream memoryStream = new MemoryStream(frame.FrameBytes))
            {
                try
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    // DelayCreation postpones the actual decoding until the image is used.
                    bitmapImage.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.DelayCreation;
                    bitmapImage.SetSource(memoryStream);
                    SetImageSource(bitmapImage);
                }
                catch(Exception ex)
                {
                    LogService.LogError("Stream::UpdateImageSource: Creation of BitmapImage threw - " + ex.Message);
                }
                
            }
        }

        /// <summary>
        /// Each frame is acknowledged as it is dequeued, so the queue count passed to the ack
        /// service falls frame by frame. End-of-file markers are removed without an ack.
        /// </summary>
        private void ClearBufferedFrames()
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                while (_bufferedFrames.Count > 0)
                    AcknowledgeFrame(_bufferedFrames.Dequeue());

                _bufferedFrames.Clear();
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }
        }

        /// <summary>
        /// Runs on the UI thread once a second while activated. It publishes per-second statistics
        /// (or an empty string if they are turned off), flags a stall after 30 seconds without
        /// video, and writes the Got/Acked totals about once an hour.
        /// </summary>
        private void OnFpsTimerTick(object sender, EventArgs e)
        {
            string sLog;
            if (VideoSettings.Intance.DisplayStreamStatistics)
            {
                sLog = string.Format(
                                             "{0}-{1} - Received: {2}, Displayed: {3}"
                                             + "{6}KB: {4}, In Queue: {5}"
                                             + ", Resolution: {8} X {9}"
                                             + "{10}Context: {11}, State: {12}"
                    , _streamType, _videoFormat, _recievedFramesCount.ToString("F2"), _displayedFramesCount.ToString("F2"), ((_bytesCounter / (double)1000)).ToString("F2"), _bufferedFrames.Count.ToString()
                    , Environment.NewLine, _restartsCount, _naturalWidth, _naturalHeight
                    , Environment.NewLine, GetContextIds().FirstOrDefault(), _mediaElementState.ToString());

                // Resetting these counters after each report makes Received, Displayed and KB
                // per-second figures. They are reset only while statistics are displayed.
                _recievedFramesCount = _displayedFramesCount = _bytesCounter = 0;

                if (_streamType == StreamType.LiveAudio)
                    LogService.LogInfo("OnFpsTimerTick: " + sLog);

                UpdateFps(sLog);
            }
            else
            {
                UpdateFps(string.Empty);
            }

            // Only HandleNewVideoFrame updates _lastReceivedDateTime.
            if ((DateTime.Now - _lastReceivedDateTime) > TimeSpan.FromSeconds(30))
            {
                UpdateIsConnected(false);
                UpdateConnectingMessage(LocalizationManager.Instance.LoadString("StreamLoss"));
            }
            else
            {
                UpdateConnectingMessage(string.Empty);
                UpdateIsConnected(true);
            }

            // The Environment.TickCount difference is measured against _nLogTick, which starts at
            // 0, so the first hourly report depends on how long the system has been running.
            if ((double)(Environment.TickCount - _nLogTick) > TimeSpan.FromHours(1).TotalMilliseconds)
            {
                sLog = string.Format("{0}: Got - {1}, Acked - {2}, Delta - {3}", GetDeviceName(), _nTotalReceived, _nTotalAcked, _nTotalReceived - _nTotalAcked);
                LogService.LogInfo(sLog);
                _nLogTick = Environment.TickCount;
            }
        }

        /// <summary>
        /// Treats the frame timestamp as milliseconds since the Windows file-time epoch.
        /// Multiplying by 10000 converts it to the 100-ns units FromFileTimeUtc expects, and the
        /// result is in UTC.
        /// </summary>
        private void UpdateNewFrameTime(VideoFrame frame)
        {
            long l = (long)frame.Timestamp * 10000;
            DateTime dt = DateTime.FromFileTimeUtc(l);
            SetNewFrameTime(dt);
        }
        #endregion // MediaStreamSourec Members

        /// <summary>
        /// Supplies the context ids used for ack registration and for logging. FirstOrDefault in
        /// the log lines shows 0 when there are none.
        /// </summary>
        public abstract IEnumerable<ulong> GetContextIds();

        private void DecomposeLiveFrame(VideoFrame frame)
        {
            DecomposeFrame(frame);
        }

        private void DecomposePlaybackFrame(VideoFrame frame)
        {
            DecomposeFrame(frame);
        }

        /// <summary>
        /// Walks a buffer of length-prefixed pieces. Each piece begins with a 16-byte header whose
        /// first four bytes hold, as a UInt32, the piece length including that header. The header
        /// is skipped and the remaining bytes are copied out. The assembled frame keeps the
        /// original's timestamp, gap and ack flag and is queued under the lock.
        /// </summary>
        private void DecomposeBackwardPlaybackFrame(VideoFrame frame)
        {
            int index = 0;
            int newFrameIndex = 0;
            byte[] innerFrameBytes = null;
            VideoFrame newFrame;
            Stack<byte[]> innerFrameStack = new Stack<byte[]>();

            uint innerFrameLen = 0;
            uint newFrameLen = 0;

            while (index < frame.FrameBytes.Length)
            {
                innerFrameLen = BitConverter.ToUInt32(frame.FrameBytes, index);
                innerFrameLen -= 16;
                newFrameLen += innerFrameLen;

                index += 16;

                innerFrameBytes = new byte[innerFrameLen];
                Array.Copy(frame.FrameBytes, index, innerFrameBytes, 0, innerFrameLen);
                index += (int)innerFrameLen;
            }

            newFrame = new VideoFrame()
            {
                FrameBytes = new byte[newFrameLen],
                Height = frame.Height,
                Width = frame.Width,
                Timestamp = frame.Timestamp, //Should be the same!
                DiffFromLastTimestamp = frame.DiffFromLastTimestamp,
                IsAckNeeded = frame.IsAckNeeded
            };

            index = 0;

            while (innerFrameStack.Count > 0)
            {
                innerFrameBytes = innerFrameStack.Pop();
                Array.Copy(innerFrameBytes, 0, newFrame.FrameBytes, newFrameIndex, innerFrameBytes.Length);
                newFrameIndex += innerFrameBytes.Length;
            }

            bool lockTaken = false;

            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                _bufferedFrames.Enqueue(newFrame);
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }
        }

        /// <summary>
        /// Queues the incoming frame under the lock. With one entry on the stack and nSubFrames at
        /// 1, the frame goes in with its gap and ack flag unchanged.
        /// </summary>
        private void DecomposeFrame(VideoFrame frame)
        {
            VideoFrame videoInnerFrame;
            int nSubFrames = 1;

            Stack<VideoFrame> frames = new Stack<VideoFrame>();

            frames.Push(frame);
            if(frames.Count > 0)
                frames.Peek().IsAckNeeded = frame.IsAckNeeded;

            if (frames.Count > 1)
                LogService.LogInfo("DecomposeFrame: Total frames - " + frames.Count.ToString());

            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(_bufferedFrames, ref lockTaken);

                while (frames.Count > 0)
                {
                    videoInnerFrame = frames.Pop();
                    videoInnerFrame.DiffFromLastTimestamp = frame.DiffFromLastTimestamp / nSubFrames;
                    _bufferedFrames.Enqueue(videoInnerFrame);
                }
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(_bufferedFrames);
            }
        }

        /// <summary>
        /// Only a paused PlaybackDevice blocks display. Groups and any other device type report
        /// ready.
        /// </summary>
        private bool IsDeviceReadyForDisplay()
        {
            //In case of Live, we can display, because it is always immediate, i.e. nobody
            //is waiting for the actual frame to be displayed, nobody can control its speed.

            if (Device is LiveDevice)
                return true;
            else if (Device is PlaybackDevice)
                return !((PlaybackDevice) Device).IsPaused;

            return true;
        }

        /// <summary>
        /// LiveAudio selects the audio paths in GetSampleAsync, SendSample and IsCanUploadSample.
        /// Every other value takes the video paths there.
        /// </summary>
        public enum StreamType { LiveVideo, PlaybackVideo, PlaybackVideoAndAudio, LiveAudio }
        protected enum MediaElementState { Closed, Opening, Active }

        /// <summary>
        /// Used only for JPEG. It is started by HandleJpegFrame and joined and cleared by the
        /// CurrentState setter.
        /// </summary>
        private Thread _displayThread = null;

        private WaveFormatEx _waveFormat = null;
        private DispatcherTimer _fpsTimer = null;
        /// <summary>
        /// Presentation clock of the next sample. It is in milliseconds on the video path and in
        /// ticks on the audio path, and is reset to 0 by media initialisation and by
        /// HandleFirstFrame.
        /// </summary>
        private double _lastUploadedTimeStamp = 0;

        private int _badFrameInfoCount = 0;
        private VideoFormat _videoFormat = VideoFormat.JPEG;
        private StreamType _streamType = StreamType.LiveVideo;

        /// <summary>
        /// Serves as both the frame queue and the lock object for every access to it. End-of-file
        /// markers travel in it alongside real frames.
        /// </summary>
        private Queue<Frame> _bufferedFrames = new Queue<Frame>();
        private MediaStreamDescription _mediaStreamDescription = null;

        /// <summary>
        /// True while the pipeline has asked for a sample that has not yet been answered.
        /// SendSample clears it.
        /// </summary>
        private bool _bIsWaitingForSample = false;
        private bool _bGotOneFrame = false;
        private int _nLogTick = 0;
        private int _nTotalReceived = 0;
        private int _nTotalAcked = 0;

        #region image display
        /// <summary>
        /// Source timestamp of the last accepted frame. Zero means there is no reference, and the
        /// next video frame then gets a gap of 0.
        /// </summary>
        private UInt64 _lastReceivedTimeStamp = 0;
        private UInt64 _firstReceivedTimeStamp = 0;
        private UInt64 _restartsCount = 0;
        private Int64 _timeLag = 0;
        private DateTime _lastReceivedDateTime = DateTime.Now;
        private DateTime _firstReceivedDateTime = DateTime.Now;
        /// <summary>
        /// The received, displayed and byte counters are per-second values, reset by OnFpsTimerTick
        /// when statistics are shown.
        /// </summary>
        private int _recievedFramesCount = 0;
        private int _displayedFramesCount = 0;
        private int _bytesCounter = 0;
        private int _nAudioSampleNeeded = 0;
        private int _nSamplesLoaded = 0;
        private int _framesCounter = 0;
        private int _naturalHeight = 0;
        private int _naturalWidth = 0;
        /// <summary>
        /// One attribute dictionary shared by every audio sample reported to the pipeline.
        /// </summary>
        private Dictionary<MediaSampleAttributeKeys, string> _emptySampleDictionary = new Dictionary<MediaSampleAttributeKeys, string>();

        #endregion

        private int _streamId = 0;
        private static int _streamCount = 0;
    }
}
