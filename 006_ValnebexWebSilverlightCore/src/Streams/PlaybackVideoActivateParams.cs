using System;

namespace Valnebex.Web.Silverlight.Core.Streams
{
    /// <summary>
    /// Playback parameters: the assistant (the site that serves the recording) and the start time.
    /// </summary>
    public class PlaybackVideoActivateParams : VideoActivateParams
    {
        public string AssistantUri { get; set; }

        public DateTime InitTime { get; set; }
    }
}
