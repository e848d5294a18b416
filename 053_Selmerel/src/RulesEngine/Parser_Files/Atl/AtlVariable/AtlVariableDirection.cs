/*
 * Direction of an ATL variable; Input is the only defined value.
 */
using Selmerel.Parsers.Atl;
using Selmerel.Core;

namespace Selmerel.RulesEngine.Parser_Files.Atl.AtlVariable
{
    public enum AtlVariableDirection
    {
        Input
    }
}
