/*
 * Shows a modal prompt asking whether an existing file should be overwritten and reports the
 * choice as an OverwriteResult. The static Show methods construct the window, block in ShowDialog,
 * then read OverwriteResult. Each button's click handler stores its choice in that property and
 * then closes the window. Keyboard shortcuts raise the buttons' Click events. The two "to all"
 * buttons can be hidden through showAllButtons.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Selmerel.BaseControls.Exception_and_Information_Controls_WPF
{
    /// <summary>
    /// Interaction logic for OverwritePromptWPF.xaml
    /// </summary>
    public partial class OverwritePromptWPF : BaseWindowWpf
    {
        /// <summary>
        /// Starts as No, so closing the window without pressing any button makes Show return No.
        /// </summary>
        public OverwriteResult OverwriteResult { get; private set; } = OverwriteResult.No;

        /// <summary>
        /// A null owner leaves the window unowned. A null fileName shows as empty quotes, because
        /// string concatenation treats null as empty.
        /// </summary>
        public OverwritePromptWPF(Window owner = null, string fileName = null, bool showAllButtons = true)
        {
            InitializeComponent();

            if (owner != null)
            {
                this.Owner = owner;
            }

            this.SetFocusOnLoad();

            this.Title = "Overwrite?";
            this.labelMessage.Text = "File \"" + fileName + "\" already exists. Overwrite?";

            // http://stackoverflow.com/questions/1961525/hide-messageboxs-icon
            if (this.messageIcon.Source == null)
            {
                // Hidden rather than Collapsed, so the icon's layout space is kept.
                this.messageIcon.Visibility = Visibility.Hidden;
            }

            // make sure the correct buttons are hid
            this.buttonYesAll.Visibility = buttonNoAll.Visibility = showAllButtons ? Visibility.Visible : Visibility.Hidden;

            // focus on yes cause I likely want to overwrite :)
            this.buttonYes.Focus();
            KeyDown += OverwritePromptWPF_KeyDown;
        }

        public override bool ShowMaximizeButton => false;

        public override bool ShowMinimiseButton => false;

        private void SetFocusOnLoad()
        {
            // Moves keyboard focus to the window itself once it has loaded.
            Loaded += (s, e) => Keyboard.Focus(this);
        }

        /// <summary>
        /// Maps keys to buttons by raising each button's Click event, so a key press runs the same
        /// click path as a mouse click. Enter or Y chooses Yes, and N or Escape chooses No. Marking
        /// the event handled stops it travelling further, and any other key is left unhandled.
        /// </summary>
        private void OverwritePromptWPF_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Enter:
                case Key.Y:
                    buttonYes.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    e.Handled = true;
                    break;

                // A, and L below, only act while the matching "to all" button is visible. When
                // showAllButtons is false, the key is left unhandled.
                case Key.A:
                    {
                        if (buttonYesAll.Visibility == Visibility.Visible)
                        {
                            buttonYesAll.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            e.Handled = true;
                        }

                        break;
                    }

                case Key.N:
                case Key.Escape:
                    buttonNo.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    e.Handled = true;
                    break;

                case Key.L:
                    {
                        if (buttonNoAll.Visibility == Visibility.Visible)
                        {
                            buttonNoAll.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                            e.Handled = true;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Each click handler records its choice before closing. Closing ends ShowDialog, so Show
        /// can then return the stored value.
        /// </summary>
        private void buttonYes_Click(object sender, RoutedEventArgs e)
        {
            this.OverwriteResult = OverwriteResult.Yes;
            this.Close();
        }

        private void buttonYesAll_Click(object sender, RoutedEventArgs e)
        {
            this.OverwriteResult = OverwriteResult.YesToAll;
            this.Close();
        }

        private void buttonNo_Click(object sender, RoutedEventArgs e)
        {
            this.OverwriteResult = OverwriteResult.No;
            this.Close();
        }

        private void buttonNoAll_Click(object sender, RoutedEventArgs e)
        {
            this.OverwriteResult = OverwriteResult.NoToAll;
            this.Close();
        }

        /// <summary>
        /// Blocks in ShowDialog until the prompt closes, then returns the recorded choice. This
        /// overload opens an unowned window.
        /// </summary>
        public static OverwriteResult Show(string fileName, bool showAllButtons = true)
        {
            OverwritePromptWPF confirmOverwrite = new OverwritePromptWPF(null, fileName, showAllButtons);
            confirmOverwrite.ShowDialog();
            return confirmOverwrite.OverwriteResult;
        }

        /// <summary>
        /// Same flow as the overload above, but the prompt is given an owner window.
        /// </summary>
        public static OverwriteResult Show(Window owner, string fileName, bool showAllButtons = true)
        {
            OverwritePromptWPF confirmOverwrite = new OverwritePromptWPF(owner, fileName, showAllButtons);
            confirmOverwrite.ShowDialog();
            return confirmOverwrite.OverwriteResult;
        }
    }
}
