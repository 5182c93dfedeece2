using Valnebex.Web.Silverlight.Core.DomainModel;

namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// Receiver of what a stream connection reads: frames and the server's stream events, each
    /// with the stream context it came on.
    /// </summary>
    public interface IFrameHandler
    {
        void HandleNewVideoFrame(byte[] aFrameBytes, VideoFormat format, ulong timeStamp, int width, int height);
        void HandleNewAudioFrame(byte[] aFrameBytes, int sampleRate, ulong timeStamp);

        void OnEventEndOfStream(ulong nContextId);
        void OnEventEndOfFile(ulong nContextId);
        void OnEventUnsupportedFormat(ulong nContextId);
    }
}
