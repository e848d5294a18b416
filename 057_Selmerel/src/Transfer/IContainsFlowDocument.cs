/*
 * Carries a settable flow document.
 */
namespace Selmerel.Transfer
{
    public interface IContainsFlowDocument
    {
        FlowDocument FlowDocument { get; set; }
    }
}
