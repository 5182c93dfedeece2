/*
 * Records the outcome of setting up one discovered device: the identity and type taken from its
 * discovery info, the endpoints it had, whether its IP or credentials changed, whether it was
 * added, and a set of error messages. Errors are held in a private HashSet that only AddError and
 * the Errors setter fill. Locker hands out one object per instance for code that needs to
 * coordinate access to a report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.Common.Types.Discovery;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.QuickSetup
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ServerReport")]
    [JsonConverter(typeof (WebApiConverter))]
    public class ServerReport
    {
        private readonly object locker = new object();
        private HashSet<string> errorsList = new HashSet<string>();

        public ServerReport()
        {
        }

        /// <summary>
        /// Copies Uuid, endpoints and type from the discovery info and sets the given Id. A null
        /// deviceInfo throws NullReferenceException.
        /// </summary>
        public ServerReport(Guid id, DeviceDiscoveryInfo deviceInfo)
        {
            Uuid = deviceInfo.Uuid;
            OldEndpoints = deviceInfo.EndPoints;
            Type = deviceInfo.DeviceType;
            Id = id;
            Added = false;
        }

        /// <summary>
        /// Same as the constructor above, but Id stays at Guid.Empty.
        /// </summary>
        public ServerReport(DeviceDiscoveryInfo deviceInfo)
        {
            Uuid = deviceInfo.Uuid;
            OldEndpoints = deviceInfo.EndPoints;
            Type = deviceInfo.DeviceType;
            Added = false;
        }

        [RequestIgnore]
        [ResponseIgnore]
        public object Locker
        {
            get { return locker; }
        }

        [DataMember]
        public DiscoveryDeviceType Type { get; set; }
        [DataMember]
        public Guid Id { get; set; }
        [DataMember]
        public string Uuid { get; set; }

        [DataMember]
        public EndPoint[] OldEndpoints { get; set; }

        [DataMember]
        public string[] Errors
        {
            // Hands out a copy each read, so editing the returned array leaves the report
            // unchanged. The private setter is for the serializer reading a report back; otherwise
            // errors only come in through AddError.
            get { return errorsList.ToArray(); }
            private set { errorsList = new HashSet<string>(value); }
        }

        [DataMember]
        public bool IpChanged { get; set; }
        [DataMember]
        public bool CredentialsChanged { get; set; }
        [DataMember]
        public bool Added { get; set; }
        /// <summary>
        /// Has no DataMember, unlike the other properties, so it is not part of the data contract.
        /// </summary>
        public DeviceNetworkInterface NewNetworkInterface { get; set; }

        /// <summary>
        /// Because errorsList is a HashSet, adding the same text twice still leaves one entry, and
        /// the order of Errors is not fixed. Neither this method nor Errors takes Locker.
        /// </summary>
        public void AddError(string error)
        {
            errorsList.Add(error);
        }
    }
}
