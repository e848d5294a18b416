/*
 * Text report outlining choices; NoOutlining is the zero default.
 */
namespace Selmerel.Transfer
{
    public enum TextReportOutliningType
    {
        NoOutlining,
        ExpandCurrentRegion,
        ExpandAllRegions,
        ExpandUnused,
        ExpandAll,
        CollapseAll
    }
}
