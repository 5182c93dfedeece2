using System;
using System.Windows;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.Services.PlaybackVideo;

namespace Valnebex.Web.Silverlight.Core.Streams.Video
{
    /// <summary>
    /// Recorded video of a PlaybackCamera: playback/{uri}/stream from the activation's start time
    /// through its assistant. Speed and pause go to the server for this stream's context; the end
    /// of the recording pauses the camera and ends the stream.
    /// </summary>
    public class PlaybackStream : HttpStream, IPlaybackManager
    {
        private ulong _nLastFrameTimeStamp = 0;

        public PlaybackStream()
            : base(StreamType.PlaybackVideo)
        {
        }

        /// <summary>
        /// The camera whose picture this stream shows.
        /// </summary>
        protected virtual PlaybackCamera Camera
        {
            get { return Device as PlaybackCamera; }
        }

        protected override string GetStreamUrl()
        {
            return PlaybackUrl(Camera.Uri, ActivateParams as PlaybackVideoActivateParams);
        }

        /// <summary>
        /// playback/{uri}/stream?assistanturi=&amp;starttime=&amp;metadata=, the start time in ms
        /// since 1601 UTC like the frames' timestamps.
        /// </summary>
        public static string PlaybackUrl(string sDeviceUri, PlaybackVideoActivateParams activateParams)
        {
            return string.Format("playback/{0}/stream?assistanturi={1}&starttime={2}&metadata=0",
                sDeviceUri, Uri.EscapeDataString(activateParams.AssistantUri ?? string.Empty), activateParams.InitTime.ToFileTime() / 10000);
        }

        #region IPlaybackManager

        public virtual bool RequestChangePlaybackSpeed(int nPlayStep, uint nSpeed)
        {
            if (ContextId == 0)
                return false;
            return PlaybackVideoService.RequestChangePlaybackSpeed(ContextId, nPlayStep, nSpeed, PlaybackTime);
        }

        /// <summary>
        /// The time the server goes on from: the last frame shown, or the start time (ms since
        /// 1601 UTC).
        /// </summary>
        protected ulong PlaybackTime
        {
            get { return _nLastFrameTimeStamp != 0 ? _nLastFrameTimeStamp : (ulong)(((PlaybackVideoActivateParams)ActivateParams).InitTime.ToFileTime() / 10000); }
        }

        public virtual bool RequestPausePlayback()
        {
            if (ContextId == 0)
                return false;
            return PlaybackVideoService.RequestPausePlayback(ContextId);
        }

        #endregion

        public override void OnVideoEventEndOfFile(ulong nContextId)
        {
            SetPaused();
            // Ended on a thread of its own: this is called from the display thread, which the
            // deactivation waits for.
            new System.Threading.Thread(() => Deactivate()) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Marks the device paused at the end of the recording.
        /// </summary>
        protected virtual void SetPaused()
        {
            Camera.IsPaused = true;
        }

        public override void SetImageSource(ImageSource source)
        {
            Camera.ImageSource = source;
        }

        public override void SetVideoFormat(VideoFormat format)
        {
            Camera.VideoFormat = format;
        }

        public override void UpdateFps(string sFpsDescription)
        {
            Camera.Fps = sFpsDescription;
        }

        public override void UpdateConnectingMessage(string sConnectingMessage)
        {
            Camera.ConnectingMessage = sConnectingMessage;
        }

        public override void UpdateIsConnected(bool bIsConnected)
        {
            Camera.IsConnected = bIsConnected;
        }

        public override void SetImageSize(Size size)
        {
            Camera.PictureWidth = size.Width;
            Camera.PictureHeight = size.Height;
        }

        public override string GetDeviceName()
        {
            return Camera.Name;
        }

        public override void SetNewFrameTime(DateTime frameTime)
        {
            _nLastFrameTimeStamp = (ulong)(frameTime.ToFileTimeUtc() / 10000);
        }
    }
}
