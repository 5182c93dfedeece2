using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;
namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// Cluster membership as name plus id arrays. Unlike Cluster, it carries no Id and no
    /// PrimaryRNVR, so the ids here cannot tell which RNVR is active.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/ClusterEntities")]
    public class ClusterEntities
    {
        /// <summary>
        /// The common name of this cluster
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// A set of all NVR ids this cluster has
        /// </summary>
        [DataMember]
        public Guid[] NVRs { get; set; }

        /// <summary>
        /// A set of all RNVR ids this cluster has
        /// </summary>
        [DataMember]
        public Guid[] RNVRs { get; set; }
    }
}
