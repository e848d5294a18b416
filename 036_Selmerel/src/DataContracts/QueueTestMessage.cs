/*
 * Empty message type that carries no data, only its type.
 */
namespace Selmerel.DataContracts;

public class QueueTestMessage
{
}
