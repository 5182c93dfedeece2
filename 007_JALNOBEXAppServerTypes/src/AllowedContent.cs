/*
 * Lists six single-bit flags, 0x01 through 0x20, so any mix of allowed content fits in one value;
 * it is also tagged with FlagsArray from the common JSON converters.
 */
using System;
using JALNOBEX.Common;
using JALNOBEX.Common.Converters.Json;

namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    [Flags]
    [FlagsArray]
    public enum AllowedContent
    {
        Forms           = 0x00000001,
        PointerLock     = 0x00000002,
        Popups          = 0x00000004,
        SameOrigin      = 0x00000008,
        Scripts         = 0x00000010,
        TopNavigation   = 0x00000020
    }
}
