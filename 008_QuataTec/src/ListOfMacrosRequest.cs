/*
 * Request for the list-macros path, whose formatting still works when no site URI is given.
 */
using System;

namespace QuataTec
{
  internal class ListOfMacrosRequest : BaseRequest
  {
    public ListOfMacrosRequest()
      : base(@"list-macros?siteuri={0}", "Request list of macros in a site.\nParameters: siteuri.")
    {
    }
    protected override bool FormatParametersInRequest(ref string[] url_params)
    {
      String[] newParm = { "" };
      // String.Format fails on a null or empty array, so it gets one empty string instead and
      // yields "siteuri=".
      if((url_params == null) || (url_params.Length == 0))
        url_params = newParm;

      m_UrlRequest = String.Format(m_Url, url_params);

      return true;
    } // FormatParametersInRequest

  }  // ListOfMacrosRequest class
}
