/*
 * Enum of three initial column sizings: None, SizeToFit, LastColumnFill.
 */
namespace Selmerel.WindowsControls
{
    public enum ColumnInitialSizing
    {
        None,
        SizeToFit,
        LastColumnFill
    }
}
