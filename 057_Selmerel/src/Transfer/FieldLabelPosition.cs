/*
 * Where a field's label is placed, where None is the default.
 */
namespace Selmerel.Transfer;

public enum FieldLabelPosition
{
    None,
    Before,
    After,
    Above,
    Below,
    GridHeader
}
