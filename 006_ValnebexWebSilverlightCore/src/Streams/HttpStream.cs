using System.Collections.Generic;
using System.Threading;
using Valnebex.Web.Silverlight.Core.Services.Logs;

namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// A stream fed by one stream request to the web server (a StreamConnection): activation
    /// opens the request on a thread of its own and reads it there, deactivation asks the server
    /// to stop it and closes it. The kinds of stream differ in their request and their device.
    /// </summary>
    public abstract class HttpStream : Stream
    {
        private StreamConnection _connection = null;
        private int _nGeneration = 0;
        private bool _bGotFrame = false;

        protected HttpStream(StreamType streamType)
            : base(streamType)
        {
        }

        /// <summary>
        /// The stream request below the server's base address.
        /// </summary>
        protected abstract string GetStreamUrl();

        /// <summary>
        /// Sample rate of the audio parts (audio streams only).
        /// </summary>
        protected virtual int GetAudioSampleRate()
        {
            return 0;
        }

        /// <summary>
        /// The server's context of the running request, 0 when none.
        /// </summary>
        protected ulong ContextId
        {
            get
            {
                StreamConnection connection = _connection;
                return connection == null ? 0 : connection.ContextId;
            }
        }

        public override bool Activate()
        {
            // An active stream activated again (a playback with a new start time) restarts its
            // request with the current parameters.
            if (CurrentState == State.Activated)
                return Reconnect();
            if (CurrentState == State.Activating)
                return true;

            CurrentState = State.Activating;
            StartConnecting();
            return true;
        }

        public override bool Deactivate()
        {
            if (CurrentState == State.Deactivated)
                return false;

            Interlocked.Increment(ref _nGeneration);
            StreamConnection connection = _connection;
            CurrentState = State.Deactivating;
            if (connection != null)
                connection.Close(true);
            CurrentState = State.Deactivated;
            _connection = null;
            RaiseDeactivatedEvent(true);
            return true;
        }

        public override bool ChangeParams(VideoActivateParams videoParams)
        {
            ActivateParams = videoParams;
            if (CurrentState != State.Activated)
                return false;
            return Reconnect();
        }

        public override IEnumerable<ulong> GetContextIds()
        {
            ulong nContextId = ContextId;
            if (nContextId != 0)
                yield return nContextId;
        }

        public override void HandleNewVideoFrame(byte[] aFrameBytes, DomainModel.VideoFormat format, ulong timeStamp, int width, int height)
        {
            _bGotFrame = true;
            base.HandleNewVideoFrame(aFrameBytes, format, timeStamp, width, height);
        }

        public override void HandleNewAudioFrame(byte[] aFrameBytes, int sampleRate, ulong timeStamp)
        {
            _bGotFrame = true;
            base.HandleNewAudioFrame(aFrameBytes, sampleRate, timeStamp);
        }

        /// <summary>
        /// Stops the running request and opens a new one; the new context replaces the old in
        /// the acks.
        /// </summary>
        protected bool Reconnect()
        {
            Interlocked.Increment(ref _nGeneration);
            StreamConnection connection = _connection;
            CurrentState = State.Deactivating;
            if (connection != null)
                connection.Close(true);
            _connection = null;
            CurrentState = State.Activating;
            StartConnecting();
            return true;
        }

        private void StartConnecting()
        {
            int nGeneration = Interlocked.Increment(ref _nGeneration);
            _bGotFrame = false;
            StreamConnection connection = new StreamConnection(this, GetStreamUrl()) { AudioSampleRate = GetAudioSampleRate() };
            Thread thread = new Thread(() => ConnectProc(connection, nGeneration)) { IsBackground = true, Name = "Stream " + GetDeviceName() };
            thread.Start();
        }

        private void ConnectProc(StreamConnection connection, int nGeneration)
        {
            if (!connection.Open())
            {
                if (nGeneration == _nGeneration)
                {
                    CurrentState = State.Deactivated;
                    RaiseActivatedEvent(false);
                }
                return;
            }

            // Deactivated or restarted while the request was on its way.
            if (nGeneration != _nGeneration)
            {
                connection.Close(true);
                return;
            }

            _connection = connection;
            CurrentState = State.Activated;
            RaiseActivatedEvent(true);
            LogService.LogInfo(string.Format("HttpStream: {0} activated, context {1}", GetDeviceName(), connection.ContextId));

            connection.Run();

            // An end of file with no frame before it has no display to pass it on.
            if (!_bGotFrame && nGeneration == _nGeneration && connection.EndOfFile)
                OnVideoEventEndOfFile(connection.ContextId);
        }

        #region events of the server

        public override void OnVideoEventEndOfStream(ulong nContextId)
        {
            UpdateIsConnected(false);
        }

        public override void OnVideoEventNoPlaybackRecord(ulong nContextId)
        {
            UpdateIsConnected(false);
        }

        public override void OnVideoEventUnsupportedResolution(ulong nContextId)
        {
            LogService.LogError("HttpStream: unsupported resolution on context " + nContextId);
        }

        public override void OnVideoEventUnsupportedFormat(ulong nContextId)
        {
            LogService.LogError("HttpStream: unsupported format on context " + nContextId);
        }

        public override void OnVideoEndOfPlaybackChunk(ulong nContextId)
        {
        }

        public override void OnVideoEventEndOfFile(ulong nContextId)
        {
        }

        #endregion
    }
}
