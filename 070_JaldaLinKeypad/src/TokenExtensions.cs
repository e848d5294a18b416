/*
 * Sorts keypad tokens into actions, digits and operators, and formats them for display.
 */
namespace JaldaLin.Keypad
{
	public static class TokenExtensions
	{
        public static string ToUserString(this Token type)
        {
            // Strips the name prefixes, so Digit_7 shows as 7 and Action_HELP as HELP; other names
            // show unchanged.
            return type.ToString().Replace("Action_", "").Replace("Digit_", "");
        }

        public static bool IsAction(this Token token)
        {
            switch(token)
            {
                case Token.Action_DELETE:
                case Token.Action_HELP:
                    return true;
            }
            return false;
        }

        public static bool IsDigit(this Token token)
        {
            // Digits are matched by name because the enum mixes them in among other keys, so a
            // numeric range check would also catch non-digit tokens.
            switch(token)
            {
                case (Token.Digit_7):
                case (Token.Digit_8):
                case (Token.Digit_9):
                case (Token.Digit_4):
                case (Token.Digit_5):
                case (Token.Digit_6):
                case (Token.Digit_1):
                case (Token.Digit_2):
                case (Token.Digit_3):
                case (Token.Digit_0):
                    return true;
            }
            return false;
        }

        public static bool IsOperation (this Token type)
		{
			switch (type)
			{
				case (Token.Plus):
				case (Token.Through):
				case (Token.Minus):
					return true;
			}
			return false;
		}
	}
}
