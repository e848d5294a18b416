/*
 * Enum with two login kinds, Simple and Google, numbered 0 and 1.
 */
namespace Selmerel.WindowsControls
{
    public enum LoginType
    {
        Simple,
        Google
    }
}
