/*
 * Long-backed flags defining only Fixed as 0x2; bit 0x1 has no name here.
 */
using System;

namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    [Flags]
    public enum ResourceFlags : long
    {
        None = 0x00000000,
        Fixed = 0x00000002,
    }
}
