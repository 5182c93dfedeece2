/*
 * Gives this namespace a logger, resolved from TenantLocator under the name "AppServer.Types" on
 * each access.
 */
using JALNOBEX.Common;
using JALNOBEX.Log;

namespace JALNOBEX.AppServer.Types
{
    internal static class Logger
    {
        public static ILogger Instance
        {
            get
            {
                return TenantLocator.ResolveLog("AppServer.Types");
            }
        }
    }
}
