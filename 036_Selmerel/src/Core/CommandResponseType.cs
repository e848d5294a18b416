/*
 * Command outcomes; Unknown, at 0, is the value an unset field holds.
 */
namespace Selmerel.Core
{
    public enum CommandResponseType
    {
        Unknown,
        Success,
        ProcessNotFound,
        PermissionDenied,
        Error,
    }
}
