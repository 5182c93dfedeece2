/*
 * Extends Frame with a width, height and video format, all settable without any checks.
 */
namespace Valnebex.Web.Silverlight.Core.Streams.Video
{
    using Valnebex.Web.Silverlight.Core.DomainModel;

    public class VideoFrame : Frame
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public VideoFormat VideoFormat { get; set; }
    }
}
