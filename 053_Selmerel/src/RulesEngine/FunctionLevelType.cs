/*
 * Ranks function scope as Global, Document or Action, with Global as zero.
 */
namespace Selmerel.RulesEngine
{
    public enum FunctionLevelType
    {
        Global = 0,
        Document = 1,
        Action = 2,
    }
}
