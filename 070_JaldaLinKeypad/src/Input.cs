/*
 * Collects the keypad input typed so far as a list of items and checks it against a fixed set of
 * grammar patterns. Each command token listed in Mapping becomes its own item, while any other
 * token is appended to a trailing Argument item, so digits and operations form one argument.
 * CanAdd judges a token against the last item, and Validate tests whether the item parts match a
 * whole pattern (strict) or the start of one (non-strict). Copy lets callers try a token on a
 * duplicate without touching the original.
 */
namespace JaldaLin.Keypad
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class Input
    {
        public readonly List<Item> Items;

        /// <summary>
        /// Tokens listed here start a new item of their own; any token absent from it, such as
        /// digits, TARGET and the operations, goes into an Argument item.
        /// </summary>
        private static readonly Dictionary<Token, Part> Mapping = new Dictionary<Token, Part>
        {
            { Token.SELECT, Part.SELECT },
            { Token.STORE, Part.STORE },
            { Token.ALL, Part.ALL },
            { Token.CLEAR, Part.CLEAR },
            { Token.LOAD, Part.LOAD },
            { Token.TO, Part.TO },
            { Token.FREE, Part.FREE },
            { Token.CLONE, Part.CLONE },
            { Token.RUNTIME, Part.RUNTIME },
            { Token.REPLACE, Part.REPLACE },
            { Token.NEW, Part.NEW },
            { Token.ENTER, Part.ENTER },
        };

        public Input()
        {
            Items = new List<Item>();
        }

        /// <summary>
        /// AddPattern appends ENTER to every pattern, so a strict match succeeds only once the
        /// input has been confirmed with ENTER.
        /// </summary>
        private static readonly List<Part[]> Patterns;

        static Input()
        {
            Patterns = new List<Part[]>();

            AddPattern(Part.Argument, Part.SELECT);
            AddPattern(Part.ALL, Part.SELECT);
            AddPattern(Part.CLEAR, Part.SELECT);

            AddPattern(Part.Argument, Part.STORE);
            AddPattern(Part.ALL, Part.STORE);

            AddPattern(Part.LOAD);
            AddPattern(Part.LOAD, Part.Argument);
            AddPattern(Part.LOAD, Part.Argument, Part.TO, Part.Argument);
            AddPattern(Part.LOAD, Part.Argument, Part.TO, Part.FREE);
            AddPattern(Part.LOAD, Part.TO, Part.FREE);

            AddPattern(Part.Argument, Part.CLONE, Part.Argument);
            AddPattern(Part.Argument, Part.CLONE, Part.FREE);
            AddPattern(Part.Argument, Part.CLONE, Part.NEW);

            AddPattern(Part.Argument, Part.RUNTIME, Part.Argument);
            AddPattern(Part.ALL, Part.RUNTIME, Part.Argument);

            AddPattern(Part.Argument, Part.REPLACE, Part.Argument);
            AddPattern(Part.Argument, Part.REPLACE, Part.FREE);
            AddPattern(Part.Argument, Part.REPLACE, Part.NEW);
        }

        private static void AddPattern(params Part[] pattern)
        {
            pattern = pattern.Append(Part.ENTER).ToArray();
            Patterns.Add(pattern);
        }

        public Input Copy()
        {
            var input = new Input();

            foreach (Item item in Items)
            {
                Item target = item.Copy();
                input.Items.Add(target);
            }

            return input;
        }

        /// <summary>
        /// Compares items by Part only, never by the tokens inside an Argument. Strict mode needs a
        /// pattern of exactly the same length; non-strict accepts any pattern at least as long
        /// whose prefix matches. For example, [Argument, CLONE] passes non-strict through Argument
        /// CLONE NEW ENTER but fails strict. Empty input passes non-strict and fails strict, since
        /// every pattern holds at least ENTER.
        /// </summary>
        public bool Validate(bool strict)
        {
            int len = Items.Count;

            if (len == 0 && !strict)
            {
                return true;
            }

            IEnumerable<Part[]> pool = Patterns;

            if (strict)
            {
                pool = pool.Where(p => p.Length == len);
            }
            else
            {
                pool = pool.Where(p => p.Length >= len);
            }

            foreach (Part[] pattern in pool)
            {
                bool match = true;
                for (int i = 0; i < len; i++)
                {
                    Part a = Items[i].Part;
                    Part b = pattern[i];

                    if (a != b)
                    {
                        match = false;
                        break;
                    }
                }

                if (match)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A command token may follow anything except an Argument whose last token is an operation,
        /// so 1 + SELECT is refused. Other tokens may only extend an argument: a digit or TARGET
        /// may start one or follow an operation, a digit or an operation may follow a digit, and
        /// only an operation may follow TARGET.
        /// </summary>
        public bool CanAdd(Token token)
        {
            if (Mapping.TryGetValue(token, out _))
            {
                Item last = Items.LastOrDefault();

                if (last == null)
                {
                    return true;
                }

                if (last.Part != Part.Argument)
                {
                    return true;
                }

                if (last.Tokens.Last().IsOperation())
                {
                    return false;
                }

                return true;
            }

            var previous = Token.None;
            Item lastItem = Items.LastOrDefault();
            if (lastItem?.Part != Part.Argument)
            {
                lastItem = null;
            }

            if (lastItem != null && lastItem.Tokens.Any())
            {
                previous = lastItem.Tokens.Last();
            }

            if (previous == Token.None || previous.IsOperation())
            {
                if (token.IsDigit() || token == Token.TARGET)
                {
                    return true;
                }
            }
            else if (previous.IsDigit())
            {
                if (token.IsDigit() || token.IsOperation())
                {
                    return true;
                }
            }
            else if (previous == Token.TARGET)
            {
                if (token.IsOperation())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Command items are created with Tokens left null, which Item.Copy and Item.ToString check
        /// for. An Argument item takes the value only when it is created; values passed along with
        /// later tokens of the same argument are not stored.
        /// </summary>
        public void Add(Token token, object value = null)
        {
            Part part = Part.None;
            if (Mapping.ContainsKey(token))
            {
                part = Mapping[token];
            }

            if (part != Part.None)
            {
                var item = new Item
                {
                    Part = part,
                    Value = value,
                };
                Items.Add(item);
            }
            else
            {
                Item item = Items.LastOrDefault();
                if (item != null && item.Part != Part.Argument)
                {
                    item = null;
                }

                if (item == null)
                {
                    item = new Item
                    {
                        Part = Part.Argument,
                        Tokens = new List<Token>(),
                        Value = value,
                    };
                    Items.Add(item);
                }

                item.Tokens.Add(token);
            }
        }

        /// <summary>
        /// Writes the item texts to the console with an INPUT: prefix and also returns the same
        /// text.
        /// </summary>
        public string Show()
        {
            var sb = new StringBuilder();
            foreach (Item item in Items)
            {
                sb.Append($"{item} ");
            }

            System.Console.WriteLine($"INPUT:{sb}");
            return sb.ToString();
        }
    }
}
