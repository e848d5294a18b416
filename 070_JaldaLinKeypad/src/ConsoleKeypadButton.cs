/*
 * Plain settable button state, created by Keypad<T> and toggled by KeypadInput.Validate.
 */
namespace JaldaLin.Keypad
{
    public class ConsoleKeypadButton : IKeypadButton
    {
        public string Shortcut { get; set; }

        public Token Token { get; set; }

        public string Text { get; set; }

        public bool IsEnabled { get; set; }
    }
}
