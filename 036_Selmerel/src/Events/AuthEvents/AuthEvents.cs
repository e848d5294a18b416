/*
 * Describes user registration and login as auth events. Each is built either from a User plus a
 * success flag or by copying another AuthEvent.
 */
using Selmerel.Core;

namespace Selmerel.Events.AuthEvents;

public class UserRegisteredEvent : AuthEvent
{
    [Obsolete("Only for reflection. Do not use.", true)]
    public UserRegisteredEvent() { }

    public UserRegisteredEvent(User user, bool success) : base(
        user.UserName,
        user.EmailAddress,
        user.Id,
        success)
    {
        // The name parts are set after the base constructor, which receives only the user name,
        // email, id and success flag.
        FirstName = user.FirstName;
        MiddleName = user.MiddleName;
        LastName = user.LastName;
    }

    public UserRegisteredEvent(AuthEvent authEvent) : base(authEvent)
    { }
}

public class UserLoggedInEvent : AuthEvent
{
    [Obsolete("Only for reflection. Do not use.", true)]
    public UserLoggedInEvent() { }

    public UserLoggedInEvent(User user, bool success) : base(
        user.UserName,
        user.EmailAddress,
        user.Id,
        success)
    {
        FirstName = user.FirstName;
        MiddleName = user.MiddleName;
        LastName = user.LastName;
    }

    public UserLoggedInEvent(AuthEvent authEvent) : base(authEvent)
    { }
}
