namespace JALNOBEX.AppServer.Types
{
    using System.Runtime.Serialization;
    using Newtonsoft.Json;
    using JALNOBEX.WebApi.Converters;

    /// <summary>
    /// Add device bulk request.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://nvrplatform.example/2013/01/AddDeviceBulkRequest")]
    public class AddDeviceBulkRequest : BulkRequest
    {
        /// <summary>
        /// 装置情報を取得または設定します。
        /// </summary>
        /// <value>装置情報</value>
        [DataMember]
        public ServerCreation device { get; set; }
    }
}
