/*
 * Builds the stop-macro URL from a site URI and an optional macro name, accepting a single
 * argument as well.
 */
using Valnebex.Web.Silverlight.Core.DomainModel;

namespace QuataTec
{
    /// <summary>
    /// Request class to query the if a macro needs to be stopped.
    /// </summary>
    class StopMacroRequest : BaseRequest
    {
        public StopMacroRequest()
            : base("stop-macro?siteuri={0}&macroname={1}",
                "Stops a macro in a site.\n" +
                "Parameters: siteuri, macroname(empty name will stop all macros).")
        {
        }

        /// <summary>
        /// Reports a bad parameter and returns false for no arguments. A single argument like
        /// {"M1"} is treated as the macro name, giving {"", "M1"} with an empty site URI, and the
        /// caller sees the new array through ref. Longer arrays are formatted unchanged.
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
