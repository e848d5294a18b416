/*
 * Declares an internal class with no members.
 */
using System.Buffers.Text;

namespace Selmerel.DataTransfer.Server.Trace
{
    internal class TraceItemExtensionMethods
    {
    }
}
