/*
 * Script categories; All is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum ScriptType
    {
        All,
        ForeignKeys,
        Indexes,
        Constraints,
        AddDelta
    }
}
