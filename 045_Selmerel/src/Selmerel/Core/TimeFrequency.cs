/*
 * Time frequencies, where None is 0 and Secondly is 8, so numeric order does not run from finest
 * to coarsest.
 */
namespace Selmerel.Core
{

    public enum TimeFrequency
    {
        None,
        Minutes,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        Yearly,
        Secondly,
    }
}
