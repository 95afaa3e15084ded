/*
 * A process-wide publish/subscribe registry, created lazily on first Instance access. Subscribers
 * register per Events value, and Publish calls OnNotify on each one registered for that event, in
 * subscription order.
 */
using System.Collections.Generic;

namespace IQLogger.EventHub {
    public class EventHub {
        private static EventHub instance;

        /// <summary>
        /// An event gets a list only on its first subscription, so an event may be absent.
        /// </summary>
        private readonly Dictionary<Events, IList<IEventHubSubscriber>> _register;

        private EventHub() {
            _register = new Dictionary<Events, IList<IEventHubSubscriber>>();
        }

        public static EventHub Instance {
            get {
                if(instance == null) {
                    instance = new EventHub();
                }

                return instance;
            }
        }
        public void Subscribe(Events eventName, IEventHubSubscriber subscriber) {
            if (!_register.ContainsKey(eventName))
            {
                _register[eventName] = new List<IEventHubSubscriber>();
            }

            // There is no duplicate check, so subscribing the same object twice makes it notified
            // twice per publish.
            _register[eventName].Add(subscriber);
        }

        public void UnSubscribe(Events eventName, IEventHubSubscriber subscriber) {
            _register.TryGetValue(eventName, out IList<IEventHubSubscriber> subscribers);
            // For an unknown event subscribers stays null and nothing happens. Only the first
            // matching entry is removed.
            subscribers?.Remove(subscriber);
        }

        public void Publish(Events eventName, object message)
        {
            // Publishing an event that was never subscribed to does nothing.
            if (!_register.ContainsKey(eventName))
            {
                return;
            }

            foreach (IEventHubSubscriber subscriber in _register[eventName])
            {
                subscriber.OnNotify(eventName, message);
            }
        }
    }
}
