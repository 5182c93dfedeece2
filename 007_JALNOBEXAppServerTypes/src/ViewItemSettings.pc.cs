/*
 * Per-resource settings that a view item can carry. ViewItemSettings has one optional slot each
 * for audio playback, video playback, live audio and live video, and each slot's class holds the
 * options for that kind of resource. The video slots can nest PTZ settings, which pick a preset or
 * a preset tour by token, and 360 presets. Each class is a DataContract type that uses
 * WebApiConverter for JSON.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract]
    public class ViewItemSettings
    {
        [HelpInfo("Additional settings for an audio playback resource.")]
        [DataMember]
        public AudioPlaybackSettings AudioPlayback { get; set; }
        [HelpInfo("Additional settings for a video playback resource.")]
        [DataMember]
        public VideoPlaybackSettings VideoPlayback { get; set; }
        [HelpInfo("Additional settings for a live audio resource.")]
        [DataMember]
        public AudioLiveSettings AudioLive { get; set; }
        /// <summary>
        /// The four slots are independent, and nothing here enforces that only one is set.
        /// </summary>
        [HelpInfo("Additional settings for a live video resource.")]
        [DataMember]
        public VideoLiveSettings VideoLive { get; set; }
    }

    [JsonConverter(typeof(WebApiConverter))]
    [DataContract]
    public class AudioPlaybackSettings
    {
        /// <summary>
        /// When unset, this is TimeSpan.Zero.
        /// </summary>
        [HelpInfo("Determies how long in the past from which to start the playback.")]
        [DataMember]
        public TimeSpan PlayFromLast { get; set; }

        /// <summary>
        /// No range is enforced here, and an unset value is 0.
        /// </summary>
        [HelpInfo("Determines the volume level when playing the audio playback.")]
        [DataMember]
        public Int32 Volume { get; set; }
    }

    [JsonConverter(typeof(WebApiConverter))]
    [DataContract]
    public class VideoPlaybackSettings
    {
        [HelpInfo("Determies how long in the past from which to start the playback.")]
        [DataMember]
        public TimeSpan PlayFromLast { get; set; }


        /// <summary>
        /// Marked Obsolete; VideoLiveSettings has a PTZ slot of the same type without that mark.
        /// </summary>
        [Obsolete]
        [HelpInfo("Additional settings for a PTZ video source. Obsolete")]
        [DataMember]
        public ResourceSettingsPTZ PTZ { get; set; }

        [HelpInfo("Additional settings for a 360 video source.")]
        [DataMember]
        public ResourceSettings360 Presets360 { get; set; }
    }

    [JsonConverter(typeof(WebApiConverter))]
    [DataContract]
    public class AudioLiveSettings
    {
        [HelpInfo("Determines the volume level when playing the live audio.")]
        [DataMember]
        public Int32 Volume { get; set; }
    }

    [JsonConverter(typeof(WebApiConverter))]
    [DataContract]
    public class VideoLiveSettings
    {
        [HelpInfo("Additional settings for a PTZ video source.")]
        [DataMember]
        public ResourceSettingsPTZ PTZ { get; set; }

        [HelpInfo("Additional settings for a 360 video source.")]
        [DataMember]
        public ResourceSettings360 Presets360 { get; set; }
    }

    [JsonConverter(typeof(WebApiConverter))]
    [DataContract]
    public class ResourceSettingsPTZ
    {
        [HelpInfo("The token of the PTZ preset or preset tour.")]
        [DataMember]
        public string Token { get; set; }

        /// <summary>
        /// Tells how to read Token; when unset it is Preset, the enum's first and zero value.
        /// </summary>
        [HelpInfo("Determines whether the token is for a PTZ preset or a preset tour.")]
        [DataMember]
        public PtzTokenType TokenType { get; set; }
        /// <summary>
        /// Nested in ResourceSettingsPTZ, so outside code names it
        /// ResourceSettingsPTZ.PtzTokenType.
        /// </summary>
        public enum PtzTokenType
        {
            Preset,
            PresetTour
        }
    }
}
