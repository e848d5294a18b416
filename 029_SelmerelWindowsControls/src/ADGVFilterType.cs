/*
 * Byte-backed enum with None, Custom and CheckList as values 0, 1 and 2.
 */
namespace Selmerel.WindowsControls
{
    public enum ADGVFilterType : byte { None = 0, Custom = 1, CheckList = 2 }
}
