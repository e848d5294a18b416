/*
 * One input element: either a command part whose token list is null, or an Argument item holding
 * the tokens typed for it, plus an optional value. Copy builds a new token list, so editing the
 * copy leaves the original intact, while Value is assigned as is. ToString prints the tokens by
 * their user text, or the part name when there are no tokens, followed by the value.
 */
namespace JaldaLin.Keypad
{
    using System.Collections.Generic;
    using System.Text;

    public class Item
    {
        public Part Part;

        public List<Token> Tokens;

        public object Value;

        public Item Copy()
        {
            var item = new Item
            {
                Part = Part,
                Value = Value,
            };

            if (Tokens != null)
            {
                item.Tokens = new List<Token>();

                foreach (Token token in Tokens)
                {
                    item.Tokens.Add(token);
                }
            }

            return item;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            if (Tokens != null)
            {
                foreach (Token token in Tokens)
                {
                    sb.Append(token.ToUserString() + " ");
                }
            }
            else
            {
                sb.Append($"{Part} ");
            }

            if (Value != null)
            {
                sb.Append($"{Value} ");
            }

            return sb.ToString();
        }
    }
}
