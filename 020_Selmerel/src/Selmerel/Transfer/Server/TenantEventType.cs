/*
 * Names the three tenant event kinds, Error, Message and Warning, with implicit values 0, 1 and 2.
 */
namespace Selmerel.Transfer.Server;

public enum TenantEventType
{
    Error,
    Message,
    Warning
}
