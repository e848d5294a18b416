/*
 * Exposes a non-generic IList of nodes, so its items are untyped objects.
 */
using System.Collections;
using Type = System.Type;
using System.Text.Json.Serialization;

namespace Selmerel.Core;

public interface ISupportsNodeSequence
{
    IList Nodes { get; }
}
