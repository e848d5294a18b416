/*
 * Flags whether lineage is shown for an implementer.
 */
namespace Selmerel.Transfer;

public interface ISupportsLineage
{
    bool ShowLineage { get; }
}
