/*
 * Request for the list-group-devices path, with the group URI as its only placeholder.
 */
namespace QuataTec
{
  internal class GetGroupDevicesRequest : BaseRequest
  {
    public GetGroupDevicesRequest()
      : base(@"list-group-devices?groupuri={0}")
    {
    }
  }  // GetGroupDevicesRequest class
}
