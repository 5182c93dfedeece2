/*
 * Request for the change-live-video-params path: camera context, quality and mode fill
 * placeholders {0} to {2}.
 */
namespace QuataTec
{
  internal class ChangeLiveVideoParamsRequest : BaseRequest
  {
    public ChangeLiveVideoParamsRequest()
      : base(@"change-live-video-params?cameracontext={0}&quality={1}&mode={2}")
    {
   	}
  }  // ChangeLiveVideoParamsRequest class
}
