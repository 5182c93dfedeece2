// Stand-in for the maker's shared libraries outside JALNOBEX.Common (JALNOBEX.Log, JALNOBEX.Scheduling,
// JALNOBEX.NVR.Types, JALNOBEX.Tokens): the types that 007_JALNOBEXAppServerTypes uses, with only the
// members it calls. The provider ids and the token timeout are the stand-in's own values.
using System;

namespace JALNOBEX.Log
{
    public interface ILogger
    {
        void Alert(string message);
    }
}

namespace JALNOBEX.Scheduling
{
    public enum ScheduleInterval
    {
    }
}

namespace JALNOBEX.NVR.Types
{
    public enum IOIdleState
    {
    }

    /// <summary>Summary of one recorded track; copied through its copy constructor and Clone.</summary>
    public class TrackRecordingSummary : ICloneable
    {
        public TrackRecordingSummary()
        {
        }

        public TrackRecordingSummary(TrackRecordingSummary other)
        {
        }

        public virtual object Clone()
        {
            return new TrackRecordingSummary(this);
        }
    }

    /// <summary>Ids of the device providers.</summary>
    public static class ProviderIdentifier
    {
        public static readonly Guid ValnebexNet = new Guid("6f0c5a1e-0001-4c3b-9a52-000000000001");
        public static readonly Guid EventsFramework = new Guid("6f0c5a1e-0002-4c3b-9a52-000000000002");
        public static readonly Guid GenericRTSP = new Guid("6f0c5a1e-0003-4c3b-9a52-000000000003");
    }
}

namespace JALNOBEX.Tokens
{
    /// <summary>Access tokens of the application server.</summary>
    public static class Token
    {
        /// <summary>How long a token (and so a session) stays valid.</summary>
        public static TimeSpan Timeout { get; } = TimeSpan.FromMinutes(30);
    }
}
