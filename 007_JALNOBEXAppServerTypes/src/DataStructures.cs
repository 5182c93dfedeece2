using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Net;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    //This data structure is used by DigitalOutput and Speaker controls
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/EnabledData")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class EnabledData
    {
        /// <summary>
        /// Shared by several controls, so a change to this member's name or type reaches every one
        /// of them.
        /// </summary>
        [DataMember]
        public bool Enabled { get; set; }
    }

    //This data structure is used by DigitalOutput and Speaker controls
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/DigitalIOStateData")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class DigitalIOStateData
    {
        /// <summary>
        /// The request body for setting a digital input or output state, wrapped in an object.
        /// </summary>
        [DataMember]
        public DigitalIOState State { get; set; }
    }

	/// <summary>
	/// Pairs a stream with the URI to play it from; Uri may be null, so check it before use.
	/// </summary>
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/GenericMediaUri")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
	public class GenericMediaUri
	{
		/// <summary>
		/// The stream this URI serves.
		/// </summary>
		[DataMember]
		public Guid StreamId { get; set; }

		[DataMember]
		public string Uri { get; set; }
	}

	//This data structure is used by DeviceConfigurator in the method 'ConfigureIpAddress'
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/IpSettings")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
	public struct IpSettings
	{
        /// <summary>
        /// Property used in followin methods<br/>
        /// 'UpdateMulipleAddressSettings' (AppSeverApi.cs) <br/>
        /// 'SetIpSettings' (DeviceConfigurator)
        /// </summary>
        [DataMember]
        public IpType IpType { get; set; }

        /// <summary>
        /// Property used in followin methods<br/>
        /// 'UpdateMulipleAddressSettings' (AppSeverApi.cs) <br/>
        /// 'SetIpSettings' (DeviceConfigurator)
        /// </summary>
        [DataMember]
		public string StartRange { get; set; }

        /// <summary>
        /// Property used in followin methods<br/>
        /// 'UpdateMulipleAddressSettings' (AppSeverApi.cs) <br/>
        /// 'SetIpSettings' (DeviceConfigurator)
        /// </summary>
        [DataMember]
		public string EndRange { get; set; }

        /// <summary>
        /// Property used in followin methods<br/>
        /// 'UpdateMulipleAddressSettings' (AppSeverApi.cs) <br/>
        /// 'SetIpSettings' (DeviceConfigurator)
        /// </summary>
        [DataMember]
		public int SubnetBits { get; set; }

        /// <summary>
        /// Property used in followin methods<br/>
        /// 'UpdateMulipleAddressSettings' (AppSeverApi.cs) <br/>
        /// 'SetIpSettings' (DeviceConfigurator)
        /// </summary>
        [DataMember]
		public string DefaultGateway { get; set; }

        /// <summary>
        /// Property used in followin methods<br/>
        /// 'UpdateMulipleAddressSettings' (AppSeverApi.cs) <br/>
        /// 'SetIpSettings' (DeviceConfigurator)
        /// </summary>
        [DataMember]
        public string[] DNS { get; set; }

        /// <summary>
        /// Property used in followin methods<br/>
        /// 'UpdateMulipleAddressSettings' (AppSeverApi.cs) <br/>
        /// 'SetIpSettings' (DeviceConfigurator)
        /// </summary>
        [DataMember]
		public string AppServerIP { get; set; }
	}

    //This data structure is used by DeviceConfigurator in the method 'UpdateMulipleAddressSettings'
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/MultipleAddressSettings")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class MultipleAddressSettings
    {
        /// <summary>
        /// Property used in 'UpdateMulipleAddressSettings' (AppSeverApi.cs) 
        /// </summary>
        [DataMember]
        public Guid[] Ids { get; set; }

        /// <summary>
        /// Property used in 'UpdateMulipleAddressSettings' (AppSeverApi.cs) 
        /// </summary>
        [DataMember]
        public IpSettings IPSettings { get; set; }
    }

    /// <summary>
    /// Id, Vendor and Version are RequestIgnore, so a client can only send Name and EndPoint.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/InternetGateway")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class InternetGateway
    {
        /// <summary>
        /// Property used in UpdateInternetGateway()
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public Guid Id { get; set; }

        /// <summary>
        /// Property used in UpdateInternetGateway()
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Property used in UpdateInternetGateway()
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public string Vendor { get; set; }

        /// <summary>
        /// Property used in UpdateInternetGateway()
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public string Version { get; set; }

        /// <summary>
        /// Property used in UpdateInternetGateway()
        /// </summary>
        [DataMember]
        public EndPoint EndPoint { get; set; }

    }

    /// <summary>
    /// Used as the parameter of UpdateRecordingStorage method.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/RecordingStorageUpdate")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class RecordingStorageUpdate
    {
        /// <summary>
        /// Used as the Size parameter of UpdateRecordingStorage method.
        /// </summary>
        [DataMember]
        public long Size { get; set; }
    }

    /// <summary>
    /// Used as the parameter of CreateRecordingStorage method.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/RecordingStorageCreate")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class RecordingStorageCreate
    {
        /// <summary>
        /// Used as the Root parameter of UpdateRecordingStorage method.
        /// </summary>
        [DataMember]
        public string Root { get; set; }

        /// <summary>
        /// Used as the Size parameter of CreateRecordingStorage method.
        /// </summary>
        [DataMember]
        public long Size { get; set; }
    }

    /// <summary>
    /// Used in UpdateCommunicationProtocol() and UpdateIpInformation() methods of DeviceConfigurator class.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/CommunicationProtocolData")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class CommunicationProtocolData
    {
        /// <summary>
        /// Used as the comm protocol parameter in UpdateCommunicationProtocol() and UpdateIpInformation() methods of DeviceConfigurator class.
        /// </summary>
        [DataMember]
        public CommunicationProtocol CommunicationProtocol { get; set; }
    }

    /// <summary>
    /// A Url shape for create requests: Id is RequestIgnore so clients cannot choose it, and the
    /// new id is returned in a CreateResult.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/UrlCreate")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class UrlCreate : Url
    {
        /// <summary>
        /// The override exists only to add RequestIgnore to the inherited Id.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public override Guid Id { get; set; }
    }

    /// <summary>
    /// A View shape for create requests; it hides the inherited Id from the request body in the
    /// same way as UrlCreate.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/ViewCreate")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class ViewCreate : View
    {
        /// <summary>
        /// The override exists only to add RequestIgnore to the inherited Id.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public override Guid Id { get; set; }
    }

    /// <summary>
    /// A Tour shape for create requests; it hides the inherited Id from the request body in the
    /// same way as UrlCreate.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/TourCreate")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class TourCreate : Tour
    {
        /// <summary>
        /// The override exists only to add RequestIgnore to the inherited Id.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public override Guid Id { get; set; }
    }

    /// <summary>
    /// Wraps a single token string so it travels as a JSON object and not as a bare string.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/ResourceToken")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class ResourceToken
    {
        /// <summary>
        /// Nothing here checks the format or length; callers must handle null or empty.
        /// </summary>
        [DataMember]
        public string Token { get; set; }
    }

    /// <summary>
    /// This class is used in APIs that create Internet Gateway resources as WCF does not support a method
    /// with 2 POST parameters.
    /// (POST /api/v1/internetGateways)
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/InternetGatewayCreation")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class InternetGatewayCreation
    {
        /// <summary>
        /// Display name for the new gateway.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// One gateway may be reached through several endpoints; the array may be null or empty.
        /// </summary>
        [DataMember]
        public EndPoint[] EndPoints { get; set; }
    }

    /// <summary>
    /// Abstract base for resources that can be streamed; all three members are RequestIgnore, so
    /// only the server fills them.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/StreamableResource")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public abstract class StreamableResource : DeviceResource
    {
        /// <summary>
        /// Return the NVR resource id that can stream the video.
        /// In compund scenario is the control NVR id, since the video is recorded on the control NVR and streamed from it for all users.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [HelpInfo("The NVR id from which to stream.")]
        public Guid NvrId { get; set; }

        /// <summary>
        /// All stream ids associated with this resource.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [HelpInfo("All available streams ids.")]
        public Guid[] StreamIds { get; set; }

        /// <summary>
        /// Indicates whether secure streaming is in use.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [HelpInfo("Indicates whether the streaming should be using SSL.")]
        public bool SecuredStreaming { get; set; }
    }

    /// <summary>
    /// Links one playback source id to its recording tracks.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/SourcePlaybacksInfo")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class SourcePlaybacksInfo : IHaveSampleObject
    {
        /// <summary>
        /// Exported playback recording information.
        /// </summary>
        [DataMember]
        [HelpInfo("Recording information of the playback resource.")]
        public TrackRecordingInfo[] SourcePlaybacks { get; set; }

        /// <summary>
        /// Exported playback Id. 
        /// </summary>
        [DataMember]
        [HelpInfo("The id of the playback resource.")]
        public string SourceId { get; set; }

        /// <inheritdoc />
        public object GetSampleObject()
        {
            // Builds the help-page sample by hand; SourceId is a fixed placeholder string.
            SourcePlaybacksInfo sample = new SourcePlaybacksInfo();
            sample.SourceId = "sample string 1";
            // The nested sample comes from TrackRecordingInfo itself, so its help output changes
            // whenever that type's sample changes; the as-cast yields a null entry if that sample
            // has another type.
            sample.SourcePlaybacks = new TrackRecordingInfo[] { new TrackRecordingInfo().GetSampleObject() as TrackRecordingInfo };
            return sample;
        }
    }

    /// <summary>
    /// A node of the resource tree; only nodes of type ResourceGroup carry Children.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/TreeNode")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class TreeNode
    {
        /// <summary>
        /// Null when the user lacks permission to see the resource, so clients must not assume
        /// every node has an id.
        /// </summary>
        [DataMember]
        [HelpInfo("Resource id.")]
        /// <summary>
        /// This identifier is the resource id. If empty, which happens when the user does not have
        /// permissions to see the resource.
        /// </summary>
        public Nullable<Guid> Id { get; set; }

        /// <summary>
        /// The documented values include ResourceGroup, which marks a node whose Children hold
        /// nested resources.
        /// </summary>
        [DataMember]
        [HelpInfo("Resource type.")]
        [EnumSpecificValues(typeof(ResourceType),
            ResourceType.AudioSource,
            ResourceType.DigitalInput,
            ResourceType.PlaybackAudioSource,
            ResourceType.PlaybackVideoSource,
            ResourceType.RelayOutput,
            ResourceType.Tour,
            ResourceType.Url,
            ResourceType.VideoSource,
            ResourceType.View,
            ResourceType.ResourceGroup)]
        public ResourceType Type { get; set; }

        [DataMember]
        [HelpInfo("Resource name.")]
        public string Name { get; set; }

        /// <summary>
        /// Gives the position among siblings of the same group, so siblings are sorted by Order and
        /// not by their place in the array.
        /// </summary>
        [DataMember]
        [HelpInfo("Order index within the resource group.")]
        public Int32 Order { get; set; }

        /// <summary>
        /// Meaningful only for ResourceGroup nodes, and may be null or empty for others.
        /// </summary>
        [DataMember]
        [HelpInfo("When resource type is a ResourceGroup the children property holds the resources under that group.")]
        public TreeNode[] Children { get; set; }
    }

}
