using System;
using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Interactivity
{
    /// <summary>
    /// Base of the behaviors: attached to one element, whose type must match the type given
    /// to the constructor.
    /// </summary>
    public abstract class Behavior : DependencyObject
    {
        private readonly Type _associatedType;
        private DependencyObject _associatedObject;

        protected Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        /// <summary>
        /// Gets the object this behavior is attached to.
        /// </summary>
        protected DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        /// <summary>
        /// Attaches the behavior to the element.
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
        /// Detaches the behavior from its element.
        /// </summary>
        public void Detach()
        {
            if (_associatedObject != null)
                OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
