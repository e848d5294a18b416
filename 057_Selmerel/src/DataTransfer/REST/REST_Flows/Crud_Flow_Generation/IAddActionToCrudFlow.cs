/*
 * Declares a step that reports whether it applies and adds an action to a dataflow document.
 */
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer.REST.REST_Flows.Crud_Flow_Generation;

public interface IAddActionToCrudFlow
{
    bool IsApplicable { get; }
    void AddAction(RDataflowDocument document);
}
