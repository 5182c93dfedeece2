/*
 * Message payload kinds numbered implicitly from zero, Xml 0, Json 1 and Text 2, so their order
 * fixes the values.
 */
namespace JALNOBEX.AppServer.Types.ExternalEvent
{
    //===============================================================================================================================
    public enum ExternalEventMessageType
    {
        Xml,
        Json,
        Text
    }
}
