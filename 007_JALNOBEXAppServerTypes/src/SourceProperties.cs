/*
 * Source capability flags, one bit each from 0x01 to 0x20. Camera360 and MotorizedFocusZoom have
 * no ClientReadonly marker, while the other four carry it.
 */
using System;
using JALNOBEX.Common;
using JALNOBEX.Common.Converters.Json;
using JALNOBEX.Common.Extensions;

namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    [Flags]
    [FlagsArray]
    public enum SourceProperties
    {
        Camera360                   = 0x00000001,
        MotorizedFocusZoom          = 0x00000002,
        [ClientReadonly]
        PixelSearchData             = 0x00000004,
        [ClientReadonly]
        EventsFramework             = 0x00000008,
        [ClientReadonly]
        PTZ                         = 0x00000010,
        [ClientReadonly]
        AuxSupported                = 0x00000020,
    }
}
