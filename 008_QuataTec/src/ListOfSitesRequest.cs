/*
 * Names the list-sites endpoint; everything else is inherited from BaseRequest.
 */
namespace QuataTec
{
    public class ListOfSitesRequest : BaseRequest
    {
        public ListOfSitesRequest() : base("list-sites") { }
    }
}
