/*
 * Base for authentication events: fixes the event type to Auth at Debug verbosity and adds user
 * identity fields and a success flag to the base event data items.
 */
namespace Selmerel.Events
{
    public abstract class AuthEvent : IntegrationEvent
    {
        public override EventType EventType => EventType.Auth;

        public override EventVerbosity Verbosity { get; set; } = EventVerbosity.Debug;

        public string Email { get; set; }

        public long Id { get; set; }

        public bool Success { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Sets only the user name, email, id and success flag; FirstName, MiddleName and LastName
        /// stay null until assigned.
        /// </summary>
        protected AuthEvent(string username, string email, long userId, bool success)
        {
            UserName = username;
            Email = email;
            Id = userId;
            Success = success;
        }
        /// <summary>
        /// Marked obsolete with error set to true, so any call in source fails to compile and only
        /// reflection can invoke it.
        /// </summary>
        [System.Obsolete("Only for reflection. Do not use.",true)]
        protected AuthEvent() { }

        protected AuthEvent(AuthEvent authEvent) : base(authEvent)
        {
            UserName = authEvent.UserName;
            Email = authEvent.Email;
            Id = authEvent.Id;
            Success = authEvent.Success;
        }

        /// <summary>
        /// Appends to the base items; each Item call takes its name from the argument text, so
        /// Item(Id) with id 42 yields ("Id", "42").
        /// </summary>
        public override System.Collections.Generic.IEnumerable<(string Name, string Value)> GetEventDataItems()
        {
            return base.GetEventDataItems()
                      .Concat([
                          Item(Email),
                          Item(Id),
                          Item(Success),
                          Item(FirstName),
                          Item(MiddleName),
                          Item(LastName)
                      ]);
        }
    }
}
