using Valnebex.Web.Silverlight.Core.DomainModel.Alarms;

namespace Valnebex.Web.Silverlight.Core.Events
{
    /// <summary>
    /// A receiver of the server's events, registered with the EventsManager.
    /// </summary>
    public interface IEventHandler
    {
        /// <summary>
        /// Called on a thread of the events manager for each new alarm.
        /// </summary>
        void HandleNewAlarm(Alarm alarm);
    }
}
