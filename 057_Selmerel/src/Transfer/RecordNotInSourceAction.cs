/*
 * Action for records missing from the source: Leave, the default, or Delete.
 */
namespace Selmerel.Transfer
{
    public enum RecordNotInSourceAction
    {
        Leave, 
        Delete
    }
}
