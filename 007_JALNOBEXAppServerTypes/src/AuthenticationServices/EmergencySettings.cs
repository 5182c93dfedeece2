/*
 * Keeps the settings for an emergency login: its password, the role it grants, how long it lasts
 * and which authentication service to return to. It turns them into a string and back through
 * SerializationHelper, as ActiveDirectorySettings does.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using JALNOBEX.Common.Extensions;
using JALNOBEX.Common.Serialization;
using JALNOBEX.WebApi.Converters;


namespace JALNOBEX.AppServer.Types.AuthenticationServices
{
    [DataContract(Namespace = "http://PritaVio/2013/01/EmergencySettings")]
    [JsonConverter(typeof (WebApiConverter))]
    public class EmergencySettings
    {

        #region Public Properties
        [DataMember]
        public String EmergencyPassword { get; set; }

        /// <summary>
        /// AuthorizationRole Id
        /// </summary>
        [DataMember]
        public Guid AuthorizationRoleId { get; set; }

        [DataMember]
        public TimeSpan UpTime { get; set; }

        [DataMember]
        public Guid RollbackAuthenticationServiceId { get; set; }

        #endregion

        #region Public Methods
        public string Serialize()
        {
            return SerializationHelper.DataContractSerialize(this);
        }

        /// <summary>
        /// Null or empty input gives a new instance rather than an exception. Both Guids are
        /// Guid.Empty, UpTime is zero and the password is null.
        /// </summary>
        public static EmergencySettings Deserialize(string extraData)
        {
            if (string.IsNullOrEmpty(extraData)) return new EmergencySettings();
            return SerializationHelper.DataContractDeserialize<EmergencySettings> (extraData);
        }


        #endregion
    }
}
