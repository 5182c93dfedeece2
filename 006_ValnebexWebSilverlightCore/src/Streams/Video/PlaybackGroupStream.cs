/*
 * Plays a PlaybackGroup as two streams: this one, through the inherited playback logic, serves the
 * group's camera, and a nested audio stream serves the group's microphone. Activate sets up and
 * starts the audio before the video. Deactivate, speed changes and pause go to the audio first and
 * then to the video. The audio takes its start time from the video's activation parameters, and
 * later the video's PlaybackTime tells it where to go on from. The group holds the paused flag and
 * the last frame time, while the picture properties stay on its camera.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.DomainModel.Playback;
using Valnebex.Web.Silverlight.Core.Streams.Audio;

namespace Valnebex.Web.Silverlight.Core.Streams.Video
{
    /// <summary>
    /// Recorded video with sound of a PlaybackGroup: this stream plays the group's camera, a
    /// second one the group's microphone from the same time; each has its MediaStreamSource.
    /// Activation, deactivation, speed and pause act on both.
    /// </summary>
    public class PlaybackGroupStream : PlaybackStream
    {
        /// <summary>
        /// Created once and reused, so each Activate sets its device and parameters again.
        /// </summary>
        private readonly GroupAudioStream _audioStream = new GroupAudioStream();

        private PlaybackGroup Group
        {
            get { return Device as PlaybackGroup; }
        }

        /// <summary>
        /// Points the inherited URL building and picture setters at the group's camera instead of
        /// the Device itself.
        /// </summary>
        protected override PlaybackCamera Camera
        {
            get { return Group.Camera; }
        }

        public MediaStreamSource GetVideoMediaStreamSource()
        {
            return this;
        }

        public MediaStreamSource GetAudioMediaStreamSource()
        {
            return _audioStream;
        }

        public override bool Activate()
        {
            // A group without a microphone plays video only. The audio stream's speed and pause
            // calls then return false while its ContextId is 0.
            if (Group.Microphone != null)
            {
                _audioStream.Device = Group.Microphone;
                // InitTime is copied so both streams start at the same moment. The cast throws if
                // the activation parameters are not PlaybackVideoActivateParams.
                _audioStream.ActivateParams = new PlaybackVideoActivateParams
                {
                    AssistantUri = Group.Microphone.AssistantName,
                    InitTime = ((PlaybackVideoActivateParams)ActivateParams).InitTime
                };
                // Its result is not used: the value returned is the video's alone.
                _audioStream.Activate();
            }
            return base.Activate();
        }

        public override bool Deactivate()
        {
            _audioStream.Deactivate();
            return base.Deactivate();
        }

        public override bool RequestChangePlaybackSpeed(int nPlayStep, uint nSpeed)
        {
            // The microphone goes on from the time the camera has reached.
            _audioStream.RequestChangePlaybackSpeed(nPlayStep, nSpeed, PlaybackTime);
            return base.RequestChangePlaybackSpeed(nPlayStep, nSpeed);
        }

        public override bool RequestPausePlayback()
        {
            _audioStream.RequestPausePlayback();
            return base.RequestPausePlayback();
        }

        protected override void SetPaused()
        {
            // The group, not the camera, is marked paused when the recording ends.
            Group.IsPaused = true;
        }

        public override void SetNewFrameTime(DateTime frameTime)
        {
            // The base keeps the timestamp for PlaybackTime, and the group gets the same time in
            // local form.
            base.SetNewFrameTime(frameTime);
            Group.LastFrameTime = frameTime.ToLocalTime();
        }

        /// <summary>
        /// The microphone's part of the group: audio from playback/{uri}/stream.
        /// </summary>
        private class GroupAudioStream : LiveAudioStream
        {
            private PlaybackMicrophone Microphone
            {
                get { return Device as PlaybackMicrophone; }
            }

            protected override string GetStreamUrl()
            {
                // Same address form as the camera's, built with the microphone's Uri and the
                // shared start time.
                return PlaybackUrl(Microphone.Uri, ActivateParams as PlaybackVideoActivateParams);
            }

            protected override int GetAudioSampleRate()
            {
                return SampleRateToHertz(Microphone.SampleRate);
            }

            public override string GetDeviceName()
            {
                return Microphone.Name;
            }

            /// <summary>
            /// Left empty so audio frames neither move the group's time nor a resume point. The
            /// video alone drives PlaybackTime.
            /// </summary>
            public override void SetNewFrameTime(DateTime frameTime)
            {
            }

            /// <summary>
            /// The start time comes from the caller, because this stream records no frame times of
            /// its own.
            /// </summary>
            public bool RequestChangePlaybackSpeed(int nPlayStep, uint nSpeed, ulong nStartTime)
            {
                // Without a context there is nothing to change, and the server is not called.
                if (ContextId == 0)
                    return false;
                return Services.PlaybackVideo.PlaybackVideoService.RequestChangePlaybackSpeed(ContextId, nPlayStep, nSpeed, nStartTime);
            }

            public bool RequestPausePlayback()
            {
                if (ContextId == 0)
                    return false;
                return Services.PlaybackVideo.PlaybackVideoService.RequestPausePlayback(ContextId);
            }
        }
    }
}
