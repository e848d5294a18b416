/*
 * Lists three operating systems, with Windows as the default zero value.
 */
namespace Selmerel.Core
{
    public enum Platform
    {
        Windows,
        Linux,
        OSX,
    }
}
