/*
 * Base for database events: fixes the type to Database at Debug verbosity, carries the database
 * info and optional start and end times, and adds all three to the event data items.
 */
namespace Selmerel.Events
{
    public abstract class DatabaseEvent : IntegrationEvent, ITimedEvent
    {
        private readonly DateTime? _started;
        public MinimalDatabaseInfo DbInfo { get; set; }

        public override EventType EventType => EventType.Database;
        public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Debug;

        public DateTime? Started
        {
            // Without an explicit start this reports the construction Timestamp, so Started is
            // never null.
            get => _started ?? Timestamp;
            // ReSharper disable once PropertyCanBeMadeInitOnly.Global
            init => _started = value;
        }

        public DateTime? Ended { get; init; }

        /// <summary>
        /// Copies the database info, then forces the source to Server, overriding any source copied
        /// from the original event.
        /// </summary>
        protected DatabaseEvent(DatabaseEvent databaseEvent) : base(databaseEvent)
        {
            DbInfo = databaseEvent.DbInfo;
            EventSource = Events.EventSource.Server;
        }

        protected DatabaseEvent() { }

        public override IEnumerable<(string Name, string Value)> GetEventDataItems()
        {
            return base.GetEventDataItems()
                       .Concat([
                           Item(DbInfo),
                           Item(Started),
                           Item(Ended)
                       ]);
        }
    }
}
