/*
 * Three stream handle kinds valued 1, 2 and 3 under the Flags attribute.
 */
using System;

namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    [Flags]
    public enum StreamHandleType
    {
        None = 0x00000001,
        Live = 0x00000002,
        Recording = 0x00000003,
    }
}
