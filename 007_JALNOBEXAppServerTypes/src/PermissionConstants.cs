/*
 * AllPermited ORs every non-None Permissions bit: 0x1 | 0x4 | 0x10 | 0x200 | 0x400 gives 0x615.
 */
using JALNOBEX;
using JALNOBEX.AppServer.Types;

namespace JALNOBEX.AppServer.Types
{
	//====================================================================================================
	public static class PermissionConstants
	{
        public const Permissions AllPermited =
            Permissions.ViewResource |
            Permissions.Live | Permissions.Playback | Permissions.PTZ |Permissions.AUX;
    }
}
