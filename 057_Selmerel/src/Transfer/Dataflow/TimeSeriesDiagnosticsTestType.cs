/*
 * Eleven time series diagnostic tests, each carrying a spaced EnumDescription text; values are
 * implicit, from ShapiroWilkTest as 0 to TheilUStatistic as 10.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum TimeSeriesDiagnosticsTestType
    {
        [EnumDescription("Shapiro Wilk Test")]
        ShapiroWilkTest,

        [EnumDescription("Augmented Dickey-Fuller Test")]
        AugmentedDickeyFullerTest,

        [EnumDescription("Phillips-Perron Test")]
        PhillipsPerronTest,

        [EnumDescription("Portmanteau Test")]
        PortmanteauTest,

        [EnumDescription("Lagrange Multiplier Test")]
        LagrangeMultiplierTest,

        [EnumDescription("Durbin Watson Test")]
        DurbinWatsonTest,

        [EnumDescription("Chow Test")]
        ChowTest,

        [EnumDescription("Granger Causality Test")]
        GrangerCausalityTest,

        [EnumDescription("Breusch Godfrey Test")]
        BreuschGodfreyTest,

        [EnumDescription("Lag Selection Statistic")]
        LagSelectionStatistic,

        /// <summary>
        /// This description adds an apostrophe and a hyphen, so it cannot be rebuilt from the
        /// member name by inserting spaces.
        /// </summary>
        [EnumDescription("Theil's U-Statistic")]
        TheilUStatistic,
    }
}
