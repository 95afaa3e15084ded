using IQLogger.Utilities;

namespace IQLogger.EventHub
{
    /// <summary>
    /// Defines the <see cref="IEventHub" />
    /// </summary>
    public interface IEventHub
    {
        /// <summary>
        /// The Subscribe
        /// </summary>
        /// <param name="eventName">The eventName<see cref="string"/></param>
        /// <param name="subscriber">The subscriber<see cref="IEventHubSubscriber"/></param>
        void Subscribe(string eventName, IEventHubSubscriber subscriber);

        /// <summary>
        /// The UnSubscribe
        /// </summary>
        /// <param name="eventName">The eventName<see cref="string"/></param>
        /// <param name="subscriber">The subscriber<see cref="IEventHubSubscriber"/></param>
        void UnSubscribe(string eventName, IEventHubSubscriber subscriber);

        /// <summary>
        /// The Publish
        /// </summary>
        /// <param name="eventName">The eventName<see cref="string"/></param>
        /// <param name="message">The message<see cref="object"/></param>
        void Publish(string eventName, object message);
    }

    /// <summary>
    /// Defines the <see cref="IEventHubSubscriber" />
    /// </summary>
    public interface IEventHubSubscriber
    {
        /// <summary>
        /// The OnNotify
        /// </summary>
        /// <param name="eventName">The eventName<see cref="Events"/></param>
        /// <param name="message">The message<see cref="object"/></param>
        void OnNotify(Events eventName, object message);
    }
}
