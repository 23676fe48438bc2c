// Stands in for System.Windows.Interactivity's Interaction: the Behaviors and Triggers attached to an element in XAML.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// The collections are Freezables set on the element, so bindings on the behaviors and
    /// actions in them see the element's DataContext.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), null);

        private static readonly DependencyProperty TriggersProperty =
            DependencyProperty.RegisterAttached("ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), null);

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection { Owner = obj };
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection { Owner = obj };
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>
    /// Attaches each item added to the owner, once there is one, and detaches each item removed.
    /// </summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T> where T : DependencyObject, IAttachedObject
    {
        internal DependencyObject Owner { get; set; }

        protected AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (T item in e.OldItems)
                {
                    item.Detach();
                }
            }
            if (e.NewItems != null && Owner != null)
            {
                foreach (T item in e.NewItems)
                {
                    item.Attach(Owner);
                }
            }
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }

    public interface IAttachedObject
    {
        void Attach(DependencyObject dependencyObject);

        void Detach();
    }
}
