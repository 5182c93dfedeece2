/*
 * Int-backed with Default 0 and Static 1, so an unassigned IpType reads Default.
 */
namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    public enum IpType : int
    {
        Default,
        Static,
    }
}
