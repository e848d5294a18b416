/*
 * Holds one direction, Input, which is also the zero default.
 */
namespace Selmerel.RulesEngine.Atl
{
    public enum AtlVariableDirection
    {
        Input = 0,
    }
}
