/*
 * Edits the title, subtitle, note and axis labels stored in the current plot's PlotProperties.
 * Input is checked twice: KeyDown predicts the text a key would produce and cancels the key if
 * that text fails, and TextChanged checks the whole text, which also covers pasted text, and
 * restores the stored value when it fails. Both paths share validateString, which limits length
 * and allowed characters and puts the reason in the box's tooltip. _ModifiedByRefresh is raised
 * around programmatic text changes so the TextChanged handlers neither validate nor store them.
 * Notes are stored with <br> tags and edited with CRLF line breaks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.Visualization;
using Selmerel.VisualizationDashboard;
using static Selmerel.Localization.Localizable;
using System.Text.RegularExpressions;

namespace Selmerel.Controls
{
    public partial class VisualizationPlotsLabelControlWPF
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VisualizationPlotsLabelControlWPF" /> class.
        /// </summary>
        public VisualizationPlotsLabelControlWPF()
        {
            // Each box gets a TextChanged handler that validates and stores, and a KeyDown handler
            // that filters keys before they change the text.
            InitializeComponent();
            textBoxTitle.TextChanged += TextBoxTitle_TextChanged;
            textBoxTitle.KeyDown += TextBoxTitle_KeyPress;

            textBoxSubtitle.TextChanged += TextBoxSubtitle_TextChanged;
            textBoxSubtitle.KeyDown += TextBoxSubtitle_KeyPress;

            textBoxNote.TextChanged += TextBoxNote_TextChanged;
            textBoxNote.KeyDown += TextBoxNote_KeyPress;

            textBoxXAxisLabel.TextChanged += TextBoxXAxisLabel_TextChanged;
            textBoxXAxisLabel.KeyDown += TextBoxXAxisLabel_KeyPress;

            textBoxYAxisLabel.TextChanged += TextBoxYAxisLabel_TextChanged;
            textBoxYAxisLabel.KeyDown += TextBoxYAxisLabel_KeyPress;
        }

        /// <summary>
        /// Gets the current instance of the Plot.
        /// </summary>
        private ISupportsVisualization CurrentInstance => ((ISupportsVisualization)Action);

        public void SetLayout(int width)
        {
            groupBox1.Width = width;
            // Height is fixed at 300 whatever width is passed.
            groupBox1.Height = 300;

            var hasTitleTextBox = groupBox1.FindName(textBoxTitle.Name) != null;
            var hasTitleLabel = groupBox1.FindName(labelTitle.Name) != null;

            // Both removals cast the group's content to StackPanel, so that content must be a
            // StackPanel.
            if (hasTitleTextBox)
            {
                ((StackPanel)groupBox1.Content).Children.Remove(textBoxTitle);
            }
            
            if (hasTitleLabel)
            {
                ((StackPanel)groupBox1.Content).Children.Remove(labelTitle);
            }

            // Integer division: a width of 301 gives boxes 150 wide.
            textBoxSubtitle.Width = width / 2;
            textBoxNote.Width = width / 2;
            textBoxXAxisLabel.Width = width / 2;
            textBoxYAxisLabel.Width = width / 2;
        }

        public AnalyticsCardDetails CardDetails { get; set; }

        protected override void RefreshView()
        {
            base.RefreshView();
            // The flag makes every TextChanged handler return early while the stored values are
            // copied in, so none of them is validated again or written back.
            _ModifiedByRefresh = true;
            textBoxTitle.Text = CurrentInstance.PlotProperties.Title;
            textBoxSubtitle.Text = CurrentInstance.PlotProperties.Subtitle;
            // Stored <br> tags become CRLF so the note shows as separate lines.
            textBoxNote.Text = FilterNote(CurrentInstance.PlotProperties.Note, "<br>", "\r\n");
            textBoxXAxisLabel.Text = CurrentInstance.PlotProperties.XAxisLabel;
            textBoxYAxisLabel.Text = CurrentInstance.PlotProperties.YAxisLabel;
            // Each axis box is enabled only when the plot has labels on that axis.
            textBoxXAxisLabel.IsEnabled = CurrentInstance.PlotProperties.HasXLabels;
            textBoxYAxisLabel.IsEnabled = CurrentInstance.PlotProperties.HasYLabels;
            _ModifiedByRefresh = false;
        }

        /// <summary>
        /// Replaces every occurrence; used both ways, &lt;br&gt; to CRLF for display and CRLF to
        /// &lt;br&gt; for storage.
        /// </summary>
        private string FilterNote(string note, string from, string to)
        {
            return note.Replace(from, to);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }

        #region Title and Label Rendering

        /// <summary>
        /// Validates the text already in the box; on failure it puts restorevalue back under the
        /// refresh flag, so the restore does not run this check again through TextChanged, and
        /// returns false so the caller stores nothing.
        /// </summary>
        private bool checkforSpecialChar(TextBox T, string restorevalue, bool paragraph = false)
        {
            if (!validateString(T.Text, T, paragraph))
            {
                _ModifiedByRefresh = true;
                T.Text = restorevalue;
                _ModifiedByRefresh = false;
                return false;
            }
            else
                return true;
        }

        private bool checkforSpecialChar(TextBox textbox, char input, bool paragraph = false)
        {
            // Backspace is always accepted.
            if (input == '\b')
            {
                return true;
            }
            var text = textbox.Text;
            string textToValidate;
            // A selection holding only whitespace counts as no selection; without one, the key is
            // checked as added at the end, so "Sales" plus 'q' is checked as "Salesq".
            if (!string.IsNullOrWhiteSpace(textbox.SelectedText))
                textToValidate = ReplaceSelectedText(text, input, textbox);
            else
                textToValidate = text + input;
            return (validateString(textToValidate, textbox, paragraph));
        
        }

        /// <summary>
        /// Builds the text the box would hold once the typed char replaces the selection: for
        /// "abcdef" with start 1 and length 2, the end is 3, the remainder 3, and the result is "a"
        /// + input + "def". If a Substring call throws, the unchanged text is returned.
        /// </summary>
        private string ReplaceSelectedText(string text, char input, TextBox textbox)
        {
            int SelectionStart = textbox.SelectionStart;
            int SelectedTextEnd = textbox.SelectionStart + textbox.SelectionLength;
            int RemainingLength = textbox.Text.Length - SelectedTextEnd;
            try
            {
                return text.Substring(0, SelectionStart) + input + text.Substring(SelectedTextEnd, RemainingLength);
            }
            catch (Exception)
            {
            }
            return text;
        }

        /// <summary>
        /// The limit is 30 characters, or 150 for the note. Only letters, digits, apostrophes and
        /// spaces are allowed, plus line breaks in the note. Any other character makes the
        /// stripped copy shorter than the input, and that difference is what the check detects.
        /// On failure, the box's tooltip holds the message.
        /// </summary>
        private bool validateString(string str,TextBox textbox, bool paragraph)
        {
            int size = 30;

            if (paragraph)
                size = 150;

            // Show duration is in milliseconds.
            int duration = 1000;
            ToolTip toolTip = textbox.ToolTip as ToolTip ?? new ToolTip();
            // Line breaks are removed only for the character check; the length check uses the full
            // text, where each CRLF counts as two characters.
            string plain = paragraph ? str.Replace("\r\n", string.Empty) : str;
            
            if (str.Length > size)
            {
                textbox.ToolTip = string.Format(Messages.TextCannotBeMoreThan0Long.Text, size);
                ToolTipService.SetShowDuration(toolTip, duration);
                ToolTipService.SetIsEnabled(textbox, true);
                return false;
            }
         
            else if (plain.Length != Regex.Replace(plain, "[^a-zA-Z0-9' ]+", string.Empty).Length)
            {
                textbox.ToolTip = Messages.TextCannotContainSpecialCharacters.Text;
                ToolTipService.SetShowDuration(toolTip, duration);
                ToolTipService.SetIsEnabled(textbox, true);
                return false;
            }

            return true;
        }

        private void TextBoxYAxisLabel_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The stored Y label is the value put back if the new text fails.
            if (!checkforSpecialChar((TextBox)sender, CurrentInstance.PlotProperties.YAxisLabel)) return;
            CurrentInstance.PlotProperties.YAxisLabel = textBoxYAxisLabel.Text;
        }

        private void TextBoxYAxisLabel_KeyPress(object sender, KeyEventArgs e)
        {
            validateKeyPress(sender, e, false);
        }

        private void TextBoxXAxisLabel_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (!checkforSpecialChar((TextBox)sender, CurrentInstance.PlotProperties.XAxisLabel)) return;
            CurrentInstance.PlotProperties.XAxisLabel = textBoxXAxisLabel.Text;
        }

        private void TextBoxXAxisLabel_KeyPress(object sender, KeyEventArgs e)
        {
            validateKeyPress(sender, e, false);
        }

        private void TextBoxNote_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The restore value is the stored note in its CRLF form, and accepted text is stored
            // with CRLF turned back into <br>.
            if (!checkforSpecialChar((TextBox)sender, FilterNote(CurrentInstance.PlotProperties.Note, "<br>", "\r\n"), true)) return;
            CurrentInstance.PlotProperties.Note = FilterNote(textBoxNote.Text, "\r\n", "<br>");
        }

        private void TextBoxNote_KeyPress(object sender, KeyEventArgs e)
        {
            validateKeyPress(sender, e, true);
        }

        private void TextBoxSubtitle_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (!checkforSpecialChar((TextBox)sender, CurrentInstance.PlotProperties.Subtitle)) return;
            CurrentInstance.PlotProperties.Subtitle = textBoxSubtitle.Text;
        }

        private void TextBoxSubtitle_KeyPress(object sender, KeyEventArgs e)
        {
            validateKeyPress(sender, e, false);
        }

        private void TextBoxTitle_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            if (!checkforSpecialChar((TextBox)sender, CurrentInstance.PlotProperties.Title)) return;
            // A blank title is stored as the plot type's name from the PlotType enum, while the
            // box keeps the blank text.
            CurrentInstance.PlotProperties.Title = string.IsNullOrWhiteSpace(textBoxTitle.Text) ? Enum.GetName(typeof(PlotType), CurrentInstance.PlotProperties.plotType) : textBoxTitle.Text;
        }

        private void TextBoxTitle_KeyPress(object sender, KeyEventArgs e)
        {
            validateKeyPress(sender, e, false);
        }

        private void validateKeyPress(object sender, KeyEventArgs e, bool para)
        {
            // Enter is swallowed in every box, the note included, so no box gets a line break from
            // the Enter key.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
                return;
            }
            char typed = KeyToChar(e.Key);
            // Keys that KeyToChar cannot map come back as '\0', a control character, so they pass
            // here and are left to the TextChanged check.
            if (!char.IsControl(typed) && !checkforSpecialChar((TextBox)sender, typed, para))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Maps letter, digit, number-pad and space keys to a character, with letters always
        /// lowercase; the check looks only at length and character class, so case does not change
        /// its result. Key.D7 gives '7' and Key.NumPad3 gives '3'; every other key gives '\0'.
        /// </summary>
        private static char KeyToChar(Key key)
        {
            if (key >= Key.A && key <= Key.Z) return (char)('a' + (key - Key.A));
            if (key >= Key.D0 && key <= Key.D9) return (char)('0' + (key - Key.D0));
            if (key >= Key.NumPad0 && key <= Key.NumPad9) return (char)('0' + (key - Key.NumPad0));
            if (key == Key.Space) return ' ';
            return '\0';
        }
        #endregion
    }
}
