/*
 * Builds the start-macro URL from a site URI and a macro name, accepting a macro name on its own.
 */
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace QuataTec
{
    /// <summary>
    /// Request class to query the if a macro needs to be started.
    /// </summary>
    class StartMacroRequest : BaseRequest
    {
        public StartMacroRequest()
            : base("start-macro?siteuri={0}&macroname={1}",
                "Starts a macro in a site.\n" +
                "Parameters: siteuri, macroname")
        {
        }

        /// <summary>
        /// Reports a bad parameter and returns false when there are no arguments. One argument such
        /// as {"M1"} becomes {"", "M1"}, an empty site URI plus the macro name, and the replacement
        /// is seen by the caller through ref. Two or more arguments are passed to Format unchanged.
        /// </summary>
        protected override bool FormatParametersInRequest(ref string[] url_params)
        {
            if (url_params == null || url_params.Length == 0)
            {
                BadParameterRequestMessage();
                return false;
            }
            string[] tempArgs = new string[2];
            if (url_params.Length == 1)
            {
                tempArgs[0] = "";
                tempArgs[1] = url_params[0];
                url_params = tempArgs;
            }
            m_UrlRequest = string.Format(m_Url, url_params);
            return true;
        }
    }
}
