/*
 * Declares an internal envelope type with no members beyond an empty constructor.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal class EdiEnvelope
{
    public EdiEnvelope()
    {
    }
}
