using System;
using System.Reflection;
using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Interactivity
{
    /// <summary>
    /// Invokes its actions when the named event of its element is raised (Loaded by default),
    /// with the event's arguments as the parameter.
    /// </summary>
    public class EventTrigger
    {
        private readonly TriggerActionCollection _actions = new TriggerActionCollection();
        private DependencyObject _associatedObject;
        private Delegate _handler;
        private EventInfo _event;

        public string EventName { get; set; } = "Loaded";

        public TriggerActionCollection Actions
        {
            get { return _actions; }
        }

        /// <summary>
        /// Attaches the trigger and its actions to the element and listens to the event.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            foreach (TriggerAction action in _actions)
                action.Attach(dependencyObject);
            _event = dependencyObject.GetType().GetEvent(EventName);
            if (_event == null)
                throw new ArgumentException("No event " + EventName + " on " + dependencyObject.GetType().Name);
            _handler = Delegate.CreateDelegate(_event.EventHandlerType, this, typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.NonPublic | BindingFlags.Instance));
            _event.AddEventHandler(dependencyObject, _handler);
        }

        /// <summary>
        /// Stops listening and detaches the actions.
        /// </summary>
        public void Detach()
        {
            if (_associatedObject == null)
                return;
            _event.RemoveEventHandler(_associatedObject, _handler);
            foreach (TriggerAction action in _actions)
                action.Detach();
            _associatedObject = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            foreach (TriggerAction action in _actions)
                action.CallInvoke(e);
        }
    }
}
