/*
 * Contract for an endpoint that reports its host IP, port and base URI, and receives notifications
 * tagged with the sender's IP.
 */
using System.Net;
using OnvifWcfLib.Event;

namespace OnvifWcfLib
{
    internal interface IBaseNotificationPoint
    {
        string GetHostBaseUri();
        IPAddress HostIP { get; }
        int HostPort { get; }
        void OnNotify(IPAddress remoteIP, Notify1 notificationData);        
    }
}
