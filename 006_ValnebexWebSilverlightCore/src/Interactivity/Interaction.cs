/*
 * Gives each element trigger and behavior collections that are created on first use and stored in
 * private attached properties, so XAML reaches them through GetTriggers and GetBehaviors. Each
 * collection remembers its owner element. It attaches an item to that element as soon as the item
 * is inserted, and detaches it before the item is removed.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace Valnebex.Web.Silverlight.Core.Interactivity
{
    /// <summary>
    /// The attached Triggers and Behaviors of an element, as XAML sets them; adding one attaches it.
    /// </summary>
    public static class Interaction
    {
        /// <summary>
        /// Private, with no public setter, so the collection is reached only through GetTriggers,
        /// which creates it.
        /// </summary>
        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            // The first call on an element creates the collection and stores it on the element, so
            // later calls return the same instance.
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(obj);
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }

        public class TriggerCollection : Collection<EventTrigger>
        {
            private readonly DependencyObject _owner;

            internal TriggerCollection(DependencyObject owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, EventTrigger item)
            {
                base.InsertItem(index, item);
                // Attach runs after the base insert; EventTrigger.Attach throws if the element has
                // no event named EventName.
                item.Attach(_owner);
            }

            protected override void RemoveItem(int index)
            {
                // Detach runs while the item is still in the list, before the base removal.
                this[index].Detach();
                base.RemoveItem(index);
            }
        }

        public class BehaviorCollection : Collection<Behavior>
        {
            private readonly DependencyObject _owner;

            internal BehaviorCollection(DependencyObject owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, Behavior item)
            {
                base.InsertItem(index, item);
                // Behavior.Attach throws if the owner is not of the type the behavior was
                // constructed with.
                item.Attach(_owner);
            }

            protected override void RemoveItem(int index)
            {
                // Calls OnDetaching on the behavior before it leaves the list.
                this[index].Detach();
                base.RemoveItem(index);
            }
        }
    }
}
