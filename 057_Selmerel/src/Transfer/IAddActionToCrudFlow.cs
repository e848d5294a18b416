/*
 * Contract for steps that add an action to a CRUD flow document when applicable.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public interface IAddActionToCrudFlow
{
    bool IsApplicable { get; }
    void AddAction(RDataflowDocument document);
}
