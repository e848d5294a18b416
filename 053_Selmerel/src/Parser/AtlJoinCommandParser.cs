/*
 * Parses "Join Left|Right|Full Outer <source> [On <keys>]" or "Join Inner <source> [On <keys>]"
 * into an AtlJoin. The join kind keyword maps to an AtlJoinType, and Left, Right and Full must be
 * followed by Outer. The source is read by an embedded join-source parser on the same lexer, which
 * stops at On. Key hints come from that source, and when On is absent the keys are an empty
 * AtlSelectedKeys.
 */
using System;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.Parser;

public class AtlJoinCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlJoinCommandParser(LexerBase lexer) : base(lexer)
    { }

    protected override AtlCommand Parse()
    {
        LexerTokenKind[] joinKindTokens = {LexerTokenKind.Left, LexerTokenKind.Right, LexerTokenKind.Full, LexerTokenKind.Inner};
        Expect(IntellisenseTypes.Reserved(joinKindTokens));
        // The kind is captured before ReadNextToken moves past it.
        var joinKindTokenKind = Lexer.Token.Kind;

        ReadNextToken();
        var joinType = GetJoinType(joinKindTokenKind);

        var joiningSource = ParseSource();

        var joinKeys = ParseIfTokenFound(IntellisenseTypes.Reserved(LexerTokenKind.On), () => ParseSelectedKeys(() =>
        {
            Expect(IntellisenseTypes.Column((AtlRead)joiningSource));
            return new AtlColumn(ParseName());
        })) ?? new AtlSelectedKeys();

        return new AtlJoin((AtlRead)joiningSource, joinKeys)
        {
            JoinType = joinType
        };
    }

    AtlCommand ParseSource()
    {
        // IsEmbedded marks this read parser as running inside the join command.
        var joinSourceParser= new AtlJoinSourceCommandParser(Lexer) {IsEmbedded = true};

        try
        {
            return joinSourceParser.ParseCommand();
        }
        catch(Exception)
        {
            // Before the error propagates, the hints gathered by the embedded parser are passed
            // on, so completion still works inside a broken source.
            CaptureIntellisenseTokensForEmbeddedCommand(joinSourceParser);
            throw;
        }            
    }

    AtlJoinType GetJoinType(LexerTokenKind tokenKind)
    {
        // Each of the four kinds has a mapping. Left, for example, maps to LeftOuter after Outer
        // is accepted below.
        var joinType = tokenKind switch
        {
            LexerTokenKind.Left => AtlJoinType.LeftOuter,
            LexerTokenKind.Right => AtlJoinType.RightOuter,
            LexerTokenKind.Full => AtlJoinType.FullOuter,
            LexerTokenKind.Inner => AtlJoinType.Inner,
            _ => (AtlJoinType?) null
        };

        switch (tokenKind)
        {
            case LexerTokenKind.Left:
            case LexerTokenKind.Right:
            case LexerTokenKind.Full:
                Accept(IntellisenseTypes.Reserved(LexerTokenKind.Outer));
                break;
            case LexerTokenKind.Inner:
                break;
            // A kind outside the four returns Inner directly, without the null mapping being cast.
            default:
                return AtlJoinType.Inner;
        }
        return (AtlJoinType)joinType!;
    }
}
