/*
 * Two flags for adding and deleting fields in later objects, both on by default.
 */
namespace Selmerel.Transfer;

public class DynamicLayoutOptionsState
{
    public bool AddFieldsInSubsequentObjects { get; set; } = true;

    public bool DeleteFieldsInSubsequentObjects { get; set; } = true;
}
