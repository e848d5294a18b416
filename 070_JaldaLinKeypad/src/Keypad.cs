/*
 * Console keypad that creates one button of type T per token, keyed by token, each with a one-key
 * shortcut, the token's user text and an enabled flag. Show lists every button and marks disabled
 * ones, and Input reads one line and returns the token of the button whose shortcut equals it.
 * Input returns Token.None at end of input, for an unknown key and for a disabled button, so
 * callers must treat None as no key at all.
 */
namespace JaldaLin.Keypad
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Keypad<T> : IKeypad
        where T : IKeypadButton, new()
    {
        public Dictionary<Token, IKeypadButton> Tokens { get; }

        public Keypad()
        {
            Tokens = new Dictionary<Token, IKeypadButton>();
            Add("l", Token.LOAD);
            Add("r", Token.REPLACE);
            Add("*", Token.ALL);
            Add("s", Token.SELECT);
            Add("o", Token.STORE);
            Add("c", Token.CLONE);
            Add("f", Token.FREE);
            Add("q", Token.TO);
            Add("a", Token.TARGET);
            Add("u", Token.RUNTIME);
            Add("w", Token.NEW);
            Add("x", Token.Action_DELETE);
            Add("7", Token.Digit_7);
            Add("8", Token.Digit_8);
            Add("9", Token.Digit_9);
            Add("+", Token.Plus);
            Add("4", Token.Digit_4);
            Add("5", Token.Digit_5);
            Add("6", Token.Digit_6);
            Add("g", Token.Through);
            Add("1", Token.Digit_1);
            Add("2", Token.Digit_2);
            Add("3", Token.Digit_3);
            Add("-", Token.Minus);
            Add("e", Token.CLEAR);
            Add("0", Token.Digit_0);
            Add("n", Token.ENTER);
            Add("p", Token.Action_HELP);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated token, so each token can be registered only once;
        /// shortcuts are not checked for repeats, and Input uses the first match it finds.
        /// </summary>
        private void Add(string shortcut, Token token)
        {
            T b = new T
            {
                Shortcut = shortcut,
                Token = token,
                Text = token.ToUserString(),
                IsEnabled = true,
            };
            Tokens.Add(token, b);
        }

        public void Show()
        {
            Console.WriteLine("======================================");
            foreach (KeyValuePair<Token, IKeypadButton> kv in Tokens)
            {
                Token token = kv.Key;
                IKeypadButton b = kv.Value;

                var s = b.Shortcut + " - " + b.Text;

                if (!b.IsEnabled)
                {
                    s += " [DISABLED]";
                }

                Console.WriteLine(s);
            }

            Console.WriteLine("======================================");
        }

        public Token Input()
        {
            Console.WriteLine("Your input:");
            var watDo = Console.ReadLine();

            if (watDo == null)
            {
                return Token.None;
            }

            // The comparison is exact and case-sensitive, so "L" or "l " does not match the "l"
            // shortcut.
            IKeypadButton b = Tokens.Values.FirstOrDefault(button => button.Shortcut == watDo);

            if (b == null)
            {
                Console.WriteLine("Unknown key");
                return Token.None;
            }

            if (!b.IsEnabled)
            {
                Console.WriteLine($"{b.Text} is disabled");
                return Token.None;
            }

            return b.Token;
        }
    }
}
