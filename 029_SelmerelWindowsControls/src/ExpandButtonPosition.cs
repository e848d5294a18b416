/*
 * Enum placing an expand button Left (0) or Right (1).
 */
namespace Selmerel.WindowsControls
{
    public enum ExpandButtonPosition
    {
        Left,
        Right
    }
}
