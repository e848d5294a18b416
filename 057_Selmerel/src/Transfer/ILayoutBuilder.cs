/*
 * Builds an ILayout; the flow context argument is optional and defaults to null.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface ILayoutBuilder
    {
        ILayout Build(IFlowContext context = null);
    }

}
