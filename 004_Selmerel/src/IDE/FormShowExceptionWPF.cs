/*
 * Shows an error dialog for an exception, an ErrorInfo or a plain message. Static helpers build
 * the window, place it over a loaded owner or at the centre of the screen, and run ShowDialog
 * between calls that raise and lower a shared static count of open dialogs. Setting Exception or
 * ErrorInfo copies its message into the text box and reveals the detail icon, and ErrorInfo also
 * reveals the e-mail icon. Buttons record a MessageBoxResult, and the detail icon sets
 * DialogResult true with Yes, which makes the helper open FormShowExceptionDetailWPF after the
 * dialog has closed. In fatal mode, Continue and Quit replace the OK button.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core.Support;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.UserInterface;
using MenuItem = QuaneniaSoftware.Windows.Controls.Ribbon.Controls.MenuItem;

namespace Selmerel.IDE
{
    public partial class FormShowExceptionWPF : BaseWindowWpf
    {
        /// <summary>
        /// Number of dialogs of this class now inside ShowDialog, changed only through Interlocked
        /// by the static helpers; each helper raises it just before ShowDialog and lowers it in a
        /// finally block, so a thrown exception still brings it back down.
        /// </summary>
        private static int _modalDialogCount;

        private string _Caption;
        private ErrorInfo _ErrorInfo;
        private Exception _Exception;
        private bool _FatalError;
        private string _Message;

        /// <summary>
        /// Sets the three button captions from localized resources after the base class has
        /// localized its own strings.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            OkButton.Content = Localizable.Controls.FormShowException_bitmapButtonOK_Text;
            QuitButton.Content = Localizable.Controls.FormShowException_bitmapButtonQuit_Text;
            ContinueButton.Content = Localizable.Controls.FormShowException_bitmapButtonContinue_Text;
        }

        /// <summary>
        /// The detail and e-mail icons start hidden and appear only when a non-null Exception or
        /// ErrorInfo is assigned; FatalError is still false here, so ShowHideButtons shows OK and
        /// collapses Continue and Quit.
        /// </summary>
        public FormShowExceptionWPF()
        {
            InitializeComponent();
            imageCopyToClipboard.Source = IconManager.GetIcon(Localizable.Images.CopyToClipBoard);
            imageSendEmail.Source = IconManager.GetIcon(Localizable.Images.PictureBoxSendEmail);
            imageShowDetail.Source = IconManager.GetIcon(Localizable.Images.PictureBoxShowDetails);
            pictureBoxShowDetail.Visibility = Visibility.Hidden;
            pictureBoxSendEmail.Visibility = Visibility.Hidden;
            pictureBoxCopyToClipBoard.ToolTip = Localizable.Strings.CopyToClipboard;
            pictureBoxSendEmail.ToolTip = Localizable.Strings.SendEmail;
            pictureBoxShowDetail.ToolTip = Localizable.Strings.ShowDetails;
            ShowHideButtons();
        }

        /// <summary>
        /// Rewrites the text box from _Message, so assigning a null Exception or ErrorInfo leaves
        /// the previous message on screen.
        /// </summary>
        private void RefreshView()
        {
            // remove any old text
            richTextBox.Text = string.Empty;
            richTextBox.Text = _Message;
        }

        /// <summary>
        /// Exactly one button set is visible, OK when not fatal or Continue and Quit when fatal,
        /// and focus goes to OK or, in fatal mode, to Quit.
        /// </summary>
        private void ShowHideButtons()
        {
            OkButton.Visibility = !FatalError ? Visibility.Visible : Visibility.Collapsed;
            ContinueButton.Visibility = QuitButton.Visibility = FatalError ? Visibility.Visible : Visibility.Collapsed;
            if (OkButton.Visibility == Visibility.Visible)
            {
                OkButton.Focus();
            }
            else
            {
                QuitButton.Focus();
            }
        }

        /// <summary>
        /// True while at least one helper is between BeginModalDialog and EndModalDialog.
        /// </summary>
        public static bool IsAnyModalDialogShowing => _modalDialogCount > 0;

        private static void BeginModalDialog()
        {
            Interlocked.Increment(ref _modalDialogCount);
        }

        private static void EndModalDialog()
        {
            Interlocked.Decrement(ref _modalDialogCount);
        }


        /// <summary>
        /// The link shows when either the assigned ErrorInfo or the ErrorInfo inside a CPException
        /// is flagged as an API exception, and is collapsed otherwise.
        /// </summary>
        private void ShowHideAPIExceptionLink()
        {
            linkLabelApiError.Visibility = IsApiError || IsApiException ? Visibility.Visible : Visibility.Collapsed;
        }

        private bool IsApiError => ErrorInfo?.IsAPIException == true;
        private bool IsApiException => (Exception as CPException)?.ErrorInfo?.IsAPIException == true;

        /// <summary>
        /// A non-null exception replaces _Message with its Message and reveals the detail icon but
        /// not the e-mail icon; an initializer that sets Message after Exception overwrites that
        /// text with the caller's message.
        /// </summary>
        [Browsable(false)]
        private Exception Exception
        {
            get
            {
                return _Exception;
            }
            set
            {
                _Exception = value;
                if (value != null)
                {
                    _Message = value.Message;
                    pictureBoxShowDetail.Visibility = Visibility.Visible;
                    ShowHideAPIExceptionLink();
                }
                RefreshView();
            }
        }

        /// <summary>
        /// Works like Exception but also reveals the e-mail icon, since PictureBoxSendEmail_Click
        /// sends this ErrorInfo.
        /// </summary>
        [Browsable(false)]
        private ErrorInfo ErrorInfo
        {
            get
            {
                return _ErrorInfo;
            }
            set
            {
                _ErrorInfo = value;
                if (value != null)
                {
                    _Message = value.Message;
                    pictureBoxShowDetail.Visibility = Visibility.Visible;
                    pictureBoxSendEmail.Visibility = Visibility.Visible;
                    ShowHideAPIExceptionLink();
                }
                RefreshView();
            }
        }

        /// <summary>
        /// Title is computed at set time, so IgnoreVersion must already be set; with IgnoreVersion
        /// false, a caption of "Error" becomes "Error v." followed by the GetVersionInfo text, and
        /// a null caption gives " v." followed by that text.
        /// </summary>
        [Browsable(false)]
        public string Caption
        {
            get
            {
                return _Caption;
            }

            set
            {
                _Caption = value;
                Title = IgnoreVersion ? _Caption ?? "" : _Caption + " v." + ErrorInfo.GetVersionInfo();
            }
        }

        /// <summary>
        /// Writes straight to the text box without RefreshView and leaves the icons as they are.
        /// </summary>
        [Browsable(false)]
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
                richTextBox.Text = _Message;
            }
        }

        /// <summary>
        /// Setting it re-runs ShowHideButtons, so the visible buttons follow the flag.
        /// </summary>
        private bool FatalError
        {
            get
            {
                return _FatalError;
            }

            set
            {
                _FatalError = value;
                ShowHideButtons();
            }
        }

        /// <summary>
        /// Outcome read by the static helpers after ShowDialog: OK, Cancel for Quit, None for
        /// Continue or the untouched default, or Yes for the detail icon.
        /// </summary>
        public MessageBoxResult MessageBoxResult { get; set; }

        /// <summary>
        /// Only affects the title if it is set before Caption, as the message-only ShowException
        /// initializer does.
        /// </summary>
        private bool IgnoreVersion { get; set; }


        /// <summary>
        /// Dispatcher.Invoke runs the copy synchronously on the application's UI thread.
        /// </summary>
        private void PictureBoxCopyToClipBoard_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(ShowClipboard);
        }

        /// <summary>
        /// Copies the richest source present: the exception first, then ErrorInfo, then the bare
        /// message; when all three are null nothing is copied.
        /// </summary>
        private void ShowClipboard()
        {
            if (_Exception != null)
                FormShowExceptionDetailWPF.CopytoClipBoard(this, _Exception);
            else if (_ErrorInfo != null)
                FormShowExceptionDetailWPF.CopytoClipBoard(this, _ErrorInfo);
            else if (_Message != null)
                FormShowExceptionDetailWPF.CopytoClipBoard(this, _Message);
        }

        /// <summary>
        /// Setting DialogResult on a window shown with ShowDialog closes it, and the helper then
        /// sees true with Yes and opens the detail window; with neither source set, a notice
        /// appears and the dialog stays open.
        /// </summary>
        private void PictureBoxShowDetail_Click(object sender, RoutedEventArgs e)
        {
            if (_Exception != null || _ErrorInfo != null)
            {
                DialogResult = true;
                MessageBoxResult = MessageBoxResult.Yes;
            }
            else
            {
                InfoBoxWPF.Show(Localizable.Messages.ExceptionDetailsNotFound.Text);
            }
        }

        /// <summary>
        /// Any failure while sending, not only a missing mail client, is reported with the
        /// no-default-email-client message.
        /// </summary>
        private void PictureBoxSendEmail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new Support().EmailToSelmerel(_ErrorInfo);
            }
            catch
            {
                InfoBoxWPF.ShowError(Localizable.Messages.NoDefaultEmailClient.Text);
            }
        }

        /// <summary>
        /// DialogResult is left unset, so the helpers never open details after OK.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult = MessageBoxResult.OK;
            Close();
        }

        /// <summary>
        /// DialogResult is true but the result is None, so the helpers' Yes check fails and no
        /// details open; ShowFatalException returns None.
        /// </summary>
        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            MessageBoxResult = MessageBoxResult.None;
            Close();
        }

        /// <summary>
        /// Quit reports Cancel with DialogResult false, which ShowFatalException returns to its
        /// caller.
        /// </summary>
        private void QuitButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            MessageBoxResult = MessageBoxResult.Cancel;
            Close();
        }

        public static void ShowException(Exception ex, Window owner = null)
        {
            ShowException(ex, Localizable.Strings.Error, owner);
        }

        public static void ShowException(Exception ex, string caption, Window owner = null)
        {
            ShowException(owner, ex, caption);
        }

        /// <summary>
        /// Shows Continue and Quit and returns the choice: None for Continue, Cancel for Quit, or
        /// Yes after the details were shown.
        /// </summary>
        public static MessageBoxResult ShowFatalException(Exception ex, string caption, Window owner = null)
        {
            return ShowException(owner, ex, caption, true);
        }

        /// <summary>
        /// FatalError is set before display so the right buttons show, and an owner that isn't
        /// loaded is ignored in favour of screen centring; Exception is assigned before Caption and
        /// IgnoreVersion stays false, so the title carries the version suffix.
        /// </summary>
        public static MessageBoxResult ShowException(Window owner, Exception ex, string caption, bool fatal = false)
        {
            FormShowExceptionWPF f = new FormShowExceptionWPF();
            f.FatalError = fatal;

            if (owner != null && owner.IsLoaded)
            {
                f.Owner = owner;
                f.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                f.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            f.Exception = ex;
            f.Caption = caption;

            // The count covers ShowDialog and any detail window opened afterwards, and the finally
            // block lowers it even if either throws.
            BeginModalDialog();
            try
            {
                f.ShowDialog();

                // Only the detail icon produces true with Yes, so the detail window opens only
                // after this dialog has closed.
                if (f.DialogResult == true)
                {
                    if (f.MessageBoxResult == MessageBoxResult.Yes)
                    {
                        FormShowExceptionDetailWPF.ShowExceptionDetail(owner, ex);
                    }
                }

                return f.MessageBoxResult;
            }
            finally
            {
                EndModalDialog();
            }
        }

        /// <summary>
        /// Caption is never assigned here, so the window keeps its default title and gets no
        /// version suffix.
        /// </summary>
        public static void ShowErrorInfo(Window owner, ErrorInfo errorInfo)
        {
            FormShowExceptionWPF f = new FormShowExceptionWPF();

            if (owner != null && owner.IsLoaded)
            {
                f.Owner = owner;
                f.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                f.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            f.ErrorInfo = errorInfo;

            BeginModalDialog();
            try
            {
                f.ShowDialog(); 
                if (f.DialogResult == true)
                {
                    if (f.MessageBoxResult == MessageBoxResult.Yes)
                    {
                        FormShowExceptionDetailWPF.ShowErrorInfo(owner,errorInfo);
                    }
                }
            }
            finally
            {
                EndModalDialog();
            }
        }

        public static void ShowException(string message)
        {
            ShowException(message, Localizable.Strings.Caption);
        }

        /// <summary>
        /// IgnoreVersion is set before Caption in the initializer so the title can omit the
        /// version; the dialog is screen-centred and topmost, and it has no detail icon because
        /// neither Exception nor ErrorInfo is set.
        /// </summary>
        public static void ShowException(string message, string caption, bool ignoreVersion = false, Window owner = null)
        {
            FormShowExceptionWPF f = new FormShowExceptionWPF
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Message = message,
                IgnoreVersion = ignoreVersion,
                Caption = caption
            };

            f.Topmost = true; // Force on top of any screen...

            BeginModalDialog();
            try
            {
                f.ShowDialog();
            }
            finally
            {
                EndModalDialog();
            }
        }

        public static void ShowException(Exception ex, string message, string caption)
        {
            ShowException(null, ex, message, caption);
        }

        /// <summary>
        /// The initializer sets Exception and then Message, so the text box shows the given message
        /// while the clipboard copy and details still use the exception.
        /// </summary>
        public static void ShowException(Window owner, Exception ex, string message, string caption)
        {
            FormShowExceptionWPF f = new FormShowExceptionWPF
            {
                Exception = ex,
                Message = message,
                Caption = caption
            };

            if (owner != null && owner.IsLoaded)
            {
                f.Owner = owner;
                f.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                f.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            BeginModalDialog();
            try
            {
                f.ShowDialog(); 

                if (f.DialogResult == true)
                {
                    if (f.MessageBoxResult == MessageBoxResult.Yes)
                    {
                        // The detail window is opened without an owner, although the dialog itself
                        // may have one.
                        FormShowExceptionDetailWPF.ShowExceptionDetail(ex);
                    }
                }
            }
            finally
            {
                EndModalDialog();
            }
        }

        /// <summary>
        /// Any exception thrown while building or showing either dialog is caught and shown through
        /// InfoBoxWPF instead of reaching the caller.
        /// </summary>
        public static void ShowErrorInfo(ErrorInfo errorInfo, string caption, Window owner = null)
        {
            try
            {
                FormShowExceptionWPF f = new FormShowExceptionWPF();

                if (owner != null && owner.IsLoaded)
                {
                    f.Owner = owner;
                    f.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    f.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }

                f.ErrorInfo = errorInfo;
                f.Caption = caption;

                BeginModalDialog();
                try
                {
                    f.ShowDialog();

                    if (f.DialogResult == true)
                    {
                        if (f.MessageBoxResult == MessageBoxResult.Yes)
                        {
                            FormShowExceptionDetailWPF.ShowErrorInfo(owner, errorInfo);
                        }
                    }
                }
                finally
                {
                    EndModalDialog();
                }
            }
            catch (Exception updateError)
            {
                InfoBoxWPF.ShowError(updateError);
            }
        }

        /// <summary>
        /// Opens details for this dialog's ErrorInfo with the dialog as owner; when only an
        /// exception is assigned, the click does nothing.
        /// </summary>
        private void linkLabelApiError_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ErrorInfo != null)
            {
                FormShowExceptionDetailWPF.ShowErrorInfo(ErrorInfo, true, this);
            }
        }
        /// <summary>
        /// Both the maximize and minimise buttons are turned off for this dialog.
        /// </summary>
        public override bool ShowMaximizeButton
        {
            get
            {
                return false;
            }
        }

        public override bool ShowMinimiseButton
        {
            get
            {
                return false;
            }
        }
    }
}
