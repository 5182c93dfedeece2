/*
 * Request for the list-playback-sites path, with no placeholders to fill.
 */
namespace QuataTec
{
  internal class GetListOfPlaybackSitesRequest : BaseRequest
  {
    public GetListOfPlaybackSitesRequest()
      :base(@"list-playback-sites")
    {
    }
  }  // GetListOfPlaybackSitesRequest class
}
