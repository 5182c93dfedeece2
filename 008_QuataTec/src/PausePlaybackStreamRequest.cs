namespace QuataTec
{
    class PausePlaybackStreamRequest : BaseRequest
    {
        /// <summary>
        /// The single placeholder takes the stream context of the playback to pause.
        /// </summary>
        public PausePlaybackStreamRequest() : base ("pause-playback-stream?streamcontext={0}") {}

        // Use the base class for all functionality.
    }
}
