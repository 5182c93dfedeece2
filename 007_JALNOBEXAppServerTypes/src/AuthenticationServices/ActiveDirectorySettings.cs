/*
 * Holds the connection and login values for a directory service and turns them into a string and
 * back through SerializationHelper, so the whole set can be stored or sent as one text value.
 * Deserialize expects the kind of text that Serialize produces.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Extensions;
using JALNOBEX.Common.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types.AuthenticationServices
{
    [DataContract(Namespace = "http://PritaVio/2013/01/ActiveDirectorySettings")]
    [JsonConverter(typeof (WebApiConverter))]
    public class ActiveDirectorySettings : ICredentials, IPassword
    {
        #region Public Properties

        /// <summary>
        /// server name
        /// </summary>
        [DataMember]
        public string Host { get; set; }

        [DataMember]
        public string Domain { get; set; }

        [DataMember]
        public bool UseSSL { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Username { get; set; }

        #endregion

        #region Public Methods
        public string Serialize()
        {
            return SerializationHelper.DataContractSerialize(this);
        }

        /// <summary>
        /// A null or empty string gives a new instance instead of an error. Its strings are null
        /// and UseSSL is false, so callers always get an object even when nothing was stored.
        /// </summary>
        public static ActiveDirectorySettings Deserialize(string extraData)
        {
            if (string.IsNullOrEmpty(extraData)) return new ActiveDirectorySettings();
            return SerializationHelper.DataContractDeserialize<ActiveDirectorySettings>(extraData);
        }

        #endregion
    }
}
