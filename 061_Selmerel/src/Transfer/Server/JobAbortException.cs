/*
 * A CPException subtype that carries only a message.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public class JobAbortException : CPException
{
    public JobAbortException(string message) : base(message) { }
}
