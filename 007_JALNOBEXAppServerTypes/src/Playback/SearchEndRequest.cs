/*
 * Carries only the search token, which identifies the search to end. No source or time range is
 * sent with it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.Playback
{
    [DataContract(Namespace = "http://PritaVio/2013/01/SearchEndRequest")]
    [JsonConverter(typeof(WebApiConverter))]
    public class SearchEndRequest
    {
        #region Properties

        /// <summary>
        /// Search Token to track the search process
        /// </summary>
        [DataMember]
        public string SearchToken { get;  set; }

        #endregion
    }
}
