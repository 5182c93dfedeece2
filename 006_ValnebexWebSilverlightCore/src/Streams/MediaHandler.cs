using System.Windows.Media.Imaging;
namespace Valnebex.Web.Silverlight.Core.Streams
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Windows.Media;
    using System.Windows.Threading;
    using Valnebex.Web.Silverlight.Core.DomainModel;
    using Valnebex.Web.Silverlight.Core.Services.Logs;
    using Valnebex.Web.Silverlight.Core.Streams.Audio;
    using Valnebex.Web.Silverlight.Core.Streams.Video;
    using Valnebex.Web.Silverlight.Core;
    using System.Windows.Media.Animation;


    /// <summary>
    /// Provides a media stream source from a given system ID to play live streaming data.
    /// </summary>
    public class MediaHandler : MediaStreamSource
    {

        #region Enums
        /// <summary>
        /// Possible states of MediaStreamSource
        /// </summary>
        protected enum MediaStreamSourceState
        {
            Closed,
            Opening,
            Active
        }
        #endregion

        #region Properties
        long _currentTimeStamp = 0;
        private volatile Thread _jpegDisplayThread = null;
        WaveFormatEx _waveFormatEx = null;
        Queue<Frame> _framesQueue = new Queue<Frame>();



        bool _bCanPlay = false;
        bool _bIsWaitingForSample = false;


        MediaStreamDescription _mediaStreamDescription = null;
        MediaStreamSourceState _state = MediaStreamSourceState.Closed;
        Dictionary<MediaSampleAttributeKeys, string> _emptySampleDictionary = new Dictionary<MediaSampleAttributeKeys, string>();

        /// <summary>
        /// Gets or sets a value indicating whether this instance can play.
        /// </summary>
        /// <value><c>true</c> if this instance can play; otherwise, <c>false</c>.</value>
        public bool CanPlay
        {
            get
            {
                lock (this)
                {
                    return _bCanPlay;
                }
            }
            set
            {
                lock (this)
                {

                    // Only a change from false to true can release a parked request. Setting
                    // CanPlay to the same value does nothing.
                    if (_bCanPlay != value)
                    {
                        _bCanPlay = value;

                        if (_bCanPlay)
                        {
                            if (_framesQueue.Count > 0 && _bIsWaitingForSample)
                            {
                                SendSample();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Events


        /// <summary>
        /// Occurs when a new frame is available for processing.
        /// </summary>
        public event FrameHandledEventHandler FrameHandled;

        /// <summary>
        /// update image ui by call back. 
        /// ths object is called when got a new jpeg image is available. 
        /// </summary>
        public event ImageSourceAvailableEventHandler ImageSourceAvailable;


        #endregion

        #region Delegate Implementations

        /// <summary>
        /// Media stream source delegate
        /// </summary>
        /// <param name="frame">frame object containing audio or video data</param>
        public delegate void FrameHandledEventHandler(Frame frame);

        /// <summary>
        /// Image source available delegate
        /// </summary>
        /// <param name="source">image source</param>
        public delegate void ImageSourceAvailableEventHandler(ImageSource source);

        #endregion

        #region Public Methods

        /// <summary>
        /// Handle a new frame by subsequent passing to the MediaStreamSource. If a sample has not been requested one will be buffered.
        /// </summary>
        /// <param name="frame">Audio or Video frame data.</param>
        public void HandleNewFrame(Frame frame)
        {
            lock (this)
            {


                // Add to buffer
                lock (_framesQueue)
                {
                    _framesQueue.Enqueue(frame);
                }

                if (frame is VideoFrame)
                {
                    LogService.LogInfo(string.Format("MediaStreamSourceHandler::HandleNewFrame: New video frame - Buffer size - {0}", _framesQueue.Count));
                }
                else if (frame is AudioFrame)
                {
                    LogService.LogInfo(string.Format("MediaStreamSourceHandler::HandleNewFrame: New audio frame - Buffer size - {0}", _framesQueue.Count));
                }

                // Depending on our state of the Stream Source do something.
                switch (_state)
                {

                    // While opening, every new frame retries initialisation with the frame at the
                    // head of the queue. This completes the open once the first frame has arrived
                    // after OpenMediaAsync.
                    case MediaStreamSourceState.Opening:
                        InitializeMediaStreamSource();
                        break;

                    case MediaStreamSourceState.Active:
                        if (_bIsWaitingForSample && CanPlay)
                            SendSample();
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the pending frames.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Frame> GetPendingFrames()
        {
            // This returns the live queue with no lock and no copy. If another thread enqueues
            // while the caller is enumerating, the enumeration can throw.
            return _framesQueue;
        }

        /// <summary>
        /// Gets the pending frames count.
        /// </summary>
        /// <returns></returns>
        public int GetPendingFramesCount()
        {
            return _framesQueue.Count;
        }

        /// <summary>
        /// Clears all pending frames.
        /// </summary>
        public void ClearAllPendingFrames()
        {
            lock (_framesQueue)
            {
                _framesQueue.Clear();
            }
        }


        #endregion

        #region Override Methods

        /// <summary>
        /// Close the current media stream.
        /// </summary>
        protected override void CloseMedia()
        {
            lock (this)
            {
                _jpegDisplayThread = null;
            }
        }

        /// <summary>
        /// Get (advanced logging) diagnostic information about the playout quality.
        /// </summary>
        /// <param name="diagnosticKind">Class of diagnostic information requested.</param>
        protected override void GetDiagnosticAsync(MediaStreamSourceDiagnosticKind diagnosticKind)
        {
        }

        /// <summary>
        /// Fetch the next chunk of media to parse ready for playout.
        /// </summary>
        /// <param name="mediaStreamType">Type of samples to perform.</param>
        protected override void GetSampleAsync(MediaStreamType mediaStreamType)
        {
            bool isCheck;

            lock (this)
            {
                lock (_framesQueue)
                {
                    // A sample is sent only when frames are waiting and playback is allowed.
                    // Otherwise the request is parked with a progress of 0 and no sample is
                    // reported.
                    isCheck = (_framesQueue.Count > 0 && CanPlay);
                }

                if (!isCheck)
                {
                    // Insert Buffering here                        
                    LogService.LogInfo(string.Format("MediaStreamSourceHandler::GetSampleAsync - buffering - {0}", mediaStreamType));

                    // Signal that we have no frame and wait until available
                    ReportGetSampleProgress(0.0);
                    // This flag remembers the pending request. HandleNewFrame or the CanPlay
                    // setter answers it when a frame arrives or playback is allowed again.
                    _bIsWaitingForSample = true;
                    return;
                }

                LogService.LogInfo(string.Format("MediaStreamSourceHandler::GetSampleAsync - Sending Sample - {0}", mediaStreamType));
                SendSample();

            }
        }

        /// <summary>
        /// Implementation of the Silverlight media streaming interfaces.
        /// </summary>
        protected override void OpenMediaAsync()
        {
            lock (this)
            {
                _state = MediaStreamSourceState.Opening;

                lock (_framesQueue)
                {
                    // If frames are already buffered when the player opens, the open completes at
                    // once. Otherwise it completes when the first frame arrives in HandleNewFrame.
                    if (_framesQueue.Count > 0)
                        InitializeMediaStreamSource();
                }
            }
        }

        /// <summary>
        /// Perform a seek operation within the media stream.
        /// </summary>
        /// <param name="seekToTime">Time to seek to.</param>
        protected override void SeekAsync(long seekToTime)
        {
            // The stream is live, so a seek is acknowledged at the requested time without changing
            // the queue or the timestamp.
            ReportSeekCompleted(seekToTime);
        }

        /// <summary>
        /// Switch the media stream to the desired description
        /// </summary>
        /// <param name="mediaStreamDescription">Media stream description to play.</param>
        protected override void SwitchMediaStreamAsync(MediaStreamDescription mediaStreamDescription)
        {
            ReportSwitchMediaStreamCompleted(mediaStreamDescription);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Initialize the underlying media stream source.
        /// </summary>
        private void InitializeMediaStreamSource()
        {
            Frame frame = null;
            LogService.LogInfo(string.Format("MediaStreamSourceHandler::InitializeMediaStreamSource()"));

            lock (_framesQueue)
            {
                // Peek leaves the first frame in the queue, so it is still delivered as the first
                // sample after the stream is described.
                frame = _framesQueue.Peek();
            }

            // Depending on type of frame do something
            if (frame is VideoFrame)
            {
                // A frame that is neither video nor audio leaves the state at Opening, and no open
                // completion is reported.
                InitializeVideoMedia(frame as VideoFrame);
            }
            else if (frame is AudioFrame)
            {
                InitializeAudioMedia(frame as AudioFrame);
            }



        }

        /// <summary>
        /// Initializes video frame for media streamer
        /// </summary>
        /// <param name="videoFrame">The video frame.</param>
        private void InitializeVideoMedia(VideoFrame videoFrame)
        {
            List<MediaStreamDescription> availableStreams = new List<MediaStreamDescription>();
            Dictionary<MediaSourceAttributesKeys, string> streamSourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();
            Dictionary<MediaStreamAttributeKeys, string> streamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();

            // And the Video
            LogService.LogInfo(string.Format("MediaStreamSourceHandler::InitializeVideoMedia()"));

            switch (videoFrame.VideoFormat)
            {
                case VideoFormat.H264:
                    streamAttributes[MediaStreamAttributeKeys.VideoFourCC] = "H264";
                   
                    break;
                case VideoFormat.JPEG:
                    // JPEG is not decoded by the media pipeline. A background thread drains the
                    // queue and paces the frames itself, so GetSampleAsync never delivers JPEG
                    // samples through the player.
                    _jpegDisplayThread = new Thread(new ThreadStart(JpegDisplayProc));
                    _jpegDisplayThread.IsBackground = true;
                    _jpegDisplayThread.Start();
                    // JPEG goes active at once, and line 348 sets the same state again. Frames
                    // that arrive later are then handled in the Active branch of HandleNewFrame
                    // rather than reopening the stream.
                    _state = MediaStreamSourceState.Active;
                    break;
            }
            streamAttributes[MediaStreamAttributeKeys.Width] = videoFrame.Width.ToString();
            streamAttributes[MediaStreamAttributeKeys.Height] = videoFrame.Height.ToString();

            _mediaStreamDescription = new MediaStreamDescription(MediaStreamType.Video, streamAttributes);
            availableStreams.Add(_mediaStreamDescription);

            streamSourceAttributes[MediaSourceAttributesKeys.CanSeek] = false.ToString();
            // A duration of 0 together with CanSeek set to false describes an open-ended live
            // stream.
            streamSourceAttributes[MediaSourceAttributesKeys.Duration] = TimeSpan.FromMilliseconds(0).Ticks.ToString();

            _state = MediaStreamSourceState.Active;
            ReportOpenMediaCompleted(streamSourceAttributes, availableStreams);
        }


        /// <summary>
        /// Initializes audio frame for media streamer
        /// </summary>
        /// <param name="audioFrame">The audio frame.</param>
        private void InitializeAudioMedia(AudioFrame audioFrame)
        {
            List<MediaStreamDescription> availableStreams = new List<MediaStreamDescription>();
            Dictionary<MediaSourceAttributesKeys, string> streamSourceAttributes = new Dictionary<MediaSourceAttributesKeys, string>();
            Dictionary<MediaStreamAttributeKeys, string> streamAttributes = new Dictionary<MediaStreamAttributeKeys, string>();

            LogService.LogInfo(string.Format("MediaStreamSourceHandler::InitializeAudioMedia()"));

            //audio
            _waveFormatEx = new WaveFormatEx();
            _waveFormatEx.SamplesPerSec = audioFrame.SampleRate;
            _waveFormatEx.FormatTag = 1;
            _waveFormatEx.Channels = 1;
            _waveFormatEx.BitsPerSample = 16;
            // BlockAlign is the number of bytes in one sample frame. One channel at 16 bits gives
            // 1 * 16 / 8 = 2.
            _waveFormatEx.BlockAlign = (short)(_waveFormatEx.Channels * _waveFormatEx.BitsPerSample / 8);
            // At 8000 Hz this gives 8000 * 2 = 16000 bytes per second. SampleRate is taken
            // unchanged from the first audio frame.
            _waveFormatEx.AvgBytesPerSec = _waveFormatEx.SamplesPerSec * _waveFormatEx.BlockAlign;
            _waveFormatEx.Size = 0;
            _waveFormatEx.ext = null;

            // Initialize MediaStreamDescription for audio
            streamAttributes[MediaStreamAttributeKeys.CodecPrivateData] = _waveFormatEx.ToHexString();


            // One stream description is used for every sample, so a session carries either audio
            // or video, chosen by whichever frame arrived first.
            _mediaStreamDescription = new MediaStreamDescription(MediaStreamType.Audio, streamAttributes);
            availableStreams.Add(_mediaStreamDescription);

            streamSourceAttributes[MediaSourceAttributesKeys.CanSeek] = false.ToString();
            streamSourceAttributes[MediaSourceAttributesKeys.Duration] = TimeSpan.FromMilliseconds(0).Ticks.ToString();

            _state = MediaStreamSourceState.Active;
            ReportOpenMediaCompleted(streamSourceAttributes, availableStreams);

        }

        /// <summary>
        /// Checks the type a frame so far and queues up consequently
        /// </summary>
        private void SendSample()
        {
            Frame frame = null;

            LogService.LogInfo(string.Format("MediaStreamSourceHandler::SendSample()"));

            lock (_framesQueue)
            {
                // An empty queue returns without reporting a sample. Callers check the count
                // beforehand under the outer lock.
                if (_framesQueue.Count == 0)
                    return;

                frame = _framesQueue.Peek();
                if (frame is VideoFrame && (frame as VideoFrame).VideoFormat == VideoFormat.JPEG)
                    return;
                _framesQueue.Dequeue();

                // Depending on type of frame do something
                if (frame is VideoFrame)
                {
                    // Samples are reported while the queue lock is still held, so the JPEG thread
                    // cannot dequeue at the same time.
                    SendVideoSample(frame as VideoFrame);

                }
                else if (frame is AudioFrame)
                {
                    SendAudioSample(frame as AudioFrame);

                }
            }
        }

        /// <summary>
        /// Implementation of the Silverlight media streaming interface.
        /// </summary>
        /// <param name="videoFrame">The video frame.</param>
        private void SendVideoSample(VideoFrame videoFrame)
        {

            LogService.LogInfo(string.Format("MediaStreamSourceHandler::SendVideoSample()"));

            switch (videoFrame.VideoFormat)
            {
                case VideoFormat.H264:
                    SendH264Sample(videoFrame);
                    break;

                case VideoFormat.JPEG:
                    SendJpegSample(videoFrame);
                    break;
            }
        }

        private void SendH264Sample(VideoFrame videoFrame)
        {
            Dictionary<MediaSampleAttributeKeys, string> mediaSampleAttrs = new Dictionary<MediaSampleAttributeKeys, string>();

            // Progress of 1 is reported only when an earlier request was answered with buffering.
            // This closes the progress report that was opened at 0.
            if (_bIsWaitingForSample)
                ReportGetSampleProgress(1);
            _bIsWaitingForSample = false;

            // Send the video
            using (MemoryStream videoStream = new MemoryStream(videoFrame.FrameBytes))
            {
                {
                    // For video, the timestamp is advanced before the sample is stamped, so each
                    // frame carries its own gap. For example, a 40 ms gap adds 400000 ticks,
                    // because one millisecond is 10000 ticks.
                    _currentTimeStamp += TimeSpan.FromMilliseconds(videoFrame.DiffFromLastTimestamp).Ticks;
                    mediaSampleAttrs[MediaSampleAttributeKeys.BufferWidth] = videoFrame.Width.ToString();
                    mediaSampleAttrs[MediaSampleAttributeKeys.BufferHeight] = videoFrame.Height.ToString();
                    
                        MediaStreamSample videoSample = new MediaStreamSample(_mediaStreamDescription, videoStream, 0, videoStream.Length, _currentTimeStamp, mediaSampleAttrs);
                        
                        {
                        ReportGetSampleCompleted(videoSample);
                        }
                }
            }

            // Raise event new frame
            if (FrameHandled != null)
                FrameHandled(videoFrame);
               
           
        }
        

        private void SendJpegSample(VideoFrame videoFrame)
        {
            var tVideoFrame = videoFrame;
            if (tVideoFrame == null)
                return;

            // BitmapImage has to be created on the interface thread, so decoding and the event are
            // posted there. The frame is captured in a local for the delegate.
            Execute.Instance.PostToUiThread(new SendOrPostCallback(delegate(object state)
            {
                using (MemoryStream imageStream = new MemoryStream(tVideoFrame.FrameBytes))
                {
                    try
                    {
                        BitmapImage image = new BitmapImage();
                        image.SetSource(imageStream);

                        if (ImageSourceAvailable != null)
                            ImageSourceAvailable(image);
                    }
                    catch
                    {
                        //silently ignore. 
                    }
                    finally
                    {
                        // FrameHandled is raised even when decoding fails, so every dequeued JPEG
                        // frame is reported exactly once.
                        if (FrameHandled != null)
                            FrameHandled(tVideoFrame);
                    }
                }
            }), null);
        }

        private void JpegDisplayProc()
        {
            Frame frame=null;
            int toWait=0;
            bool isCheck = false;
            double diffTimestamp=0;

            while (_jpegDisplayThread == Thread.CurrentThread)
            {
                // The loop runs while this thread is the current display thread and polls every
                // 5 ms while playback is paused or the queue is empty.
                if (!CanPlay)
                {
                    Thread.Sleep(5);
                    continue;
                }

                lock (_framesQueue)
                {
                    isCheck = (_framesQueue.Count > 0);
                }

                if (!isCheck)
                {
                    Thread.Sleep(5);
                    continue;
                }

                lock (_framesQueue)
                {
                    if (_framesQueue.Count == 0)
                        continue;
                    frame = _framesQueue.Dequeue();
                }

                diffTimestamp = frame.DiffFromLastTimestamp;

                // The gap is treated as milliseconds and cut down to an integer. A gap of zero or
                // less is shown without waiting.
                toWait = (int)diffTimestamp;
                if(toWait>0)
                    Thread.Sleep(toWait);

                // A frame that is not a VideoFrame becomes null through the as cast and is dropped
                // by the check in SendJpegSample.
                SendJpegSample(frame as VideoFrame);

            }

        }


        /// <summary>
        /// Implementation of the Silverlight media streaming interface.
        /// </summary>
        /// <param name="audioFrame">The audio frame.</param>
        private void SendAudioSample(AudioFrame audioFrame)
        {

            LogService.LogInfo(string.Format("MediaStreamSourceHandler::SendAudioSample()"));

            if (_bIsWaitingForSample)
                ReportGetSampleProgress(1);
            _bIsWaitingForSample = false;

            // Send the audio
            using (MemoryStream audioStream = new MemoryStream(audioFrame.FrameBytes))
            {
                {
                    MediaStreamSample audioSample = new MediaStreamSample(_mediaStreamDescription, audioStream, 0, audioStream.Length, _currentTimeStamp, _emptySampleDictionary);

                    ReportGetSampleCompleted(audioSample);
                    // For audio, the timestamp is advanced after the sample is reported, so a
                    // frame is stamped with the running time reached before its own gap is added.
                    // This is the reverse of the video order.
                    _currentTimeStamp += TimeSpan.FromMilliseconds(audioFrame.DiffFromLastTimestamp).Ticks;


                }
            }

            // Raise event new frame
            if (FrameHandled != null)
                FrameHandled(audioFrame);

        }
        #endregion
    }
}
