/*
 * Names an input field with its match type and minimum score.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Match;

public class MatchFieldInfo : NamedBase
{
    public FieldMatchType MatchType { get; set; }

    public int MinScore { get; set; }
}
