/*
 * Two transports with implicit values, Tcp 0 and Http 1, so the default is Tcp.
 */
namespace JALNOBEX.AppServer.Types.ExternalEvent
{
    //===============================================================================================================================
    public enum ExternalEventTransportType
    {
        Tcp,
        Http
    }
}
