/*
 * Flag set where Read is 1 and Write is 2, so ReadWrite equals 3 and None equals 0.
 */
using System;

namespace JALNOBEX.AppServer.Types
{
    //====================================================================================================
    [Flags]
    public enum FeaturePermissionKind
    {
        None = 0x00000000,
        Read = 0x00000001,
        Write = 0x00000002,
        ReadWrite = Read | Write,
    }
}
