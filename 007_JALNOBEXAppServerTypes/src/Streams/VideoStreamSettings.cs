/*
 * Pairs an option id with the VideoStream settings for that option. The two-argument constructor
 * stores both as given. The empty one leaves OptionId at Guid.Empty and OptionSettings null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.Streams
{
    [DataContract]
    [JsonConverter(typeof (WebApiConverter))]
    public class VideoStreamSettings  
    {
        public VideoStreamSettings()
        {
            
        }
        public VideoStreamSettings(Guid optionId, VideoStream settings)
        {
            OptionId = optionId;
            OptionSettings = settings;
        }
        [DataMember]
        public Guid OptionId { get; set; }
        [DataMember]
        public VideoStream OptionSettings { get; set; }
    }
}
