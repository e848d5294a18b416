/*
 * Record preparse filters; ProcessAll is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum PreparseFilterType
    {
        ProcessAll,
        ProcessOnlyRecordsBeginWithValues,
        ProcessIfMatchesRegularExpression,
    }
}
