/*
 * Playback stream request: device URI, assistant URI, start time and metadata fill {0} to {3},
 * named in order.
 */
using System;

namespace QuataTec
{
  internal class StartMobilePlaybackStreamRequest : StartMobileStreamRequest
  {
    public StartMobilePlaybackStreamRequest()
      : base(@"playback/{0}/stream?assistanturi={1}&starttime={2}&metadata={3}")
    {
      m_ParamNames = new String[] { "deviceuri", "assistanturi", "starttime", "metadata" };
      m_ParamCount = 4;
    }

  }  // StartMobilePlaybackStreamRequest class
}
