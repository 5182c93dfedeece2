/*
 * Feeds a microphone's live audio through the connection cycle of HttpStream, which asks this
 * class for the request path and sample rate each time it starts connecting. Each audio part then
 * reaches the handler with that rate. The picture members are empty, and only the device name and
 * the frame time reach the microphone.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Streams.Audio
{
    /// <summary>
    /// Live audio of a LiveMicrophone: camera/{uri}/stream, whose audio parts are samples at the
    /// microphone's sample rate and go to this stream's MediaStreamSource. A microphone has no
    /// picture, so the picture members do nothing.
    /// </summary>
    public class LiveAudioStream : HttpStream
    {
        public LiveAudioStream()
            : base(StreamType.LiveAudio)
        {
        }

        /// <summary>
        /// Null when the device is not a LiveMicrophone; GetDeviceName and SetNewFrameTime check
        /// for that case.
        /// </summary>
        private LiveMicrophone Microphone
        {
            get { return Device as LiveMicrophone; }
        }

        protected override string GetStreamUrl()
        {
            return string.Format("camera/{0}/stream", Microphone.Uri);
        }

        /// <summary>
        /// Read once per connection start, so a changed microphone rate only takes effect on the
        /// next Activate or Reconnect.
        /// </summary>
        protected override int GetAudioSampleRate()
        {
            return SampleRateToHertz(Microphone.SampleRate);
        }

        public static int SampleRateToHertz(SampleRate sampleRate)
        {
            switch (sampleRate)
            {
                case SampleRate.Rate16000:
                    return 16000;
                case SampleRate.Rate24000:
                    return 24000;
                // Any value other than the two above falls back to 8000 Hz.
                default:
                    return 8000;
            }
        }

        public override void SetImageSource(ImageSource source)
        {
        }

        public override void SetVideoFormat(VideoFormat format)
        {
        }

        public override void UpdateFps(string sFpsDescription)
        {
        }

        public override void UpdateConnectingMessage(string sConnectingMessage)
        {
        }

        public override void UpdateIsConnected(bool bIsConnected)
        {
        }

        public override void SetImageSize(Size size)
        {
        }

        public override string GetDeviceName()
        {
            return Microphone == null ? string.Empty : Microphone.Name;
        }

        /// <summary>
        /// A UTC frame time of 12:00 on a UTC+2 client is stored as 14:00.
        /// </summary>
        public override void SetNewFrameTime(DateTime frameTime)
        {
            if (Microphone != null)
                Microphone.LastFrameTime = frameTime.ToLocalTime();
        }
    }
}
