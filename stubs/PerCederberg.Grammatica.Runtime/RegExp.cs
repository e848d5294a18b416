// Stand-in for the Grammatica runtime's regular expression engine, written from what the generated
// tokenizers ask of it: a token pattern matches at a given position of the input and the LONGEST match
// counts (so "<>" is one COMPARISON token for "<|>|=|<>"). Supports literals, escapes (\t \n \r \f \v \e,
// \d \w \s and their negations, \p{Xx} Unicode categories, any escaped punctuation), character classes
// with ranges and negation, ".", groups "(...)" and "(?:...)", alternation and the quantifiers * + ? {n}
// {n,} {n,m}. It runs as a Thompson NFA, so the time is linear in the length of the match.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PerCederberg.Grammatica.Runtime.RE
{
    public class RegExp
    {
        private sealed class State
        {
            public int Index;
            public Func<char, bool> Match;
            public State Next;
            public readonly List<State> Epsilon = new List<State>();
        }

        private abstract class Ast { }
        private sealed class CharAst : Ast { public Func<char, bool> Match; }
        private sealed class SeqAst : Ast { public readonly List<Ast> Items = new List<Ast>(); }
        private sealed class AltAst : Ast { public readonly List<Ast> Choices = new List<Ast>(); }
        private sealed class RepeatAst : Ast { public Ast Item; public int Min; public int Max; }

        private readonly string _pattern;
        private readonly bool _ignoreCase;
        private readonly List<State> _states = new List<State>();
        private readonly State _start;
        private readonly State _accept;
        private int _pos;
        private int[] _mark;
        private int _generation;
        private List<State> _current = new List<State>();
        private List<State> _next = new List<State>();
        private readonly Stack<State> _stack = new Stack<State>();

        public RegExp(string pattern, bool ignoreCase)
        {
            _pattern = pattern;
            _ignoreCase = ignoreCase;
            _pos = 0;
            Ast ast = ParseAlternation();
            if (_pos < _pattern.Length)
            {
                throw Error("unexpected character '" + _pattern[_pos] + "'");
            }
            (State start, State end) = Compile(ast);
            _start = start;
            _accept = end;
        }

        /// <summary>
        /// Length of the longest match of the pattern starting at <paramref name="start"/>, or -1 when
        /// the pattern does not match there.
        /// </summary>
        public int MatchLength(string input, int start)
        {
            if (_mark == null || _generation > int.MaxValue - input.Length - 2)
            {
                _generation = 0;
                _mark = new int[_states.Count];
            }
            int[] mark = _mark;
            List<State> current = _current;
            List<State> next = _next;
            current.Clear();
            int generation = ++_generation;
            AddClosure(current, _start, mark, generation);
            int longest = mark[_accept.Index] == generation ? 0 : -1;
            for (int i = start; i < input.Length && current.Count > 0; i++)
            {
                char c = input[i];
                generation = ++_generation;
                next.Clear();
                foreach (State s in current)
                {
                    if (s.Match != null && s.Match(c))
                    {
                        AddClosure(next, s.Next, mark, generation);
                    }
                }
                (current, next) = (next, current);
                (_current, _next) = (current, next);
                if (mark[_accept.Index] == generation)
                {
                    longest = i - start + 1;
                }
            }
            return longest;
        }

        private void AddClosure(List<State> list, State s, int[] mark, int generation)
        {
            Stack<State> stack = _stack;
            stack.Push(s);
            while (stack.Count > 0)
            {
                State x = stack.Pop();
                if (mark[x.Index] == generation)
                {
                    continue;
                }
                mark[x.Index] = generation;
                list.Add(x);
                foreach (State e in x.Epsilon)
                {
                    stack.Push(e);
                }
            }
        }

        private State NewState()
        {
            var s = new State { Index = _states.Count };
            _states.Add(s);
            return s;
        }

        private (State, State) Compile(Ast ast)
        {
            switch (ast)
            {
                case CharAst c:
                {
                    State s = NewState();
                    State e = NewState();
                    s.Match = c.Match;
                    s.Next = e;
                    return (s, e);
                }
                case SeqAst seq:
                {
                    State s = NewState();
                    State last = s;
                    foreach (Ast item in seq.Items)
                    {
                        (State a, State b) = Compile(item);
                        last.Epsilon.Add(a);
                        last = b;
                    }
                    return (s, last);
                }
                case AltAst alt:
                {
                    State s = NewState();
                    State e = NewState();
                    foreach (Ast choice in alt.Choices)
                    {
                        (State a, State b) = Compile(choice);
                        s.Epsilon.Add(a);
                        b.Epsilon.Add(e);
                    }
                    return (s, e);
                }
                case RepeatAst rep:
                {
                    State s = NewState();
                    State last = s;
                    for (int i = 0; i < rep.Min; i++)
                    {
                        (State a, State b) = Compile(rep.Item);
                        last.Epsilon.Add(a);
                        last = b;
                    }
                    State e = NewState();
                    if (rep.Max < 0)
                    {
                        (State a, State b) = Compile(rep.Item);
                        last.Epsilon.Add(a);
                        last.Epsilon.Add(e);
                        b.Epsilon.Add(a);
                        b.Epsilon.Add(e);
                    }
                    else
                    {
                        for (int i = rep.Min; i < rep.Max; i++)
                        {
                            (State a, State b) = Compile(rep.Item);
                            last.Epsilon.Add(a);
                            last.Epsilon.Add(e);
                            last = b;
                        }
                        last.Epsilon.Add(e);
                    }
                    return (s, e);
                }
                default:
                    throw new InvalidOperationException();
            }
        }

        private ParserCreationException Error(string message)
        {
            return new ParserCreationException("invalid regular expression \"" + _pattern + "\" at position "
                                               + _pos + ": " + message);
        }

        private bool AtEnd => _pos >= _pattern.Length;

        private Ast ParseAlternation()
        {
            var alt = new AltAst();
            alt.Choices.Add(ParseSequence());
            while (!AtEnd && _pattern[_pos] == '|')
            {
                _pos++;
                alt.Choices.Add(ParseSequence());
            }
            return alt.Choices.Count == 1 ? alt.Choices[0] : alt;
        }

        private Ast ParseSequence()
        {
            var seq = new SeqAst();
            while (!AtEnd && _pattern[_pos] != '|' && _pattern[_pos] != ')')
            {
                Ast atom = ParseAtom();
                while (!AtEnd)
                {
                    char q = _pattern[_pos];
                    if (q == '*')
                    {
                        _pos++;
                        atom = new RepeatAst { Item = atom, Min = 0, Max = -1 };
                    }
                    else if (q == '+')
                    {
                        _pos++;
                        atom = new RepeatAst { Item = atom, Min = 1, Max = -1 };
                    }
                    else if (q == '?')
                    {
                        _pos++;
                        atom = new RepeatAst { Item = atom, Min = 0, Max = 1 };
                    }
                    else if (q == '{' && TryParseCount(out int min, out int max))
                    {
                        atom = new RepeatAst { Item = atom, Min = min, Max = max };
                    }
                    else
                    {
                        break;
                    }
                }
                seq.Items.Add(atom);
            }
            return seq;
        }

        private bool TryParseCount(out int min, out int max)
        {
            min = 0;
            max = -1;
            int close = _pattern.IndexOf('}', _pos);
            if (close < 0)
            {
                return false;
            }
            string body = _pattern.Substring(_pos + 1, close - _pos - 1);
            int comma = body.IndexOf(',');
            if (comma < 0)
            {
                if (!int.TryParse(body, NumberStyles.None, CultureInfo.InvariantCulture, out min))
                {
                    return false;
                }
                max = min;
            }
            else
            {
                if (!int.TryParse(body.Substring(0, comma), NumberStyles.None, CultureInfo.InvariantCulture, out min))
                {
                    return false;
                }
                string upper = body.Substring(comma + 1);
                if (upper.Length > 0 && !int.TryParse(upper, NumberStyles.None, CultureInfo.InvariantCulture, out max))
                {
                    return false;
                }
                if (max >= 0 && max < min)
                {
                    throw Error("repeat count {" + body + "} has its upper bound below its lower bound");
                }
            }
            _pos = close + 1;
            return true;
        }

        private Ast ParseAtom()
        {
            char c = _pattern[_pos];
            switch (c)
            {
                case '(':
                {
                    _pos++;
                    if (_pos + 1 < _pattern.Length && _pattern[_pos] == '?' && _pattern[_pos + 1] == ':')
                    {
                        _pos += 2;
                    }
                    Ast inner = ParseAlternation();
                    if (AtEnd || _pattern[_pos] != ')')
                    {
                        throw Error("missing ')'");
                    }
                    _pos++;
                    return inner;
                }
                case '[':
                    _pos++;
                    return new CharAst { Match = ParseClass() };
                case '.':
                    _pos++;
                    return new CharAst { Match = ch => ch != '\n' };
                case '\\':
                    _pos++;
                    return new CharAst { Match = CaseAware(ParseEscape(out _)) };
                case '*':
                case '+':
                case '?':
                    throw Error("quantifier '" + c + "' follows nothing");
                default:
                    _pos++;
                    return new CharAst { Match = CaseAware(ch => ch == c) };
            }
        }

        private Func<char, bool> CaseAware(Func<char, bool> match)
        {
            if (!_ignoreCase)
            {
                return match;
            }
            return ch => match(ch) || match(char.ToLowerInvariant(ch)) || match(char.ToUpperInvariant(ch));
        }

        /// <summary>
        /// Reads one escape after a backslash. <paramref name="literal"/> is the character it stands
        /// for, or '\0' when it stands for a set of characters (\d, \p{Lu} ...).
        /// </summary>
        private Func<char, bool> ParseEscape(out char literal)
        {
            if (AtEnd)
            {
                throw Error("pattern ends in a backslash");
            }
            char c = _pattern[_pos++];
            literal = '\0';
            switch (c)
            {
                case 't': literal = '\t'; break;
                case 'n': literal = '\n'; break;
                case 'r': literal = '\r'; break;
                case 'f': literal = '\f'; break;
                case 'v': literal = '\v'; break;
                case 'e': literal = '\u001b'; break;
                case 'a': literal = '\a'; break;
                case 'd': return char.IsDigit;
                case 'D': return ch => !char.IsDigit(ch);
                case 'w': return ch => char.IsLetterOrDigit(ch) || ch == '_';
                case 'W': return ch => !(char.IsLetterOrDigit(ch) || ch == '_');
                case 's': return char.IsWhiteSpace;
                case 'S': return ch => !char.IsWhiteSpace(ch);
                case 'p':
                case 'P':
                {
                    if (AtEnd || _pattern[_pos] != '{')
                    {
                        throw Error("\\" + c + " needs a {category}");
                    }
                    int close = _pattern.IndexOf('}', _pos);
                    if (close < 0)
                    {
                        throw Error("missing '}'");
                    }
                    string name = _pattern.Substring(_pos + 1, close - _pos - 1);
                    _pos = close + 1;
                    Func<char, bool> category = UnicodeCategoryMatch(name);
                    return c == 'p' ? category : ch => !category(ch);
                }
                default:
                    if (char.IsLetterOrDigit(c))
                    {
                        throw Error("unknown escape \\" + c);
                    }
                    literal = c;
                    break;
            }
            char l = literal;
            return ch => ch == l;
        }

        private Func<char, bool> UnicodeCategoryMatch(string name)
        {
            var categories = new List<UnicodeCategory>();
            foreach (UnicodeCategory category in Enum.GetValues(typeof(UnicodeCategory)))
            {
                string code = CategoryCode(category);
                if (code == name || (name.Length == 1 && code[0] == name[0]))
                {
                    categories.Add(category);
                }
            }
            if (categories.Count == 0)
            {
                throw Error("unknown Unicode category " + name);
            }
            return ch => categories.Contains(char.GetUnicodeCategory(ch));
        }

        private static string CategoryCode(UnicodeCategory category)
        {
            switch (category)
            {
                case UnicodeCategory.UppercaseLetter: return "Lu";
                case UnicodeCategory.LowercaseLetter: return "Ll";
                case UnicodeCategory.TitlecaseLetter: return "Lt";
                case UnicodeCategory.ModifierLetter: return "Lm";
                case UnicodeCategory.OtherLetter: return "Lo";
                case UnicodeCategory.NonSpacingMark: return "Mn";
                case UnicodeCategory.SpacingCombiningMark: return "Mc";
                case UnicodeCategory.EnclosingMark: return "Me";
                case UnicodeCategory.DecimalDigitNumber: return "Nd";
                case UnicodeCategory.LetterNumber: return "Nl";
                case UnicodeCategory.OtherNumber: return "No";
                case UnicodeCategory.SpaceSeparator: return "Zs";
                case UnicodeCategory.LineSeparator: return "Zl";
                case UnicodeCategory.ParagraphSeparator: return "Zp";
                case UnicodeCategory.Control: return "Cc";
                case UnicodeCategory.Format: return "Cf";
                case UnicodeCategory.Surrogate: return "Cs";
                case UnicodeCategory.PrivateUse: return "Co";
                case UnicodeCategory.ConnectorPunctuation: return "Pc";
                case UnicodeCategory.DashPunctuation: return "Pd";
                case UnicodeCategory.OpenPunctuation: return "Ps";
                case UnicodeCategory.ClosePunctuation: return "Pe";
                case UnicodeCategory.InitialQuotePunctuation: return "Pi";
                case UnicodeCategory.FinalQuotePunctuation: return "Pf";
                case UnicodeCategory.OtherPunctuation: return "Po";
                case UnicodeCategory.MathSymbol: return "Sm";
                case UnicodeCategory.CurrencySymbol: return "Sc";
                case UnicodeCategory.ModifierSymbol: return "Sk";
                case UnicodeCategory.OtherSymbol: return "So";
                default: return "Cn";
            }
        }

        /// <summary>Reads a character class after its '[' up to and including its ']'.</summary>
        private Func<char, bool> ParseClass()
        {
            bool negate = false;
            if (!AtEnd && _pattern[_pos] == '^')
            {
                negate = true;
                _pos++;
            }
            var parts = new List<Func<char, bool>>();
            bool first = true;
            while (true)
            {
                if (AtEnd)
                {
                    throw Error("missing ']'");
                }
                char c = _pattern[_pos];
                if (c == ']' && !first)
                {
                    _pos++;
                    break;
                }
                first = false;
                _pos++;
                char low;
                Func<char, bool> single = null;
                if (c == '\\')
                {
                    single = ParseEscape(out low);
                    if (low == '\0')
                    {
                        parts.Add(single);
                        continue;
                    }
                }
                else
                {
                    low = c;
                }
                if (_pos + 1 < _pattern.Length && _pattern[_pos] == '-' && _pattern[_pos + 1] != ']')
                {
                    _pos++;
                    char high = _pattern[_pos++];
                    if (high == '\\')
                    {
                        ParseEscape(out high);
                        if (high == '\0')
                        {
                            throw Error("a range cannot end in a character set");
                        }
                    }
                    if (high < low)
                    {
                        throw Error("range " + low + "-" + high + " is reversed");
                    }
                    char l = low, h = high;
                    parts.Add(ch => ch >= l && ch <= h);
                }
                else
                {
                    char l = low;
                    parts.Add(ch => ch == l);
                }
            }
            Func<char, bool> union = CaseAware(ch =>
            {
                foreach (Func<char, bool> part in parts)
                {
                    if (part(ch))
                    {
                        return true;
                    }
                }
                return false;
            });
            return negate ? ch => !union(ch) : union;
        }

        public override string ToString()
        {
            return _pattern;
        }
    }
}
