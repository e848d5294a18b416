/*
 * Decides whether a given action template is allowed in the designer.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsToolbox
    {
        bool IsTemplateAllowedInDesigner(IFlowActionTemplate templateType);
    }
}
