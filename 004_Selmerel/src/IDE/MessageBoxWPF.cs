/*
 * Replaces the standard message box with a themed modal window that uses three XAML buttons,
 * buttonYes, buttonNo and buttonCancel, for every button layout. The constructor sets title,
 * owner, message, visible buttons, icon and an initial result, and wires keyboard shortcuts. Each
 * static Show overload builds a window, shows it with ShowDialog and returns MessageBoxResult.
 * That property holds the initial result until a button click overwrites it and closes the window,
 * so closing by any other means returns the initial value.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IconManager = Selmerel.WindowsControls.IconManager;

namespace Selmerel.IDE
{
    /// <summary>
    /// Interaction logic for MessageBoxWPF.xaml
    /// </summary>
    public partial class MessageBoxWPF : BaseWindowWpf
    {
        /// <summary>
        /// Starts as the caller's default or a value picked from the button layout, and is replaced
        /// only by a button click.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; set; }
        public MessageBoxButton MessageBoxButton { get; set; }

        public MessageBoxWPF(Window owner = null, string message = null,
            string title = null,
            MessageBoxButton messageBoxButton = MessageBoxButton.OK, MessageBoxImage messageBoxIcon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            InitializeComponent();
            // Registers a Loaded handler that gives the window keyboard focus so the KeyDown
            // shortcuts work without a click.
            SetFocusOnLoad();
            SetObjectProperties(owner, message, title, messageBoxButton, messageBoxIcon, defaultResult);
            KeyDown += MessageBoxWPF_KeyDown;
        }

        public override bool ShowMaximizeButton => false;
        public override bool ShowMinimiseButton => false;

        private void MessageBoxWPF_KeyDown(object sender, KeyEventArgs e)
        {

            // Enter clicks buttonYes only when it is visible; in OK layouts that button reads
            // "OK", so Enter confirms.
            if (e.Key == Key.Enter)
            {
                if (buttonYes.Visibility == Visibility.Visible)
                {
                    buttonYes.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Escape)
            {
                // In the OK layout Cancel is collapsed, so Escape is left unhandled here.
                if (buttonCancel.Visibility == Visibility.Visible)
                {
                    this.buttonCancel.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.Y)
            {
                if (buttonYes.Visibility == Visibility.Visible)
                {
                    this.buttonYes.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    e.Handled = true;
                }
            }
            else if (e.Key == Key.N)
            {
                if (buttonNo.Visibility == Visibility.Visible)
                {
                    this.buttonNo.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                    e.Handled = true;
                }
            }
        }



        /// <summary>
        /// MessageBoxButton must be set before SetMessageBoxResult, which switches on that property
        /// rather than on its argument.
        /// </summary>
        private void SetObjectProperties(Window owner, string message,
            string title,
            MessageBoxButton messageBoxButton, MessageBoxImage messageBoxIcon,
            MessageBoxResult defaultResult)
        {
            // The product icon is set only when a non-blank title is given.
            if (!String.IsNullOrWhiteSpace(title))
                Icon = IconManager.GetProductIcon();

            // Title falls back from the caption to the owner's title to empty; a whitespace
            // caption is kept as is.
            Title = title ?? owner?.Title ?? String.Empty;

            if (owner != null)
            {
                Owner = owner;
                // Without an owner the window keeps its XAML start position.
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            labelMessage.Text = message;
            MessageBoxButton = messageBoxButton;
            SetRequiredButtons(messageBoxButton);
            SetMessageBoxIcon(messageBoxIcon);
            SetMessageBoxResult(defaultResult);

            SetAlignmentProperties();
        }


        private void SetAlignmentProperties()
        {
            // When JaldaLinContext.IsMac is true, the button row sizes to its content and the
            // message row takes the remaining height with the text centred.
            if (JaldaLinContext.IsMac)
            {
                ButtonHeightDefinition.Height = new GridLength(1, GridUnitType.Auto);
                MessageHeightDefinition.Height = new GridLength(1, GridUnitType.Star);
                messagePanel.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        private void SetFocusOnLoad()
        {
            this.Loaded += (s, e) =>
            {
                Keyboard.Focus(this);
            };
        }

        private void SetMessageBoxResult(MessageBoxResult defaultResult)
        {
            // An explicit default always wins, even one that none of the visible buttons could
            // produce.
            if (defaultResult != MessageBoxResult.None)
            {
                MessageBoxResult = defaultResult;
                return;
            }

            // Without a default, OK, OKCancel and YesNoCancel start at Cancel and YesNo at No; for
            // example, Show("x") closed from the title bar returns Cancel.
            switch (MessageBoxButton)
            {
                case MessageBoxButton.OK:
                case MessageBoxButton.OKCancel:
                case MessageBoxButton.YesNoCancel:
                    MessageBoxResult = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    MessageBoxResult = MessageBoxResult.No;
                    break;
                default:
                    break;
            }
        }

        private void SetRequiredButtons(MessageBoxButton button)
        {
            // YesNoCancel leaves all three buttons as the XAML defines them and moves no focus.
            switch (button)
            {
                case MessageBoxButton.OK:
                    SetOkState();
                    break;
                case MessageBoxButton.OKCancel:
                    SetOkCancelState();
                    break;
                case MessageBoxButton.YesNoCancel:
                    break;
                case MessageBoxButton.YesNo:
                    SetYesNoState();
                    break;
                default:
                    break;
            }
        }

        private void SetOkCancelState()
        {
            buttonNo.Visibility = Visibility.Collapsed;
            // buttonYes is relabelled, not replaced, so its click handler maps it back to OK.
            buttonYes.Content = "OK";
            buttonYes.Focus();
        }

        private void SetOkState()
        {
            buttonCancel.Visibility = Visibility.Collapsed;
            buttonNo.Visibility = Visibility.Collapsed;
            buttonYes.Content = "OK";
            buttonYes.Focus();
        }

        private void SetYesNoState()
        {
            buttonYes.Focus();
            buttonCancel.Visibility = Visibility.Collapsed;
        }

        private void SetMessageBoxIcon(MessageBoxImage messageBoxIcon)
        {
            // Only Question, Warning and None change the image; any other value keeps the XAML
            // source.
            switch (messageBoxIcon)
            {
                case MessageBoxImage.Question:
                    messageTextBoxIcon.Source = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.Help16);
                    break;
                case MessageBoxImage.Warning:
                    messageTextBoxIcon.Source = Selmerel.WindowsControls.IconManager.GetImage(Localizable.Images.Warning16);
                    break;
                case MessageBoxImage.None:
                    messageTextBoxIcon.Source = null;
                    break;
                default:
                    break;
            }

        }

        private void buttonYes_Click(object sender, EventArgs e)
        {
            // The same button yields OK in the OK and OKCancel layouts and Yes in every other
            // layout.
            switch (MessageBoxButton)
            {
                case MessageBoxButton.OK:
                    MessageBoxResult = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    MessageBoxResult = MessageBoxResult.OK;
                    break;
                default:
                    MessageBoxResult = MessageBoxResult.Yes;
                    break;
            }
            Close();
        }

        private void buttonNo_Click(object sender, EventArgs e)
        {
            MessageBoxResult = MessageBoxResult.No;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            MessageBoxResult = MessageBoxResult.Cancel;
            Close();
        }

        /// <summary>
        /// Each overload without an owner has no owner window, so it keeps the XAML start position
        /// and its title falls back only to the caption.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            var messageBoxWPF = new MessageBoxWPF(message: messageBoxText);
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            var messageBoxWPF = new MessageBoxWPF(message: messageBoxText, title: caption);
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            var messageBoxWPF = new MessageBoxWPF(message: messageBoxText, title: caption,
                messageBoxButton: button);
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon)
        {
            var messageBoxWPF = new MessageBoxWPF(message: messageBoxText, title: caption,
             messageBoxButton: button, messageBoxIcon: icon);
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            var messageBoxWPF = new MessageBoxWPF(message: messageBoxText, title: caption, messageBoxButton: button, messageBoxIcon: icon, defaultResult: defaultResult);

            messageBoxWPF.ShowDialog();
            return messageBoxWPF.MessageBoxResult;
        }

        /// <summary>
        /// Overloads with an owner centre on that window and use its title when no caption is
        /// given.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string messageBoxText)
        {
            var messageBoxWPF = new MessageBoxWPF(owner, messageBoxText);
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption)
        {
            var messageBoxWPF = new MessageBoxWPF(owner, messageBoxText, caption);
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button)
        {
            var messageBoxWPF = new MessageBoxWPF(owner, messageBoxText, caption, button);
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon)
        {
            var messageBoxWPF = new MessageBoxWPF(owner, messageBoxText, caption, button, icon);
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }

        public static MessageBoxResult Show(Window owner, string messageBoxText, string caption, MessageBoxButton button,
            MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            var messageBoxWPF = new MessageBoxWPF(owner, messageBoxText, caption, button, icon, defaultResult);
            // Only this overload moves focus and IsDefault; Yes and OK put them on the Yes button,
            // Cancel on Cancel, and anything else on No.
            switch (defaultResult)
            {
                case MessageBoxResult.Yes:
                case MessageBoxResult.OK:
                    messageBoxWPF.buttonYes.Focus();
                    messageBoxWPF.buttonYes.IsDefault = true;
                    break;
                case MessageBoxResult.Cancel:
                    messageBoxWPF.buttonCancel.Focus();
                    messageBoxWPF.buttonCancel.IsDefault = true;
                    break;
                default:
                    messageBoxWPF.buttonNo.Focus();
                    messageBoxWPF.buttonNo.IsDefault = true;
                    break;
            }

            // Focus and IsDefault are set before ShowDialog, replacing the focus that
            // SetRequiredButtons gave buttonYes in the constructor.
            messageBoxWPF.ShowDialog();

            return messageBoxWPF.MessageBoxResult;
        }
    }
}
