namespace Selmerel.Transfer
{
    /// <summary>
    /// Specifies the categorical palette of the current OlapChart.
    /// </summary>
    public enum OlapChartPalette
    {
        /// <summary>
        /// Categorical colour palettes for an OLAP chart; the members are stored by name or
        /// ordinal, so keep their order when adding new ones.
        /// </summary>
        Standard,
        Office,
        GrayScale,
        Apex,
        Aspect,
        Civic,
        Concourse,
        Equity,
        Flow,
        Foundry,
        Median,
        Metro,
        Module,
        Opulent,
        Oriel,
        Origin,
        Paper,
        Solstice,
        Technic,
        Trek,
        Urban,
        Verve
    }
}
