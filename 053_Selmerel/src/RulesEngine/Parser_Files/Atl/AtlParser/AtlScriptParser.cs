/*
 * Parses a whole ATL script by repeatedly handing the shared lexer to a command parser built for
 * each command, collecting the results into an AtlScript. Comments and None tokens are skipped
 * before each command, and parsing stops at end of input. A failed command is recorded as an error
 * plus an invalid-command placeholder, and the lexer skips past the next semicolon so later
 * commands can still parse. The intellisense tokens of the failing command parser are kept for the
 * editor.
 */
using System.IO;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine.Parser_Files.Atl.AtlVariable;

namespace Selmerel.RulesEngine.Parser_Files.Atl.AtlParser;

public class AtlScriptParser : ParserBase

{   
    /// <summary>
    /// Holds the parser of the most recent command; CurrentToken and the returned script's parser
    /// type both read it.
    /// </summary>
    private AtlCommandParser CurrentCommandParser { get; set; }

    public override LexerToken CurrentToken => CurrentCommandParser.CurrentToken;

    public readonly List<IAtlIntellisenseTokenWithDescription> IntellisenseTokens = new();

    public AtlScriptParser(TextReader reader) : base(reader)
    {
        Lexer = new AtlLexer(reader);
    }

    public AtlScriptParser(string expr) : base(expr)
    {
        Lexer = new AtlLexer(new StringReader(expr));
    }

    /// <summary>
    /// Constructs an AtlScript instance from the syntax in the lexer's source input, by continuously parsing command
    /// statements until the end of the script is reached.
    /// </summary>
    /// <returns>
    /// The parsed script, with its <see cref="AtlScript.Status"/> set to <see cref="AtlScriptStatus.Parsed"/>.
    /// Syntax errors that occurred while parsing are collected in <see cref="AtlScript.Errors"/>.
    /// </returns>
    public AtlScript ParseScript()
    {
        LinkedList<AtlCommand> commands = new();
        LangErrorInfoList errors = new LangErrorInfoList();

        while (IsScriptIncomplete())
        {
            // Each pass adds one node, so a failed command still occupies its slot.
            commands.AddLast(ParseCommand());
        }

        return new AtlScript(commands, errors)
        {
            Status = AtlScriptStatus.Parsed,
            CurrentCommandParserType = CurrentCommandParser?.GetType()
        };

        AtlCommand ParseCommand()
        {
            try
            {
                return ParseCurrentCommand();
            }
            catch (LangException e)
            {
                errors.Add(e.LangErrorInfo);
                AddIntellisenseTokensFromParser();
                ConsumeRemainingInvalidTokens();
                return new AtlInvalidCommand(e.LangErrorInfo);
            }
        }

        void AddIntellisenseTokensFromParser()
        {
            // Replaces rather than appends, so only the tokens of the latest failing command
            // remain.
            IntellisenseTokens.Clear();
            IntellisenseTokens.AddRange(CurrentCommandParser.IntellisenseTokens);
        }
    }

    public IEnumerable<AtlCommand> GetParsedCommands()
    {
        return ParseScript().Commands;
    }

    private AtlCommand ParseCurrentCommand()
    {
        CurrentCommandParser = AtlCommandParserFactory.CreateCommandParser((Lexer as AtlLexer)!);

        return CurrentCommandParser.ParseCommand();
    }

    private bool IsScriptIncomplete()
    {
        ConsumeInitialTokens();
        return Lexer.TokenKind != LexerTokenKind.Eof;
    }

    private void ConsumeInitialTokens()
    {
        while (Lexer.TokenKind is LexerTokenKind.None or LexerTokenKind.Comment)
        {
            Lexer.Read();
        }
    }

    private void ConsumeRemainingInvalidTokens()
    {
        while (IsScriptIncomplete())
        {
            var foundSemicolon = Lexer.TokenKind == LexerTokenKind.Semicolon;

            // Reading before the break consumes the semicolon itself, so the next command starts
            // after it.
            Lexer.Read();

            if (foundSemicolon)
                break;
        }
    }
}
