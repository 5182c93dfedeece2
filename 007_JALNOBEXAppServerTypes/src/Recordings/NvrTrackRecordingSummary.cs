/*
 * Adds an NvrId to a TrackRecordingSummary and overrides Clone to go through the copy constructor.
 * A clone therefore keeps NvrId as well as whatever the base copy constructor copies.
 */
using System;
using JALNOBEX.NVR.Types;

namespace JALNOBEX.AppServer.Types.Recordings
{
    public class NvrTrackRecordingSummary : TrackRecordingSummary
    {
        public NvrTrackRecordingSummary(TrackRecordingSummary trackSummary, Guid nvrId) : base(trackSummary)
        {
            NvrId = nvrId;
        }
        public NvrTrackRecordingSummary(NvrTrackRecordingSummary other) : base(other)
        {
            NvrId = other.NvrId;
        }
        public Guid NvrId { get; set; }
        public override object Clone()
        {
            return new NvrTrackRecordingSummary(this);
        }
    }
}
