/*
 * Action when a record is absent: Create, the default, or Skip.
 */
namespace Selmerel.Transfer
{
    public enum RecordDoesNotExistAction
    {
        Create,
        Skip
    }
}
