/*
 * Holds a fixed snapshot of lexer tokens and maps editor text offsets to tokens. The array is
 * built once in a constructor, and every lookup scans it.
 */
using Selmerel.Parser;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.WindowsControls
{
    public class EditorTokenList : IEnumerable<LexerToken>
    {
        private readonly LexerToken[] _Tokens;

        public EditorTokenList(LexerBase lexer)
        {
            // Tokens of kind None are dropped here. The other constructor keeps them, which is why
            // GetLastTokenBeforeOffset still skips them.
            _Tokens = lexer.TokensWithEditorInfo.Where(item => item.Kind != LexerTokenKind.None).ToArray();
        }

        public EditorTokenList(IEnumerable<LexerToken> tokens)
        {
            _Tokens = tokens.ToArray();
        }

        public int Count => _Tokens.Length;

        private IReadOnlyList<LexerToken> Tokens => _Tokens;

        public IEnumerator<LexerToken> GetEnumerator()
        {
            return Tokens.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Tokens.GetEnumerator();
        }

        /// <summary>
        /// The start offset is exclusive and the end is inclusive. For a token spanning 3 to 7,
        /// offsets 4 through 7 match and 3 does not. Where ranges overlap, the latest token in the
        /// array wins, and null is returned when nothing matches.
        /// </summary>
        public LexerToken GetForOffset(long offset)
        {
            return _Tokens
                .LastOrDefault(token => offset > token.TextRange.StartOffset && offset <= token.TextRange.EndOffset);
        }

        // Helper to find the last meaningful token before or at the current offset
        public LexerToken GetLastTokenBeforeOffset(long offset)
        {
            // Scans from the end and returns the first token whose start is at or before the
            // offset. This is the last such token in array order, and null if every token starts
            // after it.
            for (var i = _Tokens.Length - 1; i >= 0; i--)
            {
                var token = _Tokens[i];
                if (token.Kind == LexerTokenKind.None) continue;

                if (offset >= token.TextRange.StartOffset)
                {
                    return token;
                }
            }
            return null;
        }
    }
}
