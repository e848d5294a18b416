/*
 * Declares a step that reports whether it applies and adds maps to a dataflow document.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation;

public interface IAddMapsToCrudFlow
{
    bool IsApplicable { get; }
    void AddMaps(RDataflowDocument document);
}
