/*
 * Parts of name, address and date-time values, numbered implicitly with None at 0.
 */
namespace Selmerel.Core
{
	public enum CompositeDataComponentType
	{
		None,
		First,
		First2,
		Last,
		Last2,
		Middle,
		Middle2,
		Prefix,
		Prefix2,
		Suffix,
		Suffix2,

		Street,
		SuiteApt,
		City,
		Zip,
		ZipPlus4,
		Country,
		State,

		Year,
		Month,
		Day,
		Hour,
		Minute,
		Second,
		Millisecond,

	}
}
