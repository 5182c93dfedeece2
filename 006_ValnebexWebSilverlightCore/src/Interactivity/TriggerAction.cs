using System;
using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Interactivity
{
    /// <summary>
    /// An action that a trigger invokes on the element it is attached to.
    /// </summary>
    public abstract class TriggerAction : DependencyObject
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        protected TriggerAction(Type associatedType)
        {
            _associatedType = associatedType;
        }

        /// <summary>
        /// Gets the object this action is attached to.
        /// </summary>
        protected DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        /// <summary>
        /// A disabled action is not invoked by its trigger.
        /// </summary>
        public bool IsEnabled { get; set; } = true;

        /// <summary>
        /// Attaches the action to the element.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException(GetType().Name + " can not be attached to " + dependencyObject.GetType().Name);
            _associatedObject = dependencyObject;
            if (dependencyObject != null)
                OnAttached();
        }

        /// <summary>
        /// Detaches the action from its element.
        /// </summary>
        public void Detach()
        {
            if (_associatedObject != null)
                OnDetaching();
            _associatedObject = null;
        }

        /// <summary>
        /// Invokes the action if it is enabled; triggers call this.
        /// </summary>
        internal void CallInvoke(object parameter)
        {
            if (IsEnabled)
                Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
