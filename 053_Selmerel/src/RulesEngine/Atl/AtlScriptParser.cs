/*
 * Splits an ATL script into commands. ParseScript loops while non-comment tokens remain, and for
 * each command a factory builds a command parser bound to the shared AtlLexer, which reads that
 * command's tokens. A LangException from a command is recorded in the error list, and the lexer
 * then skips to just past the next semicolon. An invalid-command placeholder takes the command's
 * place, so the script keeps one entry per command. The last command parser created stays in
 * CurrentCommandParser, so CurrentToken and the returned script's CurrentCommandParserType reflect
 * the final command reached.
 */
using System.IO;
using System.Linq;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;

namespace Selmerel.RulesEngine.Atl
{
    public class AtlScriptParser : ParserBase
    {
        #region Fields

        public readonly List<IAtlIntellisenseTokenWithDescription> IntellisenseTokens =
            new List<IAtlIntellisenseTokenWithDescription>();

        #endregion

        #region Constructors

        /// <summary>
        /// Replaces the lexer set up by the base with an AtlLexer over the same reader;
        /// ParseCurrentCommand casts Lexer to AtlLexer, so it must stay one.
        /// </summary>
        public AtlScriptParser(TextReader reader) : base(reader, false)
        {
            Lexer = new AtlLexer(reader);
        }

        public AtlScriptParser(string expr) : base(expr, false)
        {
            Lexer = new AtlLexer(new StringReader(expr));
        }

        #endregion

        public AtlScript ParseScript()
        {
            var parsedCommands = new List<AtlCommand>();
            var errors = new LangMessageInfoList();

            AtlCommand ParseCommand()
            {
                try
                {
                    return ParseCurrentCommand();
                }
                catch (LangException e)
                {
                    errors.Add(e.LangErrorInfo);
                    ConsumeRemainingInvalidTokens();
                    // The ?? covers a failure before any command parser was created, when
                    // CurrentCommandParser is still null.
                    return new AtlInvalidCommand(CurrentCommandParser?.IntellisenseTokens ??
                                                 Enumerable.Empty<IAtlIntellisenseTokenWithDescription>());
                }
            }

            while (IsScriptIncomplete())
            {
                parsedCommands.Add(ParseCommand());
            }

            return new AtlScript(parsedCommands, errors)
            {
                Status = AtlScriptStatus.Parsed,
                CurrentCommandParserType = CurrentCommandParser?.GetType()
            };
        }

        public IEnumerable<AtlCommand> GetParsedCommands() => ParseScript().Commands;

        private AtlCommand ParseCurrentCommand()
        {
            CurrentCommandParser = AtlCommandParserFactory.CreateCommandParser(Lexer as AtlLexer);
            return CurrentCommandParser.ParseCommand();
        }

        private AtlCommandParser CurrentCommandParser { get; set; }

        public override LexerToken CurrentToken => CurrentCommandParser?.CurrentToken;

        private bool IsScriptIncomplete()
        {
            // Comments and None tokens are skipped here, so a script holding only comments yields
            // no commands and no errors.
            ConsumeInitialTokens();
            return Lexer.TokenKind != LexerTokenKind.Eof;
        }

        private void ConsumeInitialTokens()
        {
            while (Lexer.TokenKind == LexerTokenKind.None ||
                   Lexer.TokenKind == LexerTokenKind.Comment)
            {
                Lexer.Read();
            }
        }

        private void ConsumeRemainingInvalidTokens()
        {
            while (IsScriptIncomplete())
            {
                // The flag is taken before Read moves on, so the semicolon ending the bad command
                // is itself consumed and the next command starts on a fresh token.
                bool isSemicolonEncountered = Lexer.TokenKind == LexerTokenKind.Semicolon;

                Lexer.Read();

                if (isSemicolonEncountered)
                    break;
            }
        }
    }
}
