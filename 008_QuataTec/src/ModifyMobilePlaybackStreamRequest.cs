namespace QuataTec
{
  /// <summary>
  /// Changes a running playback stream; params are the stream context and the speed, a
  /// PlaybackSpeedEnum value (speed times 100, negative backwards).
  /// </summary>
  internal class ModifyMobilePlaybackStreamRequest : BaseRequest
  {
    public ModifyMobilePlaybackStreamRequest()
      : base(@"modify-playback-stream?streamcontext={0}&speed={1}",
             "Changes the speed of a playback stream.\nParameters: streamcontext, speed (100 = x1 forward, -200 = x2 backward).")
    {
    }
  }  // ModifyMobilePlaybackStreamRequest class
}
