/*
 * Kinds of filter outcome: none, invalid, error, exception, filter variants, and two warnings.
 */
namespace Selmerel.Transfer
{
	public enum FilterErrorType
	{
		None,
		Invalid,
		Error,
		Exception,
		Filter,
		FilterAndExpandHeadersAndFooters,
		WarningFilterMatchingObjects,
		WarningRecordCountOutOfRange
	}
}
