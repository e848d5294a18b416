/*
 * Enum choosing All or Specific selection, values 0 and 1.
 */
namespace Selmerel.WindowsControls
{
    public enum SelectionType
    {
        All,
        Specific
    }
}
