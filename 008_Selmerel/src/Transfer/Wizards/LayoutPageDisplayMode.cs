/*
 * Selects whether a layout page shows its fields or its validation rules.
 */
namespace Selmerel.Transfer.Wizards;

public enum LayoutPageDisplayMode
{
    LayoutFields,
    ValidationRules
}
