/*
 * Describes an audio stream: encoding, bit rate and sample rate on top of the shared Stream
 * members, with its source type and stream type fixed to audio values. Clone builds a separate
 * copy, including new multicast and streaming info objects.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.Streams
{
    [DataContract(Namespace = "http://PritaVio/2013/01/AudioStream")]
    [JsonConverter(typeof (WebApiConverter))]
    public class AudioStream : Stream
    {
        [DataMember]
        public Common.Types.AudioEncodingType Encoding { get; set; }
        [HelpInfoAttribute("Stream bitrate.")]
        [DataMember]
        public int BitRate { get; set; }
        [HelpInfoAttribute("Stream sample rate.")]
        [DataMember]
        public int SampleRate { get; set; }

        /// <summary>
        /// Has only a getter, so a source type sent for it cannot be stored. It is always
        /// AudioSource, which matches the EnumSpecificValues marker.
        /// </summary>
        [EnumSpecificValues(typeof (ResourceType), ResourceType.AudioSource)]
        [DataMember]
        [RequestIgnore]
        public override ResourceType SourceType
        {
            // The type of the stream must be the same type of the source.
            get { return ResourceType.AudioSource; }
        }

        /// <summary>
        /// Read-only and constant, like SourceType, and it carries both ignore markers.
        /// </summary>
        [RequestIgnore]
        [ResponseIgnore]
        public override StreamType Type
        {
            get { return StreamType.AudioStream; }
        }

        /// <summary>
        /// Copies the audio fields and the shared Stream values. Multicast, DeviceStreamingInfo and
        /// NvrStreamingInfo each get a new object with their fields copied, so changing the clone's
        /// multicast port, for example, leaves the original untouched. A null nested object stays
        /// null in the clone.
        /// </summary>
        public override object Clone()
        {
            var other = new AudioStream
            {
                BitRate = BitRate,
                Encoding = Encoding,
                SampleRate = SampleRate,

                Id = Id,
                Name = Name,
                SourceId = SourceId,
                Multicast = Multicast == null ? null : new Common.Types.MulticastConfiguration
                {
                    Port = Multicast.Port,
                    Address = Multicast.Address,
                    AutoStart = Multicast.AutoStart,
                    TTL = Multicast.TTL
                },
                Enabled = Enabled,
                DeviceStreamingInfo = DeviceStreamingInfo == null ? null : new StreamingInfo
                {
                    ServerId = DeviceStreamingInfo.ServerId,
                    UdpUri = DeviceStreamingInfo.UdpUri,
                    RtspUri = DeviceStreamingInfo.RtspUri,
                    HttpUri = DeviceStreamingInfo.HttpUri,
                    HttpsUri = DeviceStreamingInfo.HttpsUri
                },
                NvrStreamingInfo = NvrStreamingInfo == null ? null : new StreamingInfo
                {
                    ServerId = NvrStreamingInfo.ServerId,
                    UdpUri = NvrStreamingInfo.UdpUri,
                    RtspUri = NvrStreamingInfo.RtspUri,
                    HttpUri = NvrStreamingInfo.HttpUri,
                    HttpsUri = NvrStreamingInfo.HttpsUri
                }
            };
            return other;
        }
    }
}
