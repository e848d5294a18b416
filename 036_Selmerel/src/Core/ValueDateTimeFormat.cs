/*
 * Two formats with explicit values: DateAndTime = 0 and DateOnly = 1.
 */
namespace Selmerel.Core
{
	public enum ValueDateTimeFormat
	{
	    DateAndTime = 0,

        DateOnly = 1
    }

}
