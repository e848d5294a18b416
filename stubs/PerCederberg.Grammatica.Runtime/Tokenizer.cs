// Stand-in for the Grammatica runtime (see the project file): splits the input into tokens. At each
// position every pattern is tried and the longest match wins; between matches of the same length the
// pattern added first wins. Tokens of ignored patterns (whitespace) are dropped. A character that starts
// no token gives a ParseException (UNEXPECTED_CHAR).
using System;
using System.Collections.Generic;
using System.IO;
using PerCederberg.Grammatica.Runtime.RE;

namespace PerCederberg.Grammatica.Runtime
{
    public class Tokenizer
    {
        private readonly TextReader _input;
        private readonly bool _ignoreCase;
        private readonly List<TokenPattern> _patterns = new List<TokenPattern>();
        private readonly List<RegExp> _regExps = new List<RegExp>();
        private readonly Dictionary<int, TokenPattern> _patternsById = new Dictionary<int, TokenPattern>();
        private string _text;
        private int _pos;
        private int _line = 1;
        private int _column = 1;

        /// <summary>
        /// Creates a tokenizer over <paramref name="input"/>; with <paramref name="ignoreCase"/> true,
        /// patterns match regardless of letter case.
        /// </summary>
        public Tokenizer(TextReader input, bool ignoreCase)
        {
            _input = input;
            _ignoreCase = ignoreCase;
        }

        public void AddPattern(TokenPattern pattern)
        {
            if (_patternsById.ContainsKey(pattern.Id))
            {
                throw new ParserCreationException("token pattern id " + pattern.Id + " (" + pattern.Name + ") is added twice");
            }
            if (string.IsNullOrEmpty(pattern.Pattern))
            {
                throw new ParserCreationException("token pattern " + pattern.Name + " is empty");
            }
            _patterns.Add(pattern);
            _regExps.Add(pattern.Type == TokenPattern.PatternType.REGEXP
                             ? new RegExp(pattern.Pattern, _ignoreCase)
                             : null);
            _patternsById[pattern.Id] = pattern;
        }

        internal TokenPattern GetPattern(int id)
        {
            return _patternsById.TryGetValue(id, out TokenPattern pattern) ? pattern : null;
        }

        /// <summary>The next token that is not ignored, or null at the end of the input.</summary>
        public Token Next()
        {
            if (_text == null)
            {
                _text = _input.ReadToEnd();
            }
            while (_pos < _text.Length)
            {
                int bestLength = 0;
                TokenPattern best = null;
                for (int i = 0; i < _patterns.Count; i++)
                {
                    int length = MatchLength(i);
                    if (length > bestLength)
                    {
                        bestLength = length;
                        best = _patterns[i];
                    }
                }
                if (best == null)
                {
                    throw new ParseException(ParseException.ErrorType.UNEXPECTED_CHAR,
                                             _text[_pos].ToString(), null, _line, _column);
                }
                var token = new Token(best, _text.Substring(_pos, bestLength), _line, _column);
                for (int i = 0; i < bestLength; i++)
                {
                    if (_text[_pos + i] == '\n')
                    {
                        _line++;
                        _column = 1;
                    }
                    else
                    {
                        _column++;
                    }
                }
                _pos += bestLength;
                if (!best.Ignore)
                {
                    return token;
                }
            }
            return null;
        }

        private int MatchLength(int index)
        {
            TokenPattern pattern = _patterns[index];
            if (pattern.Type == TokenPattern.PatternType.REGEXP)
            {
                return _regExps[index].MatchLength(_text, _pos);
            }
            string s = pattern.Pattern;
            if (_pos + s.Length > _text.Length)
            {
                return -1;
            }
            StringComparison comparison = _ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            return string.Compare(_text, _pos, s, 0, s.Length, comparison) == 0 ? s.Length : -1;
        }
    }
}
