/*
 * Abstract base for device-bound resources whose DeviceId is stored in the inherited ServerId
 * rather than a field of its own.
 */
namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Converters;
    using JALNOBEX.WebApi.Attributes;

    /// <summary>
    /// Device resource.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/DeviceResource")]
    public abstract class DeviceResource : Resource
    {
        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        [HelpInfo("The device id this stream belongs to.")]
        [DataMember]
        [RequestIgnore]
        public System.Guid DeviceId
        {
            // A null ServerId reads as Guid.Empty, so check ServerId.HasValue to tell an unset
            // device from an empty one.
            get { return ServerId.HasValue ? ServerId.Value : Guid.Empty; }
            // Setting DeviceId always gives ServerId a value, even when it is Guid.Empty.
            set { ServerId = value; }
        }
    }
}
