/*
 * Action template that also states whether it is stateless.
 */
namespace Selmerel.Transfer
{
    public interface IDataflowActionTemplate : IFlowActionTemplate
    {
        bool IsStateless { get; }
    }
}
