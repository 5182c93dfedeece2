namespace JALNOBEX.AppServer.Types
{
    using System;
    using JALNOBEX.NVR.Types;

    /// <summary>
    /// Server sub type converter.
    /// </summary>
    public static class ServerSubTypeConverter
    {
        /// <summary>
        /// Gets the server sub type based on a provider id.
        /// </summary>
        /// <returns>The server sub type.</returns>
        /// <param name="providerId">Provider identifier.</param>
        public static ServerSubType GetServerSubType(Guid providerId)
        {
            // Maps known provider ids to sub types by equality. Any other id, including
            // Guid.Empty, falls through to ServerSubType.None. A new provider needs its own branch
            // here, or it reports None.
            if(providerId == ProviderIdentifier.ValnebexNet)
                return ServerSubType.ValnebexNetDevice;
            else if (providerId == ProviderIdentifier.EventsFramework)
                return ServerSubType.EventFramework;
            else if(providerId == ProviderIdentifier.GenericRTSP)
                return ServerSubType.GenericRTSP;
            else return ServerSubType.None;
        }
    }
}
