/*
 * Sets when validation stops: on the first fail, on the first pass, or never; StopOnFirstFail is
 * zero.
 */
namespace Selmerel.RulesEngine
{
    public enum ValidationOption
    {
        StopOnFirstFail = 0,
        RunAll = 1,
        StopOnFirstPass = 2,
    }
}
