/*
 * Names three authentication sources numbered 1 to 3, so zero matches no member.
 */
namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    public enum AuthenticationAuthority
    {
	Local = 1,
	ActiveDirectory = 2,
	Emergency = 3,
    }
}
