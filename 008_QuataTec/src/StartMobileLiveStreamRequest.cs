/*
 * Live camera stream request: device URI, quality, mode and frame rate fill {0} to {3}, named in
 * the same order.
 */
using System;
using System.Windows.Forms;

namespace QuataTec
{
  public class StartMobileLiveStreamRequest : StartMobileStreamRequest
  {
    public StartMobileLiveStreamRequest()
      : base(@"camera/{0}/stream?quality={1}&mode={2}&fps={3}&force=1")
    {
      m_ParamNames = new String[] { "deviceuri", "quality", "mode", "fps" };
      m_ParamCount = 4;
    }

  }  // StartMobileLiveStreamRequest class
}
