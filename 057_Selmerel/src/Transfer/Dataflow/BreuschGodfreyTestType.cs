/*
 * Breusch-Godfrey statistic choice, labelled Chi-Squared or F-statistic for display.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum BreuschGodfreyTestType
    {
        [EnumDescription("Chi-Squared")]
        Chisq,
        [EnumDescription("F-statistic")]
        F
    }
}
