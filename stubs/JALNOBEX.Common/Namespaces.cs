// Stand-in for the maker's JALNOBEX.Common library (its smaller namespaces: Types.Versioning,
// Types.Discovery, Converters.Json, Errors, Net, Events, Extensions): the types that
// 007_JALNOBEXAppServerTypes uses, with only the members it calls.
using System;
using JALNOBEX.Common.Types;

namespace JALNOBEX.Common.Types.Versioning
{
    /// <summary>Marks a member that exists from API version 2 on.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class Version_2Attribute : Attribute
    {
    }

    /// <summary>Marks a member that exists from API version 3 on.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class Version_3Attribute : Attribute
    {
    }
}

namespace JALNOBEX.Common.Types.Discovery
{
    public enum DiscoveryDeviceType
    {
    }

    public class DeviceNetworkInterface
    {
    }

    /// <summary>What discovery found out about one device.</summary>
    public class DeviceDiscoveryInfo
    {
        public string Uuid { get; set; }
        public EndPoint[] EndPoints { get; set; }
        public DiscoveryDeviceType DeviceType { get; set; }
    }
}

namespace JALNOBEX.Common.Converters.Json
{
    /// <summary>A [Flags] enum marked with this is written to JSON as an array of flag names.</summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class FlagsArrayAttribute : Attribute
    {
    }

    /// <summary>Marks a flag that only the server sets.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ClientReadonlyAttribute : Attribute
    {
    }
}

namespace JALNOBEX.Common.Errors
{
    public enum ErrorCodes
    {
    }

    /// <summary>An error reported back to the API caller.</summary>
    public class ErrorException : Exception
    {
        public ErrorException(string message)
            : base(message)
        {
        }

        /// <summary>The error for an invalid argument value.</summary>
        public static ErrorException ArgumentError(string paramName, string message)
        {
            return new ErrorException(string.Format("{0}: {1}", paramName, message));
        }
    }
}

namespace JALNOBEX.Common.Net
{
    public enum CommunicationProtocol
    {
    }
}

namespace JALNOBEX.Common.Events
{
    public enum EventOperation
    {
    }
}

namespace JALNOBEX.Common.Extensions
{
    // 007 imports this namespace but uses nothing from it; this holder only makes it exist.
    internal static class ExtensionsNamespace
    {
    }
}
