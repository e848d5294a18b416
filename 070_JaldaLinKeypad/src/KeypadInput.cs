/*
 * Keeps the keypad buttons in step with the input and applies key presses to it. Validate enables
 * a non-action button only if adding its token to a copy of the input passes CanAdd and a
 * non-strict Validate, so only keys that lead toward some pattern stay active; HELP is always on,
 * and DELETE is on only while there is input. HandleInput ignores HELP, removes the last whole
 * item on DELETE and passes other tokens to Input.Add.
 */
namespace JaldaLin.Keypad
{
    using System.Linq;

    public static class KeypadInput
    {
        public static void Validate(IKeypad pad, Input input)
        {
            // Toujours dispo
            pad.Tokens[Token.Action_HELP].IsEnabled = true;

            foreach (IKeypadButton b1 in pad.Tokens.Values)
            {
                if (b1.Token.IsAction())
                {
                    continue;
                }

                Input input2 = input.Copy();
                bool canAdd = input2.CanAdd(b1.Token);
                if (canAdd)
                {
                    input2.Add(b1.Token);

                    canAdd = input2.Validate(false);
                }

                b1.IsEnabled = canAdd;
            }

            var isEmpty = !input.Items.Any();

            pad.Tokens[Token.Action_DELETE].IsEnabled = !isEmpty;
        }

        public static void HandleInput(Input input, Token token, object value = null)
        {
            if (token == Token.Action_HELP)
            {
                return;
            }

            if (token == Token.Action_DELETE)
            {
                // This removes a whole item, so DELETE after 1 2 + drops the entire argument; on
                // empty input Remove gets null and nothing changes.
                input.Items.Remove(input.Items.LastOrDefault());
                return;
            }

            input.Add(token, value);
        }
    }

}
