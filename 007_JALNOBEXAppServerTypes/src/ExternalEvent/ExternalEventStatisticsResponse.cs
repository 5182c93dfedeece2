/*
 * Holds rates and counts gathered by an external event listener, plus the listener's start time.
 * It is filled either in one step through the five-argument constructor or property by property
 * after the empty constructor.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.ExternalEvent
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ExternalEventStatistics")]
    [JsonConverter(typeof (WebApiConverter))]
    [HelpInfoAttribute("This is a collection of statistics collected while parsing external events.")]
    public class ExternalEventStatisticsResponse 
    {
        /// <summary>
        /// Each argument maps onto the property of the same name. The per-hour rates are float
        /// while the last-hour counts are int, so, for example, 12.5 events per hour and 12 events
        /// last hour can both be given.
        /// </summary>
        public ExternalEventStatisticsResponse(float eventsPerHour, float faultsPerHour, DateTime listenerStart, int eventsLastHour, int faultsLastHour)
        {
            EventsPerHour = eventsPerHour;
            FaultsPerHour = faultsPerHour;
            ListenerStart = listenerStart;
            EventsLastHour = eventsLastHour;
            FaultsLastHour = faultsLastHour;
        }

        /// <summary>
        /// Leaves the rates and counts at zero and ListenerStart at DateTime.MinValue.
        /// </summary>
        public ExternalEventStatisticsResponse()
        {
            
        }

        [DataMember]
        [HelpInfoAttribute("Total external events counter.")]
        public float EventsPerHour { get; set; }
        [DataMember]
        [HelpInfoAttribute("Total external events faults counter.")]
        public float FaultsPerHour { get; set; }
        [DataMember]
        [HelpInfoAttribute("External event listener start time.")]
        public DateTime ListenerStart { get; set; }
        [DataMember]
        [HelpInfoAttribute("Events per second since listener start time")]
        public int EventsLastHour { get; set; }
        [DataMember]
        [HelpInfoAttribute("Faults per second since listener start time")]
        public int FaultsLastHour { get; set; }
    }
}
