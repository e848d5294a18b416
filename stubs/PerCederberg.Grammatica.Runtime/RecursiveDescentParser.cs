// Stand-in for the Grammatica runtime (see the project file): a recursive-descent parser over the
// production patterns. Each production at a token position is parsed once (memoized). Repeated and
// optional elements take as many repetitions as fit; where alternatives share a beginning (LL(k) grammars
// such as Term = Atom | Atom "+" Atom), every alternative is tried and the one that reads the most tokens
// wins, the first added on a tie. The input must be read to its end. When it cannot be, the error names
// the token at the farthest position any alternative reached and the tokens expected there.
// The parse tree is then built through the analyzer callbacks (Enter, Child, Exit); synthetic productions
// are left out, their children going to their parent.
using System.Collections.Generic;
using System.IO;

namespace PerCederberg.Grammatica.Runtime
{
    public abstract class RecursiveDescentParser : Parser
    {
        private sealed class RawProduction
        {
            public ProductionPattern Pattern;
            public int Start;
            public List<object> Items;
        }

        private sealed class Match
        {
            public int End;
            public List<object> Items;
        }

        private IReadOnlyList<Token> _tokens;
        private Dictionary<(int, int), Match> _memo;
        private int _farthest;
        private HashSet<int> _expected;

        protected RecursiveDescentParser(TextReader input)
            : base(input)
        {
        }

        protected RecursiveDescentParser(TextReader input, Analyzer analyzer)
            : base(input, analyzer)
        {
        }

        protected override Node ParseTokens(ProductionPattern start, IReadOnlyList<Token> tokens, Tokenizer tokenizer)
        {
            _tokens = tokens;
            _memo = new Dictionary<(int, int), Match>();
            _farthest = -1;
            _expected = new HashSet<int>();
            Match root;
            try
            {
                root = ParseProduction(start, 0);
            }
            finally
            {
                _memo = null;
            }

            if (root == null || root.End < tokens.Count)
            {
                throw Error(root, tokenizer);
            }
            return Build(root.Items[0]);
        }

        private ParserLogException Error(Match root, Tokenizer tokenizer)
        {
            int position = root == null ? _farthest : System.Math.Max(_farthest, root.End);
            var details = new List<string>();
            if (position == _farthest)
            {
                var ids = new List<int>(_expected);
                ids.Sort();
                foreach (int id in ids)
                {
                    details.Add(tokenizer.GetPattern(id).ToString());
                }
            }

            ParseException error;
            if (position < 0 || position >= _tokens.Count)
            {
                Token last = _tokens.Count > 0 ? _tokens[_tokens.Count - 1] : null;
                error = new ParseException(ParseException.ErrorType.UNEXPECTED_EOF, null, details,
                                           last?.GetStartLine() ?? 1,
                                           last == null ? 1 : last.GetStartColumn() + last.GetImage().Length);
            }
            else
            {
                Token token = _tokens[position];
                string info = "\"" + token.GetImage() + "\"";
                if (token.Pattern.Type == TokenPattern.PatternType.REGEXP)
                {
                    info += " <" + token.Name + ">";
                }
                error = new ParseException(ParseException.ErrorType.UNEXPECTED_TOKEN, info, details,
                                           token.GetStartLine(), token.GetStartColumn());
            }
            var log = new ParserLogException();
            log.AddError(error);
            return log;
        }

        private void Expect(int position, int tokenId)
        {
            if (position > _farthest)
            {
                _farthest = position;
                _expected.Clear();
            }
            if (position == _farthest)
            {
                _expected.Add(tokenId);
            }
        }

        private Match ParseProduction(ProductionPattern pattern, int position)
        {
            var key = (pattern.Id, position);
            if (_memo.TryGetValue(key, out Match known))
            {
                return known;
            }
            // A production met again at the same position before it is done (left recursion) fails there.
            _memo[key] = null;

            Match best = null;
            foreach (ProductionPatternAlternative alt in pattern.Alternatives)
            {
                Match match = ParseAlternative(alt, position);
                if (match != null && (best == null || match.End > best.End))
                {
                    best = match;
                }
            }

            Match result = null;
            if (best != null)
            {
                var raw = new RawProduction { Pattern = pattern, Start = position, Items = best.Items };
                result = new Match { End = best.End, Items = new List<object> { raw } };
            }
            _memo[key] = result;
            return result;
        }

        private Match ParseAlternative(ProductionPatternAlternative alt, int position)
        {
            var items = new List<object>();
            foreach (ProductionPatternElement element in alt.Elements)
            {
                int count = 0;
                while (element.MaxCount < 0 || count < element.MaxCount)
                {
                    Match match = ParseElement(element, position);
                    if (match == null || (match.End == position && count >= element.MinCount))
                    {
                        break;
                    }
                    items.AddRange(match.Items);
                    position = match.End;
                    count++;
                }
                if (count < element.MinCount)
                {
                    return null;
                }
            }
            return new Match { End = position, Items = items };
        }

        private Match ParseElement(ProductionPatternElement element, int position)
        {
            if (element.IsToken)
            {
                if (position < _tokens.Count && _tokens[position].Id == element.Id)
                {
                    return new Match { End = position + 1, Items = new List<object> { _tokens[position] } };
                }
                Expect(position, element.Id);
                return null;
            }
            return ParseProduction(GetPattern(element.Id), position);
        }

        private Node Build(object item)
        {
            Analyzer analyzer = Analyzer;
            if (item is Token token)
            {
                analyzer.Enter(token);
                return analyzer.Exit(token);
            }

            var raw = (RawProduction)item;
            Token first = raw.Start < _tokens.Count
                ? _tokens[raw.Start]
                : (_tokens.Count > 0 ? _tokens[_tokens.Count - 1] : null);
            var node = new Production(raw.Pattern, first?.GetStartLine() ?? 1, first?.GetStartColumn() ?? 1);
            analyzer.Enter(node);
            AddChildren(node, raw.Items);
            return analyzer.Exit(node);
        }

        private void AddChildren(Production node, List<object> items)
        {
            foreach (object item in items)
            {
                if (item is RawProduction raw && raw.Pattern.Synthetic)
                {
                    AddChildren(node, raw.Items);
                    continue;
                }
                Node child = Build(item);
                if (child != null)
                {
                    Analyzer.Child(node, child);
                }
            }
        }
    }
}
