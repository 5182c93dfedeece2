/*
 * Long-backed flags with gaps between values; each member is one bit, so 0x2, 0x8 and others stay
 * unused and members combine freely.
 */
using System;

namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    [Flags]
    public enum Permissions : long
    {
        None = 0x00000000,
        ViewResource = 0x00000001,

        Live = 0x00000004,

        Playback = 0x00000010,

        PTZ = 0x00000200,
        AUX = 0x00000400,
    }
}
