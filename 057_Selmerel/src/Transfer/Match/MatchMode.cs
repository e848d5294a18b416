/*
 * Two modes, Matching as 0 and Lookup as 1.
 */
namespace Selmerel.Transfer.Match
{
    public enum MatchMode
    {
        Matching,
        Lookup,
    }
}
