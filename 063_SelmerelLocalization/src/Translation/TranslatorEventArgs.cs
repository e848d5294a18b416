/*
 * Event payload carrying one progress message; Reverser creates one for each translated text.
 */
using System;

namespace Selmerel.Localization.Translation
{
    public class TranslatorEventArgs : EventArgs
    {
        public string Message;

        public TranslatorEventArgs(string message)
        {
            this.Message = message;
        }
    }
}
