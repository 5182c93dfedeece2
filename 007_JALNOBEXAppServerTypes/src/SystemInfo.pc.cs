using System;
using System.Runtime.Serialization;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using JALNOBEX.WebApi.Converters;
using Version = JALNOBEX.Common.Types.Version;

namespace JALNOBEX.AppServer.Types
{
    /// <summary>
    /// Holds information about the system.
    /// </summary>
    [JsonConverter(typeof(WebApiConverter))]
    [DataContract(Namespace = "http://ValnebexSecurity/2013/01/SystemInfo")]
    public class SystemInfo : IHaveSampleObject
    {
        /// <summary>
        /// The id of the Application Server.
        /// This value cannot be changed.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        public Guid Id { get; set; }

        /// <summary>
        /// Determines the type of the Application Server.
        /// 
        /// Range:	1400	-> Application Server
        /// 
        /// Values:	1400
        /// </summary>
        [DataMember]
        [EnumSpecificValues(typeof(ServerType), ServerType.ApplicationServer)]
        public ServerType SystemType { get; set; }

        /// <summary>
        /// The name of the Application Server.
        /// </summary>
        [HelpInfo("Application Server's name.")]
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// The current version of the database.
        /// 
        /// Values:	A.B.C.D
        /// 
        /// Where: A = major
        /// B = minor
        /// C = build
        /// D = release
        /// </summary>
        [HelpInfo("Database version.")]
        [DataMember]
        public Version DBVersion { get; set; }

        /// <summary>
        /// The current version of the Application Server.
        /// 
        /// Values:	A.B.C.D
        /// 
        /// Where: A = major
        /// B = minor
        /// C = build
        /// D = release
        /// </summary>
        [HelpInfo("Application Server's version.")]
        [DataMember]
        public Version SystemVersion { get; set; }

        /// <summary>
        /// The id of the Application Server.
        /// This value cannot be changed.
        /// </summary>
        [DataMember]
        [RequestIgnore]
        [ResponseIgnore]
        public Guid SystemUniqueId { get; set; }

        /// <summary>
        /// The time when the Application Server was created.
        /// </summary>
        [HelpInfo("Application Server's creation date and time.")]
        [DataMember]
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// The time of the last update on the database.
        /// </summary>
        [HelpInfo("The date and time of the last database update.")]
        [DataMember]
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// The time of the Application Server.
        /// </summary>
        [HelpInfo("Application Server's current time.")]
        [DataMember]
        public SystemTimeInfo SystemTime { get; set; }

        /// <summary>
        /// The timeout of the token (if the client logged in via token)
        /// </summary>
        [HelpInfo("The time it takes the token to expire.")]
        [DataMember]
        public System.TimeSpan TokenTimeout { get { return Tokens.Token.Timeout; } }

        /// <summary>
        /// The timeout of the session (if the client logged in via session)
        /// </summary>
        [HelpInfo("The time it takes the session to expire.")]
        [Obsolete("Use TokenTimeout instead.")]
        [DataMember]
        public System.TimeSpan SessionTimeout { get { return Tokens.Token.Timeout; } }

        /// <summary>
        /// Both this flag and the timeouts above are part of every response, so clients can tell
        /// whether a gateway sits between them and the server.
        /// </summary>
        [HelpInfo("Determines whether this connection to the Application Server is via an Internet Gateway.")]
        [DataMember]
        public bool ConnectingViaGateway { get; set; }
        #region IHaveSampleObject Members

        /// <summary>
        /// Gets the sample object.
        /// </summary>
        /// <returns>object.</returns>
        public virtual object GetSampleObject()
        {
            // The overload below fills an instance passed in, so a derived type can reuse these
            // sample values on its own object.
            return GetSampleObject(new SystemInfo());
        }

        /// <summary>
        /// Gets the sample object.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <returns>object.</returns>
        public object GetSampleObject(SystemInfo info)
        {
            // Sample values only feed the API help pages, which is why fixed dates and versions
            // are used instead of live data.
            info.Name = "AS";
            info.SystemType = ServerType.ApplicationServer;
            info.SystemTime = new SystemTimeInfo();
            // The same string is used for both versions so the help example shows the A.B.C.D
            // format described above.
            info.SystemVersion = new Version("1.0.0.0");
            info.DBVersion = new Version("1.0.0.0");
            info.CreateTime = new DateTime(2016, 1, 1);
            info.LastUpdateTime = new DateTime(2016, 1, 1);
            return info;
        }

        #endregion
    }
}
