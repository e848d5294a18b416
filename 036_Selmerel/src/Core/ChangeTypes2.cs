/*
 * Flag set of row changes; All, 7, ORs Insert, Update and Delete.
 */
namespace Selmerel.Core
{
    [Flags]
    public enum ChangeTypes2
    {
        Insert = 1,
        Update = 2,
        Delete = 4,
        All = 7
    }
}
