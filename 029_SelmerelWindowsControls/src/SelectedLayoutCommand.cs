/*
 * Enum of layout commands Reference, Child and Delete, numbered 0 to 2.
 */
namespace Selmerel.WindowsControls
{
    public enum SelectedLayoutCommand
    {
        Reference = 0,
        Child,
        Delete,
    }
}
