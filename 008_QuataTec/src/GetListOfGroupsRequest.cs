/*
 * Request for the list-groups path, with no placeholders to fill.
 */
namespace QuataTec
{
  internal class GetListOfGroupsRequest : BaseRequest
  {
    public GetListOfGroupsRequest()
      : base(@"list-groups")
    {
    }
  }  // GetListOfGroupsRequest class
}
