/*
 * Kinds of layout modification; FieldAdded is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum ModificationType
    {
        FieldAdded,
        FieldRemoved,
        FieldModified,
        LayoutCleared
    }
}
