namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// Live video parameters, sent as quality, mode, fps and force of the stream request.
    /// </summary>
    public class LiveVideoActivateParams : VideoActivateParams
    {
        public ulong Quality { get; set; }

        public ulong Mode { get; set; }

        public ulong FPS { get; set; }

        public ulong Force { get; set; }
    }
}
