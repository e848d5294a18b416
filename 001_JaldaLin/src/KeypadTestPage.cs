/*
 * Hosts a single KeypadView in a grid, and calls KeypadAdapter.FromApp after the content is set.
 */
using JaldaLin.Keypad;
using Microsoft.Maui.Controls;

namespace JaldaLin
{
    public class KeypadTestPage : SelmerelPage
    {
        public KeypadTestPage()
        {
            this.Title = "KeypadTestPage";

            var kp = new Grid();
            kp.Children_Add(new KeypadView(), 0, 0);
            this.SetContent(kp);

            KeypadAdapter.FromApp();
        }
    }
}
