/*
 * Two entity kinds on a long base, starting at 1, leaving 0 unnamed.
 */
namespace JALNOBEX.AppServer.Types
{
    //===============================================================================================================================
    public enum EntityType : long
    {
        User = 1,
        Resource = 2
    }
}
