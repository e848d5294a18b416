/*
 * Chooses whether fields with no mapping are set to default or null, or left unmodified.
 */
namespace Selmerel.Transfer
{
	public enum FieldsWithNoMappingAction
	{
		SetFieldToDefaultOrNull,
		DoNotModify
	}
}
