namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;
    using JALNOBEX.Common.Types;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Device event modes.
    /// </summary>
    [DataContract]
    public struct DeviceEventModes
    {
        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        [DataMember]
        public EventModes Mode { get; set; } 
    }
}
