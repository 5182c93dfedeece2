/*
 * Abstract base for a resource's streams, holding identity, the owning source, NVR and device
 * streaming information, an Enabled switch and multicast settings. Subclasses supply SourceType,
 * Type and Clone. Create rebuilds a concrete stream from a JSON token: it reads SourceType to pick
 * AudioStream or VideoStream, then fills the type-specific fields, then the shared ones. Enum
 * strings go through GetEnumValue, and the two nested URI blocks go through GetStreamingInfo.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.Common.Extensions;
using JALNOBEX.Common.Types;

namespace JALNOBEX.AppServer.Types.Streams
{
	[HelpInfo("This is a polymorphic response. The real object returned from this API depends on the Type property.")]
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/Stream")]
	public abstract class Stream : ICloneable
	{
		/// <summary>
		/// Each subclass fixes this to its resource kind, and Create reads the same field to choose
		/// which subclass to build.
		/// </summary>
		[DataMember]
		public abstract ResourceType SourceType
		{
			get;
		}

		[DataMember]
		public abstract StreamType Type
		{
			get;
		}

		/// <summary>
		/// Each subclass copies itself; VideoStream builds new nested objects rather than sharing
		/// them.
		/// </summary>
		public abstract object Clone();

		[HelpInfo("Stream id.")]
		[DataMember]
		[RequestIgnore]
		public Guid Id
		{
			get;
			set;
		}

		[HelpInfo("Stream name.")]
		[DataMember]
		public string Name
		{
			get;
			set;
		}

		[HelpInfo("The id of the resource this stream belongs to.")]
		[DataMember]
		[RequestIgnore]
		public Guid SourceId
		{
			get;
			set;
		}

		[HelpInfo("Additional information required for streaming from the NVR.")]
		[DataMember]
		[RequestIgnore]
		public StreamingInfo NvrStreamingInfo
		{
			get;
			set;
		}

		[HelpInfo("Additional information required for streaming from the device.")]
		[DataMember]
		[RequestIgnore]
		public StreamingInfo DeviceStreamingInfo
		{
			get;
			set;
		}

		[HelpInfo("For future use.")]
		[DataMember]
		public bool Enabled
		{
			get;
			set;
		}

		[DataMember]
		[RequestIgnore]
		[ResponseIgnore]
		public MulticastConfiguration Multicast
		{
			get;
			set;
		}

		/// <summary>
		/// Multicast is not read here, so a stream built by Create has a null Multicast.
		/// </summary>
		public static Stream Create(JToken jtoken)
		{
			Stream retval = null;

			// A SourceType other than AudioSource or VideoSource leaves retval null, so the shared
			// assignments below throw NullReferenceException.
			ResourceType sourceType = GetEnumValue<ResourceType>(jtoken, "SourceType");
			switch (sourceType)
			{
				case ResourceType.AudioSource:
					retval = new AudioStream
					{
						Encoding = GetEnumValue<AudioEncodingType>(jtoken, "Encoding"),
						BitRate = jtoken.Value<int>("BitRate"),
						SampleRate = jtoken.Value<int>("SampleRate"),
					};
					break;

				case ResourceType.VideoSource:
					// EncodingProfile is the only field checked for absence: a missing key yields
					// default(EncodingProfiles) instead of passing null to Enum.Parse.
					retval = new VideoStream
					{
						BitRateLimit = jtoken.Value<int>("BitRateLimit"),
						Encoding = GetEnumValue<VideoEncodingType>(jtoken, "Encoding"),
						FPS = jtoken.Value<float>("FPS"),
						ResolutionX = jtoken.Value<int>("ResolutionX"),
						ResolutionY = jtoken.Value<int>("ResolutionY"),
						GopSize = jtoken.Value<int>("GopSize"),
						Quality = jtoken.Value<float>("Quality"),
						EncodingProfile = jtoken["EncodingProfile"] == null ? default(EncodingProfiles) : GetEnumValue<EncodingProfiles>(jtoken, "EncodingProfile"),
						ConstantBitRate = jtoken.Value<bool>("ConstantBitRate"),
					};
					break;
			}

			// Guid.Parse throws if Id or SourceId is missing or malformed.
			retval.Id = Guid.Parse(jtoken.Value<string>("Id"));
			retval.Name = jtoken.Value<string>("Name");
			retval.SourceId = Guid.Parse(jtoken.Value<string>("SourceId"));
			retval.Enabled = jtoken.Value<bool>("Enabled");
			retval.NvrStreamingInfo = GetStreamingInfo(jtoken, "NvrStreamingInfo");
			retval.DeviceStreamingInfo = GetStreamingInfo(jtoken, "DeviceStreamingInfo");
			return retval;
		}

		/// <summary>
		/// Enum.Parse accepts a member name or its numeric text, is case-sensitive, and throws on
		/// unknown or null strings; for example "VideoSource" and "31" both give
		/// ResourceType.VideoSource.
		/// </summary>
		private static T GetEnumValue<T>(JToken item, string key)
		{
			return (T)Enum.Parse(typeof(T), item.Value<string>(key));
		}

		private static StreamingInfo GetStreamingInfo(JToken jtoken, string key)
		{
			// The token is written out and parsed again as a JObject before the nested block is
			// read by key.
			JToken item = JObject.Parse(jtoken.ToString())[key];
			return new StreamingInfo
			{
				HttpUri = IGCompatibleMediaUri.Parse(item.Value<string>("HttpUri")),
				RtspUri = IGCompatibleMediaUri.Parse(item.Value<string>("RtspUri")),
				UdpUri = IGCompatibleMediaUri.Parse(item.Value<string>("UdpUri")),
				HttpsUri = IGCompatibleMediaUri.Parse(item.Value<string>("HttpsUri")),
				ServerId = Guid.Parse(item.Value<string>("ServerId")),
			};
		}
	}
}
