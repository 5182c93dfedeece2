/*
 * Describes one contact entry for the web API as a type, a value and a description.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;
using JALNOBEX.WebApi.Attributes;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
	[JsonConverter(typeof(WebApiConverter))]
	[DataContract(Namespace = "http://ValnebexSecurity/2013/01/Contact")]
	public class Contact
	{
		/// <summary>
		/// Id has no DataMember and is marked ignored for both request and response, so it stays
		/// off the serialized form.
		/// </summary>
		[RequestIgnore]
		[ResponseIgnore]
		public Guid Id { get; set; }

		[DataMember]
		public ContactType Type { get; set; }

		[DataMember]
		public string Value { get; set; }

		[DataMember]
		public string Description { get; set; }
	}
}
