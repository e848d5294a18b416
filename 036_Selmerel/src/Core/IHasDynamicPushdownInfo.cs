/*
 * Carries read-only query parameters, plus settable parameter resolution info and REST expression
 * graph info.
 */
namespace Selmerel.Core
{
    public interface IHasDynamicPushdownInfo
    {
        QueryParameters QueryParameters { get; }

        List<ParamResolutionInfo> ResolutionInfo { get; set; }

        RestExpressionGraphInfoList ExpressionGraphInfo { get; set; }
    }
}
