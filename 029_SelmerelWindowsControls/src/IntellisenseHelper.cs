using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using QuaneniaSoftware.Windows.Controls.SyntaxEditor;
using Selmerel.Parser;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// An abstract intellisense helper that implements common structure
    /// of any intellisense helper.
    /// </summary>
    public abstract class IntellisenseHelper : EditorHelperWPF, IIntellisenseHelper
    {
        #region Properties
        /// <summary>
        /// Temporary token, saved when function call is typed in expression
        /// </summary>
        protected LexerToken FunctionStartToken;
        protected ParserBase Parser;
        public EditorTokenList TokenList { get; init; }
        protected LexerToken CurrentParserToken
        {
            get { return Parser.CurrentToken; }
        }
        #endregion

        #region Constructors
        protected IntellisenseHelper(LanguageEditorManagerWPF manager) : base(manager)
        {
        }
        #endregion

        #region Methods
        public virtual void KeyDown(KeyEventArgs e)
        {
        }

        public virtual void KeyTyped(EditorSnapshotChangedEventArgs e)
        {
            // A new parser is created for every keystroke, so parser state never carries over
            // between edits.
            Parser = InitializeParser();
            Compile();
        }

        public virtual void SelectionChanged() { }

        public EditorTokenList GetTokenList()
        {
            // Falls back to lexing the full text afresh when no token list was supplied.
            return TokenList ?? new EditorTokenList(CreateLexer(Text));
        }

        private void Compile()
        {
            try
            {
                // Incomplete expressions are expected while typing, so language errors are
                // swallowed. Parser.CurrentToken is wherever parsing stopped.
                Parse();
            }
            catch (LangException)
            {
            }
        }

        protected abstract void Parse();

        /// <summary>
        /// Initializes a new instance of the <see cref="ParserBase"/> class.
        /// </summary>
        /// <returns>New instance of <see cref="ParserBase"/> with, usually already related
        /// with certain instance of <see cref="Lexer"/>.</returns>
        protected abstract ParserBase InitializeParser();

        /// <summary>
        /// Determine if intellisense is enabled for the given token
        /// </summary>
        /// <param name="token">Token to test</param>
        /// <returns>True if intellisense is enabled; false if otherwise</returns>
        protected virtual bool IsIntellisenseEnabled(LexerToken token)
        {
            return true;
        }

        protected LexerToken GetCurrentToken(EditorTokenList tokens)
        {
            // Looks up by the selection end, so with a selection the token at its end is used.
            return tokens.GetForOffset(Editor.ActiveView.Selection.EndOffset);
        }

        protected LexerToken? GetTokenWhen(Func<LexerToken, bool> predicate)
        {
            // Walks backwards from the parser's current token. Tokens after where parsing stopped
            // are never examined, and it returns null if KeyTyped has not yet created a parser
            // with a current token.
            var iterator = Parser?.CurrentToken;

            while (iterator != null)
            {
                if (predicate(iterator))
                {
                    return iterator;
                }

                iterator = iterator.Previous;
            }

            return null;
        }

        protected LexerToken? GetCurrentToken()
        {
            var offset = Editor.ActiveView.Selection.CaretOffset;

            // The start offset is exclusive and the end inclusive, so a caret placed just after a
            // token's last character still selects that token, while a caret before its first
            // character does not.
            return GetTokenWhen(token => offset > token.TextRange.StartOffset && offset <= token.TextRange.EndOffset);
        }
        #endregion

        protected virtual LexerBase CreateLexer(string str)
        {
            return new Lexer(new StringReader(str));
        }
    }
}
