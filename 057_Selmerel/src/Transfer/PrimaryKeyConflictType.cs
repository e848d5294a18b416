/*
 * Primary key conflict categories; All, at zero, is the default.
 */
namespace Selmerel.Transfer
{
    public enum PrimaryKeyConflictType
    {
        All,

        PrimaryKeyIdentified,

        PrimaryKeyConflict,

        PrimaryKeyNotIdentified,
    }
}
