using System.Windows.Controls;

namespace Valnebex.Web.Silverlight.Core.Interactivity.Core
{
    /// <summary>
    /// The CustomTriggerActionBase is and abstract class that makes it possible to create 
    /// an Action that is enabled or disabled
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class CustomTriggerActionBase<T> : TriggerAction<T> where T : Control
    {
        /// <summary>
        /// Called when [attached].
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            T assoc = AssociatedObject;
            // Enabled state is set once on attach; CanInvokeAction is not re-evaluated afterwards.
            assoc.IsEnabled = CanInvokeAction();
        }

        /// <summary>
        /// Invokes the internal action
        /// </summary>
        protected sealed override void Invoke(object parameter)
        {
            // Sealed so every subclass goes through InvokeInternal.
            InvokeInternal(parameter);
        }

        /// <summary>
        /// Determines whether this instance can invoke action.
        /// </summary>
        protected virtual bool CanInvokeAction()
        {
            // By default the associated control stays enabled.
            return true;
        }

        /// <summary>
        /// Invokes the internal action.
        /// </summary>
        protected abstract void InvokeInternal(object parameter);
    }
}
