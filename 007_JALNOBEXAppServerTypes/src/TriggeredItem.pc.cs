/*
 * Plain holder that names a source by id and type, plus the event operation applied to it, with no
 * serialization attributes.
 */
using System;
using JALNOBEX.Common.Events;
using JALNOBEX.Common.Types;
using JALNOBEX.WebApi.Attributes;

namespace JALNOBEX.AppServer.Types
{
    public class TriggeredItem
    {
        public Guid SourceId { get; set; }
        public JALNOBEX.Common.SourceType Type { get; set; }
        public EventOperation Operation { get; set; }
    }
}
