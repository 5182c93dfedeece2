namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;

    using Newtonsoft.Json;

    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// 動画リソースのコピー
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/CopyVideoResource")]
    public class CopyVideoResource : CopyResource
    {
        /// <summary>
        /// Gets or sets a value indicating whether the image 
        /// settings should be copied from the source to the targets.
        /// </summary>
        [DataMember]
        public bool CopyImage { get; set; }
    }
}
