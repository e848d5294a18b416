/*
 * Action for an existing record; Update is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum RecordExistsAction
    {
        Update,
        ConditionallyUpdate,
        DeleteAndInsert,
        ConditionallyDeleteAndInsert,
        Skip
    }
}
