/*
 * Flag set of server capabilities, one bit each from 0x1 to 0x8, also tagged FlagsArray from the
 * common JSON converters.
 */
using System;
using JALNOBEX.Common;
using JALNOBEX.Common.Converters.Json;

namespace JALNOBEX.AppServer.Types
{
	//===============================================================================================================================
	[Flags]
	[FlagsArray]
	public enum ServerProperties
	{
		SharedConfiguration = 0x00000001,
		DigitalInputIdleStateSupported = 0x00000002,
		AuxSupported = 0x00000004,
		AutoLogin = 0x00000008,
	}
}
