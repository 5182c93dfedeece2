using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// A single tour item defining the view and its dwell time.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/TourItem")]
    public class TourItem
    {
        /// <summary>
        /// Gets or sets the tour item id.
        /// </summary>
        /// <value>tour item id.</value>
        [RequestIgnore]
        [ResponseIgnore]
        public Guid Id { get; set; }

        /// <summary>
        /// The id of the tour. This is a read-only property.
        /// </summary>
        [RequestIgnore]
        [ResponseIgnore]
        public Guid TourId { get; set; }

        /// <summary>
        /// The id of the view this tour item displays.
        /// </summary>
        [HelpInfo("The id of the view the current tour item displays.")]
        [DataMember]
        public Guid ViewId { get; set; }

        /// <summary>
        /// Gets or sets the order index.
        /// </summary>
        /// <value>order index.</value>
        [HelpInfo("The order index of the tour item.")]
        [DataMember]
        public Int64 Order { get; set; }

        /// <summary>
        /// The dwell time of this view while displaying it in the tour.
        /// </summary>
        [HelpInfo("The time (in seconds) the client application waits before showing the next tour item.")]
        [DataMember]
        public Int64 DwellTime { get; set; }
    }
}
