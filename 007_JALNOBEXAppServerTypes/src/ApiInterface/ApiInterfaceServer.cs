/*
 * Declares two integration server data contracts, both serialized through WebApiConverter.
 * IntegrationServer describes an existing server by Id, Name, Vendor and a single EndPoint.
 * IntegrationServerCreation carries a Name, a Vendor and an EndPoints array. In IntegrationServer,
 * Id and Vendor carry RequestIgnore while Name and EndPoint do not. The creation shape marks none
 * of its members that way.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.ApiInterface
{
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/AccessControlServer")]
    public class IntegrationServer
    {
        [RequestIgnore]
        [DataMember]
        public Guid Id
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [RequestIgnore]
        [DataMember]
        public string Vendor
        {
            get;
            set;
        }

        [DataMember]
        public EndPoint EndPoint
        {
            get; 
            set; 
        }
    }

    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/BasicServerCreation")]
    public class IntegrationServerCreation
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string Vendor
        {
            get;
            set;
        }

        [DataMember]
        public EndPoint[] EndPoints
        {
            get;
            set;
        }
    }

}
