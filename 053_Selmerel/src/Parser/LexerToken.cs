/*
 * Holds one lexed token with its kind, position and text. Extension methods walk backward through
 * the Previous chain to answer context questions: the dotted path ending at a token, the enclosing
 * function call or bracket, the nearest AqlContext start, and the matching opener for a closing
 * enclosure. GetAllForAqlContext instead walks forward through EditorInfo.Next, so it needs that
 * link set on every token it visits.
 */
using System.Text;

using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parser;

public class LexerToken
{
    public LexerTokenKind Kind { get; set; }
    public int Line { get; set; }
    public int Column { get; set; }
    public int Position { get; set; }
    public string Text { get; set; } = string.Empty;
    public LexerToken? Previous { get; set; }
    public AqlContextType AqlContext { get; set; }
    public bool IsExpressionStart { get; set; }
    /// <summary>
    /// Counts escape characters removed from Text, so the token's source span is longer than Text
    /// by this amount.
    /// </summary>
    public int EscapeCharCount;
    
    public TokenEditorInfo? EditorInfo { get; set; }

    /// <summary>
    /// The end offset and end column add EscapeCharCount to Text.Length. A string written as ten
    /// source characters with one backslash escape has nine characters of Text, and the range still
    /// ends ten characters after Position. The end line is always the start line.
    /// </summary>
    public EditorTextRange TextRange => new EditorTextRange
    {
        StartLine = Line,
        StartColumn = Column,
        StartOffset = Position,
        EndOffset = Position + Text.Length + EscapeCharCount,
        EndColumn = Column + Text.Length + EscapeCharCount,
        EndLine = Line,
    };

    public string? StringLiteral { get; set; }
    
    public override string ToString()
    {
        return $"Pos:{Position} (Ln:{Line} Col:{Column}): {Kind}({Text})";
    }

    public override bool Equals(object? obj)
    {
        if (obj is not LexerToken other)
            return false;

        // Equality compares text, start offset and kind, not Previous or the editor data.
        return other.Text == Text && other.TextRange.StartOffset == TextRange.StartOffset && other.Kind == Kind;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}

public class TokenEditorInfo()
{
    public TokenStyle Style { get; set; }
    public LexerToken? Next { get; set; }
}

public static class LexerTokenExtensions
{
    /// <summary>
    /// The starting token is always included, whatever its kind, and the walk back continues only
    /// through Dot and Identifier tokens. For "a.b" starting from b, the list is b, dot, a, which
    /// is reversed to a, dot, b; each text passes through AeIdentifier before it is appended.
    /// </summary>
    public static string GetTokenPath(this LexerToken token)
    {
        var tokens = new List<LexerToken>();

        var currentToken = token;

        do
        {
            tokens.Add(currentToken);
            
            currentToken = currentToken.Previous;
        } while (currentToken is { Kind: LexerTokenKind.Dot or LexerTokenKind.Identifier });

        var sb = new StringBuilder();
        tokens.Select(item => item.Text).Reverse().ForEach(item => sb.Append(new AeIdentifier(item).Token));

        return sb.ToString();
    }

    /// <summary>
    /// Kinds that are not closers map to themselves, which FindMatchingOpenEnclosure treats as the
    /// signal that there is nothing to match.
    /// </summary>
    private static LexerTokenKind GetOpenEnclosureType(LexerTokenKind kind)
    {
        return kind switch
        {
            LexerTokenKind.CloseParen => LexerTokenKind.OpenParen,
            LexerTokenKind.CloseBracket => LexerTokenKind.OpenBracket,
            LexerTokenKind.CloseBrace => LexerTokenKind.OpenBrace,
            _ => kind
        };
    }

    /// <summary>
    /// Walking back from token, each CloseParen raises a counter and each OpenParen lowers it, so
    /// calls that are already closed are skipped. The first unmatched OpenParen preceded by an
    /// Identifier ends the search: found is whether that identifier's text matches functionToken,
    /// and the paren is returned even when it does not match. Unmatched parens with no identifier
    /// before them are passed over. From y in "F(G(x), y", the walk skips G(x) and stops at the
    /// paren after F.
    /// </summary>
    public static (bool found, LexerToken? openParenthesis) IsInsideAFunction(this LexerToken token, string functionToken)
    {
        var current = token;

        var closeParenTokenCount = 0;
        do
        {
            switch (current.Kind)
            {
                case LexerTokenKind.OpenParen:
                {
                    if (closeParenTokenCount > 0)
                        closeParenTokenCount--;
                    else if (current.Previous?.Kind == LexerTokenKind.Identifier)
                        return (current.Previous?.Text?.EqualsCi(functionToken) == true, current);

                    break;
                }

                case LexerTokenKind.CloseParen:
                    closeParenTokenCount++;
                    break;
            }

            current = current.Previous;
        } while (current != null);

        return (false, null);
    }

    /// <summary>
    /// The nearest bracket at or before token decides: an OpenBracket means inside, while a
    /// CloseBracket or no bracket at all means outside.
    /// </summary>
    public static bool IsInsideParameter(this LexerToken token)
    {
        var current = token;

        while(current != null)
        {
            switch (current.Kind)
            {
                case LexerTokenKind.OpenBracket:
                    return true;
                
                case LexerTokenKind.CloseBracket:
                    return false;
            }

            current = current.Previous;
        }

        return false;
    }

    /// <summary>
    /// Returns token itself when it carries a context, and null when no token in the chain does.
    /// </summary>
    public static LexerToken? FindAqlContextStart(this LexerToken token)
    {
        var current = token;

        while (current != null)
        {
            if (current.AqlContext != AqlContextType.None)
                return current;

            current = current.Previous;
        }

        return null;
    }

    /// <summary>
    /// Stops at the first token of kind None, which is left out; the list is reversed so the tokens
    /// come back in source order.
    /// </summary>
    public static IEnumerable<LexerToken> GetSelfAndPreceding(this LexerToken token)
    {
        var tokens = new List<LexerToken>();
        var currentToken = token;

        while (currentToken != null && currentToken.Kind != LexerTokenKind.None)
        {
            tokens.Add(currentToken);
            currentToken = currentToken.Previous;
        }

        tokens.Reverse();
        return tokens;
    }

    /// <summary>
    /// Starts at the context start and follows EditorInfo.Next, yielding each token up to and
    /// including token. It stops early before Eof or before a Comma that carries an AqlContext. The
    /// loop also ends once the next token carries its own AqlContext, so only the start token of
    /// the run may have one.
    /// </summary>
    public static IEnumerable<LexerToken> GetAllForAqlContext(this LexerToken token)
    {
        var contextStart = token.FindAqlContextStart();

        if (contextStart == null)
            yield break;
        
        var current = contextStart;

        do
        {
            if (current.AqlContext != AqlContextType.None && current.Kind == LexerTokenKind.Comma ||
                current.Kind == LexerTokenKind.Eof)
                break;

            yield return current;

            if (current.Equals(token))
                break;

            current = current.EditorInfo!.Next;
        } while (current != null && current.AqlContext == AqlContextType.None);
    }
    
    /// <summary>
    /// Only closers of the same kind count toward nesting, and other enclosure kinds are ignored.
    /// For "( a ( b ) )" starting from the last paren, the inner close raises the count to one, the
    /// inner open lowers it to zero, and the outer open is returned; null means no opener was
    /// found.
    /// </summary>
    public static LexerToken? FindMatchingOpenEnclosure(this LexerToken closeEnclosure)
    {
        var openEnclosure = GetOpenEnclosureType(closeEnclosure.Kind);

        if (openEnclosure == closeEnclosure.Kind)
            return closeEnclosure;

        var closeEnclosure2 = closeEnclosure.Kind;

        var current = closeEnclosure.Previous;

        var closeEnclosureCount = 0;

        while(current != null)
        {
            if (current.Kind == openEnclosure)
            {
                if (closeEnclosureCount == 0)
                    return current;
                
                closeEnclosureCount--;
            }
            else if (current.Kind == closeEnclosure2)
            {
                closeEnclosureCount++;
            }
            
            current = current.Previous;
        }
        
        return null;
    }
}
