/*
 * Request for the list-devices path, with the site URI as its only placeholder.
 */
namespace QuataTec
{
  internal class ListOfDevicesRequest : BaseRequest
  {
    public ListOfDevicesRequest()
      : base(@"list-devices?siteuri={0}")
    {
    }
  }  // ListOfDevicesRequest class
}
