/*
 * Editor the factory returns for NullMapper mappings, adding nothing beyond its base class.
 */
namespace Selmerel.TransferControls
{
	internal class FieldMapEditorNullMapper : FieldMapEditorBase
	{
	}
}
