/*
 * Reads the clipboard text and, when it contains "URL = ", replaces the clipboard with the
 * URL-decoded token that follows that marker.
 */
using System;
using System.Windows;

namespace Selmerel.WindowsControls
{
    public class SelmerelDataGridWpfCommandCopyUrlToClipboard : SelmerelDataGridWpfCommandsBase
    {
        public SelmerelDataGridWpfCommandCopyUrlToClipboard()
        {
            Name = "TraceCommandCopyUrlToClipboard";
            Descriptor = Selmerel.Localization.Localizable.Commands.CommandCopyUrlToClipboard;
        }

        /// <summary>
        /// Reads the clipboard each time the state is queried, so availability follows whatever is
        /// copied at that moment.
        /// </summary>
        public override bool PopupEnabled
        {
            get
            {
				return CheckContainsURL();
            }
        }

        public override bool Enabled
        {
            get
            {
                return PopupEnabled;
            }
        }

        private bool CheckContainsURL()
        {
            string fulltext = Clipboard.GetText();
            if (fulltext != null)
            {
                if (fulltext.Contains("URL = "))
                {
                    return true;
                }
            }

			return false;
        }

        private string GetUrlFromText(string fulltext)
        {
            // Skips the marker plus one more character. Example: in "x URL = [abc def" the marker
            // starts at 2, so reading starts at 9 and "abc" is taken up to the next space.
            int index = fulltext.IndexOf("URL = ", StringComparison.InvariantCulture) + "URL = ".Length + 1;
            // Math.Min keeps Substring from starting past the end when the marker is at the very
            // end of the text.
            string secondHalf = fulltext.Substring(Math.Min(index, fulltext.Length));
            int nextspace = secondHalf.IndexOf(' ');
            string url = secondHalf.Substring(0, nextspace > 0 ? nextspace : secondHalf.Length);
            // Percent-escapes are decoded and CRLF pairs are removed from the result.
            return System.Net.WebUtility.UrlDecode(url).Replace("\r\n", "");
        }

        protected override void Perform()
        {
            string fulltext = Clipboard.GetText();
            if (fulltext == null)
            {
                return;
            }
            Clipboard.SetText(GetUrlFromText(fulltext));
        }
    }
}
