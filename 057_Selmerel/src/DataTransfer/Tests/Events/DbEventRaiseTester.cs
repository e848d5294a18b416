/*
 * Raises one instance of each event type that TestOrchestrator creates, through an EventManager
 * that writes to TempFileEventWriter and notifies an EventTestSubscriber. The base DbTester is set
 * up for SQL Server. The manager and its subscriber are built in the constructor, so each test
 * class instance shares them across its test methods.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Events;
using Selmerel.Events;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestOrchestrator = Selmerel.DataContracts.Events.EventManager.Tests.EventManager.TestOrchestrator;

namespace Selmerel.DataTransfer.Tests.Events
{
    [TestClass]
    public class DbEventRaiseTester : Selmerel.Transfer.Dataflow.Tests.DbTester
    {
        /// <summary>
        /// Built once in the constructor and used by both test methods of an instance.
        /// </summary>
        private readonly EventManager _eventManager;
        
        private const string DbName = "TenantDb";
        
        public DbEventRaiseTester() : base(DataProviderType.SqlServer)
        {
            var databaseInfo = new DatabaseInfo(Provider, "Server=localhost;Database=TenantDb;Trusted_Connection=True;")
            {
                TableInfo = new TableInfo("EventLog", "dbo")
            };

            _eventManager = new EventManager(TempFileEventWriter.GetInstance());
            _eventManager.AddSubscriber(new EventTestSubscriber());
        }

        [TestMethod]
        public void TestAllEventRaises()
        {
            var allEvents = TestOrchestrator.InstantiateAllEventTypes();

            foreach (var @event in allEvents)
            {
                // The test asserts nothing itself; the only check is in the subscriber, which
                // asserts that each delivered event is non-null.
                _eventManager.RaiseEvent(@event);
            }
        }

        [TestMethod]
        public Task TestAllEventRaisesInParallel(int numberOfTimes)
        {
            // Runs the full raise loop numberOfTimes times concurrently on the same manager.
            // Parallel.For blocks until all iterations finish, so the returned task is already
            // complete.
            Parallel.For(0, numberOfTimes, _ => { TestAllEventRaises(); });
            return Task.CompletedTask;
        }
    }
}
