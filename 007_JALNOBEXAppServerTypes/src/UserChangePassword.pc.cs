/*
 * Request body for changing a password, holding the username plus the current and new passwords,
 * each encoded as its HelpInfo text describes; it implements IChangePassword.
 */
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// Account data transfer object
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/UserChangePassword")]
    public class UserChangePassword : IChangePassword
    {
        [HelpInfo("The login username.")]
        [DataMember]
        public string Username { get; set; }

        /// <summary>
        /// The encoding in HelpInfo is not checked here; this class keeps the string exactly as
        /// given.
        /// </summary>
        [HelpInfo("The encoded password. Password value should be: &quot;Basic &lt;Base64 enconding of username:password&gt;&quot;")]
        [DataMember]
        public string Password { get; set; }

        [HelpInfo("The encoded new password. Password value should be: &quot;Basic &lt;Base64 enconding of username:password&gt;&quot;")]
        [DataMember]
        public string NewPassword { get; set; }
    }
}
