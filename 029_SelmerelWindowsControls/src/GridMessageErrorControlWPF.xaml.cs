/*
 * Displays an ErrorInfo as a message plus a collapsible stack-trace box. Assigning AtlErrorInfo
 * writes the message and, when a stack trace exists, fills the box and leaves it collapsed.
 * Clicking the stack-trace label toggles between expanded and collapsed, switching the label text
 * and showing the copy button only while expanded. Double-clicking the message copies its text to
 * the clipboard.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for GridMessageErrorControlWPF.xaml
    /// </summary>
    public partial class GridMessageErrorControlWPF : BaseUserControlWPF
    {
        private ErrorInfo _errorInfo;
        readonly int MaximumCharactersInLabel = 50;
        readonly int LineHeight = 20;
        /// <summary>
        /// Brush color for the "Stack trace:" header line written into the box.
        /// </summary>
        readonly Color HeaderColor = Color.FromRgb(35,90,146);

        public GridMessageErrorControlWPF()
        {
            InitializeComponent();
            IntializeProperties();
        }

        /// <summary>
        /// Wires the label click to the toggle and loads the error icon, copy icon and localized
        /// tooltip.
        /// </summary>
        private void IntializeProperties()
        {
            pictureBox1.Source = IconManager.GetImage(Localization.Localizable.Images.AtlGridError);
            stackTraceLabel.MouseDown += ChangeStackTracePanelStatus;
            copyAllButton.ToolTip = Localization.Localizable.Strings.CopyToClipboard;
            copyAllButton.Source = IconManager.GetImage(Localization.Localizable.Images.CopyToClipBoard);
        }

        private void MessageText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // ClickCount of two or more catches double and triple clicks; blank text is not
            // copied.
            if (e.ClickCount >= 2)
            {
                var textBlock = sender as TextBlock;
                if (textBlock != null && !string.IsNullOrWhiteSpace(textBlock.Text))
                {
                    Clipboard.SetText(textBlock.Text);
                }
            }
        }

        private void CopyAllStackTraceText(object sender, EventArgs e)
        {
            // Falls back to the message only when StackTrace is null; an empty stack trace is
            // copied as is.
            Clipboard.SetText(AtlErrorInfo?.StackTrace??AtlErrorInfo?.Message);
        }

        private void ChangeStackTracePanelStatus(object sender, EventArgs e)
        {
            ToggleStackTracePanel();
        }

        /// <summary>
        /// Uses the box's current Visibility as the state, so one click expands and the next
        /// collapses.
        /// </summary>
        private void ToggleStackTracePanel()
        {
            if (stackTraceTextBox.Visibility == Visibility.Visible)
            {
                HideStackTracePanel();
            }
            else
            {
                ShowStackTracePanel();
            }
        }

        private void HideStackTracePanel()
        {
            stackTraceTextBox.Visibility = Visibility.Collapsed;
            stackTraceLabel.Text = Localization.Localizable.Controls.ReadMore;
            copyAllButton.Visibility= Visibility.Collapsed;
        }

        private void ShowStackTracePanel()
        {
            stackTraceTextBox.Visibility = Visibility.Visible;
            copyAllButton.Visibility = Visibility.Visible;
            stackTraceLabel.Text = Localization.Localizable.Controls.ReadLess;
        }

        /// <summary>
        /// Setting this refreshes the display at once; the value must not be null because the
        /// update reads its Message and StackTrace directly.
        /// </summary>
        public ErrorInfo AtlErrorInfo
        {
            get
            {
                return _errorInfo;
            }
            set
            {
                _errorInfo = value;
                UpdateErrorMessage();
            }
        }

        private void UpdateErrorMessage()
        {
            UpdateErrorMessageText();
            UpdateStackTracePanel();
        }

        private void UpdateErrorMessageText()
        {
            MessageText.Text = AtlErrorInfo.Message;
        }

        private void UpdateStackTracePanel()
        {
            // Null, empty or whitespace-only traces collapse the box and skip filling it.
            if (IsStackTraceEmpty())
            {
                stackTraceTextBox.Visibility = Visibility.Collapsed;
                return;
            }

            SetStackTrace();
        }
        private void SetStackTrace()
        {
            // Clears first so assigning a new ErrorInfo replaces the previous trace instead of
            // appending to it.
            stackTraceTextBox.Text = "";
            AppendTextToStackTraceTextBox(Localization.Localizable.Controls.StackTrace + ": " + Environment.NewLine, new SolidColorBrush(HeaderColor));
            AppendTextToStackTraceTextBox(AtlErrorInfo.StackTrace, stackTraceTextBox.Foreground);
            stackTraceTextBox.Visibility = Visibility.Visible;
            // The box ends collapsed with the "Read more" label, so the trace stays hidden until
            // the user clicks the label.
            HideStackTracePanel();
        }
        private void AppendTextToStackTraceTextBox(string text, Brush color)
        {
            // Moving the caret to the end makes the appended text follow existing content; the
            // font size applies to the whole box.
            stackTraceTextBox.SelectionStart = stackTraceTextBox.Text.Length;
            stackTraceTextBox.SelectionLength = 0;
            stackTraceTextBox.SelectionBrush = color;
            stackTraceTextBox.FontSize = 9;
            stackTraceTextBox.AppendText(text);
        }

        private bool IsStackTraceEmpty()
        {
            return string.IsNullOrEmpty(AtlErrorInfo.StackTrace)  || string.IsNullOrWhiteSpace(AtlErrorInfo.StackTrace);
        }
    }
}
