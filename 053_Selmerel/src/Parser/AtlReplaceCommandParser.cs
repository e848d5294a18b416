/*
 * Parses the replace command. It accepts one or both of the phrases 'null numerics with zeros' and
 * 'null strings with blanks', separated by a comma, then an optional for clause of source columns.
 * Each phrase sets its flag on an AtlReplaceNulls node, and the node is returned with any parsed
 * columns.
 */
using Selmerel.Parsers.Atl;

namespace Selmerel.Parser;

public class AtlReplaceCommandParser : AtlCommandParserWithDestinationDataset
{
    public AtlReplaceCommandParser(TextReader reader) : base(reader)
    {
    }

    public AtlReplaceCommandParser(string expr) : base(expr)
    {
    }

    public AtlReplaceCommandParser(LexerBase lexer) : base(lexer)
    {
    }

    protected override AtlCommand Parse()
    {
       bool isNextTokenAComma;

       var replaceNullCommand = new AtlReplaceNulls();
       IAtlIntellisenseTokenWithDescription[] expected = [
           IntellisenseTypes.CompoundKeywords(LexerTokenKind.Null, LexerTokenKind.Numerics, LexerTokenKind.With, LexerTokenKind.Zeros),
           IntellisenseTypes.CompoundKeywords(LexerTokenKind.Null, LexerTokenKind.Strings, LexerTokenKind.With, LexerTokenKind.Blanks)
       ];
       do
       {
           // Takes the leading null. The token after it, strings or numerics, decides which phrase
           // is being parsed.
           Accept(expected);
           var replaceTokenKind = Lexer.TokenKind;
           // Consumes whichever of strings or numerics was captured above, then the shared with
           // keyword.
           Accept(IntellisenseTypes.Reserved(LexerTokenKind.Strings, LexerTokenKind.Numerics));
           Accept(IntellisenseTypes.Reserved(LexerTokenKind.With));

           switch(replaceTokenKind)
           {
               case LexerTokenKind.Strings:
                   Accept(IntellisenseTypes.Reserved(LexerTokenKind.Blanks));
                   replaceNullCommand.ReplaceNullStringsWithBlanks = true;
                   break;
               case LexerTokenKind.Numerics:
                   Accept(IntellisenseTypes.Reserved(LexerTokenKind.Zeros));
                   replaceNullCommand.ReplaceNullNumericsWithZeros = true;
                   break;
               default:
                   throw ParserException(LangErrorType.UnexpectedToken);
           }

           // Removes the compound phrase that contains the chosen kind. For example, after 'null
           // strings with blanks' only the numerics phrase remains among the offered tokens.
           expected = expected.OfType<AtlIntellisenseCompoundKeywords>()
               .Where(item => !item.KeywordTokenKinds.Contains(replaceTokenKind))
               .OfType<IAtlIntellisenseTokenWithDescription>()
               .ToArray();

           // Captured before the optional comma is consumed, because a comma is what repeats the
           // loop.
           isNextTokenAComma = Lexer.TokenKind == LexerTokenKind.Comma;
           if (expected.Any())
               ExpectOptional(IntellisenseTypes.Reserved(LexerTokenKind.Comma));
       }
       while (isNextTokenAComma);

        // The for clause is optional. Without it, Columns stays empty.
        var columns = ParseIfTokenFound(IntellisenseTypes.Reserved(LexerTokenKind.For), () => ParseSelectedSourceColumns(1));
        if (columns != null)
            replaceNullCommand.Columns.Nodes.AddRange(columns.Nodes);

        return replaceNullCommand;
    }
}
