/*
 * Tests that the EventHub singleton delivers a published message only to subscribers of that
 * event, and stops delivering once a subscriber unsubscribes.
 */
using System.Collections.Generic;
using IQLogger.EventHub;
using NUnit.Framework;
using Shouldly;

namespace IQLogger.Tests
{
    public class EventHubTest
    {
        private class Subscriber : IEventHubSubscriber
        {
            public readonly List<object> Messages = new List<object>();

            public void OnNotify(Events eventName, object message)
            {
                Messages.Add(message);
            }
        }

        [Test]
        public void PublishReachesSubscribersOfThatEventUntilTheyUnsubscribe()
        {
            // The hub is one shared instance, so the test unsubscribes both subscribers to leave
            // no state behind for other tests.
            var hub = EventHub.EventHub.Instance;
            var progress = new Subscriber();
            var message = new Subscriber();
            hub.Subscribe(Events.EVENT_LOGGER_SYNC_PROGRESS, progress);
            hub.Subscribe(Events.EVENT_LOGGER_SYNC_MESSAGE, message);

            hub.Publish(Events.EVENT_LOGGER_SYNC_PROGRESS, 70);
            hub.UnSubscribe(Events.EVENT_LOGGER_SYNC_PROGRESS, progress);
            hub.Publish(Events.EVENT_LOGGER_SYNC_PROGRESS, 100);
            hub.UnSubscribe(Events.EVENT_LOGGER_SYNC_MESSAGE, message);

            // Only 70 arrives, because 100 is published after unsubscribing; the message
            // subscriber, on another event, saw neither.
            progress.Messages.ShouldBe(new object[] { 70 });
            message.Messages.ShouldBeEmpty();
        }
    }
}
