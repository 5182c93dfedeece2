/*
 * Request for the stop-all-streams path, with no placeholders to fill.
 */
using System.Windows.Forms;

namespace QuataTec
{
  internal class StopAllStreamsRequest : BaseRequest
  {
    public StopAllStreamsRequest()
      : base(@"stop-all-streams")
    {
    }

  }  // StopAllStreamsRequest class
}
