namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.Common.Types;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Defines a basic structure of a cluster used when creating a cluster.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/ClusterCreation")]
    public class ClusterCreation
    {
        /// <summary>
        /// Gets or sets the name of the cluster.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Each end point is the server that will be assigned as part of the cluster.
        /// </summary>
        [DataMember]
        public EndPoint[] EndPoints { get; set; }

        /// <summary>
        /// Cluster credentials.
        /// </summary>
        [DataMember]
        public Credentials Credentials { get; set; }
    }
}
