/*
 * Contract for steps that add maps to a CRUD flow document when applicable.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public interface IAddMapsToCrudFlow
{
    bool IsApplicable { get; }
    void AddMaps(RDataflowDocument document);
}
