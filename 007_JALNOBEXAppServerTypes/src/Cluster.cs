namespace JALNOBEX.AppServer.Types
{
    using System;
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Cluster.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/Cluster")]
    public class Cluster
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        [DataMember]
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the primary/active RNVR ID, which will be responsible for the NVRs below.
        /// </summary>
        [DataMember]
        public Guid PrimaryRNVR { get; set; }

        /// <summary>
        /// Gets or sets the cluster's name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the NVRs belonging to this cluster.
        /// </summary>
        [DataMember]
        public Guid[] NVRs { get; set; }

        /// <summary>
        /// Gets or sets the RNVRs belonging to this cluster.
        /// </summary>
        [DataMember]
        public Guid[] RNVRs { get; set; }
    }
}
