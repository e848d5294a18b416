/*
 * Logon outcome; LoggedIn is 0, so an unset value reads as logged in.
 */
namespace Selmerel.Core
{
    public enum LogonStatus
    {
        LoggedIn,
        NotLoggedIn,
        TimedOut,
        LockedOut,
        Bypassed,
    }
}
