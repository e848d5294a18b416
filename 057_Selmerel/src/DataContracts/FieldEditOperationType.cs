namespace Selmerel.DataContracts
{
	/// <summary>
	/// The kind of edit a FieldEditOperationDescriptor asks for on a field.
	/// </summary>
	public enum FieldEditOperationType
	{
		RenameField,
		ChangeDataType,
		ChangePositionByValue,
		ChangePositionByCoordinates,
		ChangePositionType,
		ChangePrecedingString,
		ChangeLength,
		ChangeHeight,
		ChangeAllProperties
	}
}
