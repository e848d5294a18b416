/*
 * Always is 0, the default for an unset field.
 */
namespace Selmerel.Core;

public enum JobNotificationType
{
    Always,
    OnFailure,
}
