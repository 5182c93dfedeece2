using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.Common.Errors;
using JALNOBEX.Common.Net;
using JALNOBEX.Common.Types;

namespace JALNOBEX.AppServer.Types
{
	/// <summary>
	/// Application Server (VMS) Version 
	/// </summary>
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/VmsSystemInfo")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
	public class VmsSystemInfo : SystemInfo, IHaveSampleObject
	{
		/// <summary>
		/// Version of the VMS application server
		/// </summary>
		[DataMember]
		[HelpInfo("VMS version.")]
		public JALNOBEX.Common.Types.Version VmsVersion { get; set; }

		/// <summary>
		/// Indicates whether the Application Server's license defined for redundancy mode.
		/// If the license is for redundancy the property is true 
		/// </summary>
		[DataMember]
		[HelpInfo("Indicates whether the Application Server's license is a license for redundancy.")]
		public bool IsRedundancyLicense { get; set; }

		/// <inheritdoc />
		public override object GetSampleObject()
		{
			// The base-class overload is passed a fresh VmsSystemInfo so it fills the inherited
			// SystemInfo sample fields on an object that can be cast back; passing a plain
			// SystemInfo would make this cast throw.
			VmsSystemInfo sample = (VmsSystemInfo)GetSampleObject((SystemInfo)new VmsSystemInfo());
            // Only VmsVersion is set here; IsRedundancyLicense stays false in the help sample.
            sample.VmsVersion = new JALNOBEX.Common.Types.Version("1.0.0");
			// The returned object backs the generated help page, so any member left unset shows up
			// with its default value.
			return sample;
		}

	}

    /// <summary>
    /// This class holds partial properties of a server.
    /// The use of this class is when we wish to update a specific property of a Device, but since all Device properties are write only, then we do not have to know 
    /// the informaion.
    /// We instead supply the Credentials as the sole propery.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/ServerPartial")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class ServerPartial
    {
        /// <summary>
        /// Supply the device credentials when other information must be known 
        /// </summary>
        [DataMember]
        public Credentials Credentials { get; set; }
    }

    /// <summary>
    /// Recovery data.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/RecoveryResponseCode")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class RecoveryResponseCode
    {
        /// <summary>
        /// The retrieved response code.
        /// </summary>
        [DataMember]
        public string ResponseCode { get; set; }
    }

    /// <summary>
    /// The result after executing a POST method.
    /// </summary>
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/CreateResult")]
    [JsonConverter(typeof(JALNOBEX.WebApi.Converters.WebApiConverter))]
    public class CreateResult
    {
        /// <summary>
        /// The newly created object id.
        /// </summary>
        [DataMember]
        [HelpInfo("The ID of the newly created item (or any other object type).")]
        public Guid Id { get; set; }
    }
}
