using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.Playback
{
    /// <summary>
    /// Opens a recording search over StartDate to EndDate; the response gives the token
    /// SearchEndRequest later uses.
    /// </summary>
    [DataContract(Namespace = "http://PritaVio/2013/01/SearchStartRequest")]
    [JsonConverter(typeof(WebApiConverter))]
    public class SearchStartRequest 
    {
        #region Properties

       /// <summary>
        /// NVR Identification
        /// </summary>
       [DataMember]
       [RequestIgnore]
        public Guid SourceId { get; set; }


        /// <summary>
        /// Start of search period
        /// </summary>
        [DataMember]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// End of search period
        /// </summary>
        [DataMember]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Minimal gap between recordings for search record
        /// </summary>
        [DataMember]
        public TimeSpan MinGapPeriod { get; set; }

        /// <summary>
        /// TimeOut for search process, in case there is no response in this time from NVR, search itself will be terminated and Search Token invalidate.
        /// 0 (ZERO) Based.
        /// </summary>
        [DataMember]
        public TimeSpan TimeOut { get; set; }

        #endregion
    }
}
