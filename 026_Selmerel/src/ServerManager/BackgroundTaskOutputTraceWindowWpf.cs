/*
 * Shows trace output for one category as colored lines in a rich text box and relays clicks from
 * it. AppendText picks a color from the severity and adds one CRLF-terminated line, while Clear
 * empties the document's blocks. Clicking a link hands its target to FileOpenHandlerWPF, which
 * extracts a file path and opens it under a wait cursor. Left-button presses on the text box are
 * re-raised as the RightMouseClick event with this control as sender.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using Selmerel.Core;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;

namespace Selmerel.ServerManager
{
    public partial class BackgroundTaskOutputTraceWindowWpf : BaseUserControlWPF
    {
        public BackgroundTaskOutputTraceWindowWpf()
        {
            InitializeComponent();
            textBoxTracerWindow.MouseLeftButtonDown += TextBoxTracerWindow_MouseClick;
            textBoxTracerWindow.LinkClicked += TextBoxTracerWindow_LinkClicked;
        }

        private void TextBoxTracerWindow_LinkClicked(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                var fileOpener = new FileOpenHandlerWPF(this);
                var path = fileOpener.ExtractFilePath(e.Target);

                // The wait cursor is set only after path extraction succeeds, so a failing
                // extraction never shows it; finally clears the override either way.
                Mouse.OverrideCursor = Cursors.Wait;
                fileOpener.OpenFile(path);
            }
            catch
            {
                //file path was not valid, we end here
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }

        void TextBoxTracerWindow_MouseClick(object sender, MouseButtonEventArgs e)
        {
            // Replaces the sender with this control, so subscribers see the trace window rather
            // than the inner text box.
            OnRightMouseClick(this, e);
        }

        protected virtual void OnRightMouseClick(object sender, MouseButtonEventArgs e)
        {
            if(RightMouseClick != null)
                RightMouseClick(sender, e);
        }

        public event EventHandler<MouseButtonEventArgs> RightMouseClick;

        public string Category { get; set; }

        /// <summary>
        /// Chains to the parameterless constructor so the text box handlers are wired before
        /// Category is set.
        /// </summary>
        public BackgroundTaskOutputTraceWindowWpf(string category) : this()
        {
            Category = category;
        }

        public void AppendText(string text, TraceSeverity severity)
        {
            switch (severity)
            {
                case TraceSeverity.Debug:
                    // Each case appends the text plus CRLF as one line; only the color differs by
                    // severity.
                    textBoxTracerWindow.AppendText(text + "\r\n", Colors.Blue);
                    break;
                case TraceSeverity.Info:
                    textBoxTracerWindow.AppendText(text + "\r\n", Colors.Green);
                    break;
                case TraceSeverity.Warning:
                    textBoxTracerWindow.AppendText(text + "\r\n", Colors.Orange);
                    break;
                case TraceSeverity.Error:
                    textBoxTracerWindow.AppendText(text + "\r\n", Colors.Red);
                    break;
                // Any TraceSeverity value other than the four listed is written in black.
                default:
                    textBoxTracerWindow.AppendText(text + "\r\n", Colors.Black);
                    break;
            }
        }

        public void Clear()
        {
            textBoxTracerWindow.Document.Blocks.Clear();
        }

        private void ScrollToBottom()
        {
            textBoxTracerWindow.ScrollToEnd();
        }
    }
}
