using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// This is a simple version of the Cluster class so that the client will not have to load all
    /// the NVRs in this cluster.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/RNVRCluster")]
    public class RNVRCluster
    {
        /// <summary>
        /// The ID of this cluster, created by the AppServer.
        /// </summary>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// The primary RNVR ID. This RNVR is the active versioon, usually holding the servers in RNVRs.
        /// In some cases RNVRs will hold the servers, but this is only in the event that more than one
        /// RNVR is offline.
        /// </summary>
        [DataMember]
        public Guid PrimaryRNVR { get; set; }

        /// <summary>
        /// The name of this cluster.
        /// </summary>
        [DataMember]
        public string Name { get; set; }
    }
}
