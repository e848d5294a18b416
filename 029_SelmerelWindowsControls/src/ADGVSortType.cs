/*
 * Byte-backed enum with None, ASC and DESC as values 0 to 2.
 */
namespace Selmerel.WindowsControls
{
    public enum ADGVSortType : byte { None = 0, ASC = 1, DESC = 2 }
}
