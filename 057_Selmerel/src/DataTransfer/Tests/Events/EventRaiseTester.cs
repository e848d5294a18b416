/*
 * Raises every event type through an event manager, once in sequence and then many times
 * concurrently, with an EventTestSubscriber attached to receive each event. The sequential test
 * uses the manager from JaldaLinContext. The parallel test replaces that manager with a new
 * EventManager over its own TempFileEventWriter, then waits for that writer to finish.
 */
using Selmerel.DataTransfer.Events;
using Selmerel.Events;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using TestOrchestrator = Selmerel.DataContracts.Events.EventManager.Tests.EventManager.TestOrchestrator;

namespace Selmerel.DataTransfer.Tests.Events
{
    [TestClass]
    public class EventRaiseTester
    {
        private EventTestSubscriber _eventSubscriber;
        /// <summary>
        /// The initializer runs for each test class instance, and Initialize adds a fresh
        /// subscriber to this manager before every test.
        /// </summary>
        private IEventManager _eventManager = JaldaLinContext.EventManager;
        
        [TestInitialize]
        public void Initialize()
        {
            _eventSubscriber = new EventTestSubscriber();
            _eventManager.AddSubscriber(_eventSubscriber);
        }

        [TestMethod]
        public void TestAllEventRaises()
        {
            var allEvents = TestOrchestrator.InstantiateAllEventTypes();

            foreach (var @event in allEvents)
            {
                _eventManager.RaiseEvent(@event);
            }
        }

        [TestMethod]
        [DataRow(10)]
        [DataRow(20)]
        [DataRow(30)]
        public async Task TestAllEventRaisesInParallel(int numberOfTimes)
        {
            // Replaces the field for this test. TestAllEventRaises reads the field, so this
            // assignment must come before the tasks below for them to raise through the new
            // manager.
            _eventManager = new EventManager(TempFileEventWriter.GetInstance(TimeSpan.FromSeconds(10), 100));

            _eventSubscriber = new EventTestSubscriber();
            _eventManager.AddSubscriber(_eventSubscriber);

            // Starts numberOfTimes copies of the sequential test on the thread pool; with the
            // DataRow of 30 that is 30 full passes over all event types.
            await Task.WhenAll(Enumerable.Range(0, numberOfTimes).Select(_ => Task.Run(TestAllEventRaises)));

            // The cast holds because the manager was just built over a TempFileEventWriter;
            // awaiting ProcessingCompleted keeps the test running until the writer reports it is
            // done.
            var tmpEventWriter = (TempFileEventWriter) _eventManager.EventWriter;
            await tmpEventWriter.ProcessingCompleted;
        }
    }
}
