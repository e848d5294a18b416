/*
 * Chooses what a null field value becomes: nothing, a specified default, or the previous record's
 * value.
 */
namespace Selmerel.Transfer
{
	public enum FieldValueIfNullType
	{
		None,
		ApplySpecifiedDefault,
		UseFromPreviousRecord
	}
}
