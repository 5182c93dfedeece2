using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Interactivity
{
    /// <summary>
    /// Defines an <see cref="Behavior"/> that can be attached to an object.
    /// </summary>
    /// <typeparam name="T">The type to which this behavior can be attached.</typeparam>
    public abstract class Behavior<T> : Behavior where T : FrameworkElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Behavior{T}"/> class.
        /// </summary>
        protected Behavior()
            : base(typeof(T))
        {
        }
        #region Properties

        /// <summary>
        /// Gets the associated object.
        /// </summary>
        /// <value>The associated object.</value>
        protected new T AssociatedObject
        {
            // Hides the untyped base property so derived behaviours read the attached element as T
            // without casting at each use; the constructor passes typeof(T) to the base.
            get { return (T)base.AssociatedObject; }
        }
        #endregion
    }
}
