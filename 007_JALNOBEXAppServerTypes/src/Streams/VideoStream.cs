/*
 * Concrete video stream that adds encoding, profile, resolution, frame rate, bitrate limit, GOP
 * size, quality and a constant-bitrate flag to the shared Stream fields. SourceType and Type are
 * fixed to VideoSource and VideoStream, and Stream.Create relies on the SourceType value when
 * rebuilding this class from JSON. Clone builds a separate VideoStream that copies every value and
 * rebuilds the nested multicast and streaming-info objects.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.Common.Types;

namespace JALNOBEX.AppServer.Types.Streams
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/VideoStream")]
    public class VideoStream : Stream
    {
        [DataMember]
        public VideoEncodingType Encoding
        {
            get; set;
        }

        /// <summary>
        /// The help text ties the valid profiles to Encoding; Stream.Create falls back to the
        /// default profile when the JSON omits this key.
        /// </summary>
        [HelpInfo("For H265 value can be: Main ,Main10" +
            "<br/>For H264 value can be: Baseline, Main ,Main10 ,Extended, High." +
            "<br/>For MPEG4 value can be: Simple, AdvancedSimple.")]
        [DataMember]
        public EncodingProfiles EncodingProfile
        {
            get; set;
        }

        [HelpInfo("Video width.")]
        [DataMember]
        public int ResolutionX
        {
            get; set;
        }

        [HelpInfo("Video height.")]
        [DataMember]
        public int ResolutionY
        {
            get; set;
        }

        [HelpInfo("Number of frames per second.")]
        [DataMember]
        public float FPS
        {
            get; set;
        }

        [HelpInfo("Stream max bitrate.")]
        [DataMember]
        public int BitRateLimit
        {
            get; set;
        }

        [HelpInfo("Stream gop size (in frames).")]
        [DataMember]
        public int GopSize
        {
            get; set;
        }

        [HelpInfo("Encoding quality.")]
        [DataMember]
        public float Quality
        {
            get; set;
        }

        [HelpInfo("Constant bitrate.")]
        [DataMember]
        public bool ConstantBitRate
        {
            get; set;
        }

        /// <summary>
        /// Getter-only and constant, so the serialized value is always VideoSource; Stream.Create
        /// maps that value back to this class.
        /// </summary>
        [EnumSpecificValues(typeof(ResourceType), ResourceType.VideoSource)]
        [RequestIgnore]
        [DataMember]
        public override ResourceType SourceType
        {
            get { return ResourceType.VideoSource; }
        }

        /// <summary>
        /// Returns the constant VideoStream; unlike SourceType, this override carries both ignore
        /// attributes.
        /// </summary>
        [RequestIgnore]
        [ResponseIgnore]
        public override StreamType Type
        {
            get { return StreamType.VideoStream; }
        }

        /// <summary>
        /// Copies are independent one level down: reassigning members of the clone's Multicast or
        /// streaming-info objects leaves the original's untouched.
        /// </summary>
        public override object Clone()
        {
            // Null nested objects stay null. Otherwise a new MulticastConfiguration gets Port,
            // Address, AutoStart and TTL, and each new StreamingInfo gets ServerId and the four
            // URIs.
            VideoStream stream = new VideoStream()
            {
                BitRateLimit = this.BitRateLimit,
                ConstantBitRate = this.ConstantBitRate,
                Encoding = this.Encoding,
                EncodingProfile = this.EncodingProfile,
                FPS = this.FPS,
                GopSize = this.GopSize,
                Quality = this.Quality,
                ResolutionX = this.ResolutionX,
                ResolutionY = this.ResolutionY,
                Id = this.Id,
                Name = this.Name,
                SourceId = this.SourceId,
                Multicast = this.Multicast == null ? null : new MulticastConfiguration
                {
                    Port = this.Multicast.Port,
                    Address = this.Multicast.Address,
                    AutoStart = this.Multicast.AutoStart,
                    TTL = this.Multicast.TTL,
                },
                Enabled = this.Enabled,
                DeviceStreamingInfo = this.DeviceStreamingInfo == null ? null : new StreamingInfo()
                {
                    ServerId = this.DeviceStreamingInfo.ServerId,
                    UdpUri = this.DeviceStreamingInfo.UdpUri,
                    RtspUri = this.DeviceStreamingInfo.RtspUri,
                    HttpUri = this.DeviceStreamingInfo.HttpUri,
                    HttpsUri = this.DeviceStreamingInfo.HttpsUri,
                },
                NvrStreamingInfo = this.NvrStreamingInfo == null ? null : new StreamingInfo()
                {
                    ServerId = this.NvrStreamingInfo.ServerId,
                    UdpUri = this.NvrStreamingInfo.UdpUri,
                    RtspUri = this.NvrStreamingInfo.RtspUri,
                    HttpUri = this.NvrStreamingInfo.HttpUri,
                    HttpsUri = this.NvrStreamingInfo.HttpsUri,
                },
            };

            // Returned as object to satisfy ICloneable, so callers cast it back to VideoStream.
            return stream;
        }
    }
}
