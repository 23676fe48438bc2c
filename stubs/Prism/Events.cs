// Stands in for Prism 4's event aggregator (Microsoft.Practices.Prism.Events).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Threading;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Prism's ThreadOption also has BackgroundThread; this stub has only these two options.
    /// </summary>
    public enum ThreadOption
    {
        PublisherThread,
        UIThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// One event instance per type. UIThread subscribers run on the dispatcher of the thread that
    /// created the aggregator.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dispatcher _uiDispatcher = Dispatcher.CurrentDispatcher;
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase ev;
                if (!_events.TryGetValue(typeof(TEventType), out ev))
                {
                    ev = new TEventType();
                    ev.UIDispatcher = _uiDispatcher;
                    _events.Add(typeof(TEventType), ev);
                }
                return (TEventType)ev;
            }
        }
    }

    public abstract class EventBase
    {
        internal Dispatcher UIDispatcher { get; set; }
    }

    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// Returns nothing in this stub, where Prism's Subscribe returns a SubscriptionToken for
        /// unsubscribing later; this stub has no Unsubscribe either.
        /// </summary>
        public void Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            Subscribe(action, threadOption, false);
        }

        /// <summary>
        /// Unless kept alive, only a weak reference to the handler's target is held, so a
        /// collected subscriber drops out.
        /// </summary>
        public void Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            var subscription = new Subscription { ThreadOption = threadOption };
            if (keepSubscriberReferenceAlive || action.Target == null)
            {
                subscription.Action = action;
            }
            else
            {
                subscription.Target = new WeakReference(action.Target);
                subscription.Method = action.Method;
            }
            lock (_subscriptions)
            {
                _subscriptions.Add(subscription);
            }
        }

        public void Publish(TPayload payload)
        {
            var actions = new List<KeyValuePair<Action<TPayload>, ThreadOption>>();
            lock (_subscriptions)
            {
                for (int i = 0; i < _subscriptions.Count; i++)
                {
                    Action<TPayload> action = _subscriptions[i].GetAction();
                    if (action == null)
                    {
                        _subscriptions.RemoveAt(i--);
                    }
                    else
                    {
                        actions.Add(new KeyValuePair<Action<TPayload>, ThreadOption>(action, _subscriptions[i].ThreadOption));
                    }
                }
            }
            foreach (var pair in actions)
            {
                if (pair.Value == ThreadOption.UIThread && UIDispatcher != null && !UIDispatcher.CheckAccess())
                {
                    Action<TPayload> action = pair.Key;
                    UIDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => action(payload)));
                }
                else
                {
                    pair.Key(payload);
                }
            }
        }

        private class Subscription
        {
            public Action<TPayload> Action;
            public WeakReference Target;
            public MethodInfo Method;
            public ThreadOption ThreadOption;

            public Action<TPayload> GetAction()
            {
                if (Action != null)
                {
                    return Action;
                }
                object target = Target.Target;
                return target == null ? null : (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, Method);
            }
        }
    }
}
