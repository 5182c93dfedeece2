/*
 * Builds the server address of a live camera's stream from the activation parameters, then copies
 * everything the running stream reports (picture, format, frame rate, connection state and
 * message, picture size, last frame time) onto the camera the stream is bound to. Each member
 * reads the device through Camera, so the stream must have a LiveCamera as its Device; with any
 * other device the cast yields null and each member throws NullReferenceException.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Valnebex.Web.Silverlight.Core.DomainModel;
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace Valnebex.Web.Silverlight.Core.Streams.Video
{
    /// <summary>
    /// Live video of a LiveCamera: camera/{uri}/stream with the activation's quality, mode, fps
    /// and force flags. What the stream shows goes to the camera's properties.
    /// </summary>
    public class LiveVideoStream : HttpStream
    {
        public LiveVideoStream()
            : base(StreamType.LiveVideo)
        {
        }

        private LiveCamera Camera
        {
            get { return Device as LiveCamera; }
        }

        protected override string GetStreamUrl()
        {
            // When ActivateParams is null or of another type, the defaults of a fresh
            // LiveVideoActivateParams fill the query, so a URL is still built.
            LiveVideoActivateParams activateParams = ActivateParams as LiveVideoActivateParams ?? new LiveVideoActivateParams();
            // The four flags go into the query as their ToString text, in this fixed order after
            // the camera's Uri.
            return string.Format("camera/{0}/stream?quality={1}&mode={2}&fps={3}&force={4}",
                Camera.Uri, activateParams.Quality, activateParams.Mode, activateParams.FPS, activateParams.Force);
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
            // A UTC time is shifted to the machine's zone and a Local one is kept as it is, so the
            // camera always holds local time.
            Camera.LastFrameTime = frameTime.ToLocalTime();
        }
    }
}
