/*
 * Enum with two states, Compiled and NotCompiled, numbered 0 and 1.
 */
namespace Selmerel.WindowsControls
{
    public enum CompileStatus
    {
        Compiled,
        NotCompiled
    }
}
