/*
 * Matching methods, from exact to AI semantic; Exact is the default.
 */
namespace Selmerel.Transfer
{
    public enum SmartMatchType
    {
        Exact,
        SynonymDictionary,
        AiSemanticMatch
    }
}
