/*
 * Options that LineageGraph.FilterGraph reads to drop action types from a filtered copy and to
 * merge actions that share a data source.
 */
namespace Selmerel.Transfer
{
    public class LineageFilter
    {
        public bool HideSetTransformations { get; set; }

        public bool HideContext { get; set; }

        public bool HideAllTransformations { get; set; }
        public bool ConsolidateDataSources { get; set; }
    }
}
