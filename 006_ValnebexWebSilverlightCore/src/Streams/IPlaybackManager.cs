namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// Speed and pause control of a playback stream (live streams do not implement it).
    /// </summary>
    public interface IPlaybackManager
    {
        bool RequestChangePlaybackSpeed(int nPlayStep, uint nSpeed);
        bool RequestPausePlayback();
    }
}
