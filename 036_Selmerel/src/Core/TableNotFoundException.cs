/*
 * A CPException subtype that forwards a message and an optional inner exception to its base.
 */
namespace Selmerel.Core;

public class TableNotFoundException : CPException
{
    public TableNotFoundException(string message) : base(message)
    {
    }

    public TableNotFoundException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
