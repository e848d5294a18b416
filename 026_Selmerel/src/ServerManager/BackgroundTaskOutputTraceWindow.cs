/*
 * A single output pane: a read-only rich text box that collects the lines for one Category.
 * AppendText adds each line followed by a CRLF and then sends a scroll-to-bottom window message,
 * so the newest line stays in view. Right-button clicks on the text box are raised again as
 * RightMouseClick with this pane as the sender, and the hosting control shows its popup menu in
 * response.
 */
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public partial class BackgroundTaskOutputTraceWindow : BaseUserControl
    {
        public string Category { get; set; }

        public event EventHandler<MouseEventArgs> RightMouseClick;

        public BackgroundTaskOutputTraceWindow()
        {
            InitializeComponent();

            textBoxTracerWindow.MouseClick += TextBoxTracerWindow_MouseClick;
        }

        private void TextBoxTracerWindow_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                OnRightMouseClick(this, e);
            }
        }

        protected virtual void OnRightMouseClick(object sender, MouseEventArgs e)
        {
            RightMouseClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Chaining to the parameterless constructor builds the controls and wires the click
        /// handler before the category is set.
        /// </summary>
        public BackgroundTaskOutputTraceWindow(string category)
            : this()
        {
            Category = category;
        }

        public void AppendText(string text)
        {
            textBoxTracerWindow.AppendText(text + "\r\n");
            ScrollToBottom();
        }

        public void Clear()
        {
            textBoxTracerWindow.Clear();
        }

        private void ScrollToBottom()
        {
            // The handle is narrowed to int to fit the declared signature, and the return value is
            // discarded. WM_VSCROLL with SB_BOTTOM scrolls the box to its last line.
            _ = SendMessage(textBoxTracerWindow.Handle.ToInt32(), WM_VSCROLL, SB_BOTTOM, 0);
        }

        [DllImport("user32.dll")]
        public static extern int SendMessage(int hWnd, // handle to destination window
                                             int Msg, // message
                                             int wParam, // first message parameter
                                             int lParam // second message parameter
                                            );

        private const int WM_VSCROLL = 0x115;
        private const int SB_BOTTOM = 7;
    }
}
