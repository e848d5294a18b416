/*
 * Script language for a model: R, Python, or NoScript when there is none.
 */
namespace Selmerel.Core
{
    public enum ModelScriptType
    {
        R,
        Python,
        NoScript
    }
}
