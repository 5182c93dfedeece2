/*
 * Two message formats with implicit values, Generic 0 and Concrete 1; reordering renumbers them.
 */
namespace JALNOBEX.AppServer.Types.ExternalEvent
{
    //===============================================================================================================================
    public enum ExternalEventMessageFormat
    {
        Generic,
        Concrete
    }
}
