using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferControls.Utilities
{
    /// <summary>
    /// Interaction logic for FormShowProgressWPF.xaml
    /// </summary>
    public partial class FormShowProgressWPF
    {
        #region Constructors

        /// <summary>
        /// CloseFormRequested is static. It is unsubscribed on Unloaded so that later requests do
        /// not reach windows that are already closed.
        /// </summary>
        public FormShowProgressWPF()
        {
            InitializeComponent();
            ProgressFormClosingEventController.CloseFormRequested += CloseForm;
            Unloaded += FormShowProgressWPF_Unloaded;
            Icon = IconManager.GetIcon(Images.AIProgressWindowIcon);
        }

        /// <summary>
        /// Handles the Unloaded event of the FormShowProgressWPF control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void FormShowProgressWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            ProgressFormClosingEventController.CloseFormRequested -= CloseForm;
        }
        
        /// <summary>
        /// Closes the form.
        /// </summary>
        private void CloseForm()
        {
            // CloseFormRequested may be raised off the UI thread.
            this.InvokeOnUiThreadIfRequired(() =>
                                                   {
                                                       Close();
                                                   });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the bar.
        /// </summary>
        /// <value>The bar.</value>
        public ProgressBar Bar => progressBar;

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public string Status
        {
            get => _Status;
            // The setter writes the label directly, so it must run on the UI thread.
            set
            {
                _Status = value;
                labelMessage.Text = value;
            }
        }
        private string _Status;

        public Button ButtonCancel => buttonCancel;

        #endregion

        #region Delegates
        
        private delegate void UpdateProgressBarDelegate(string status, int progress);

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [cancel button clicked].
        /// </summary>
        public event EventHandler<EventArgs> Canceled;

        /// <summary>
        /// Handles the Click event of the ButtonCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Canceled?.Invoke(this, e);
        }

        #endregion
        /// <summary>
        /// Shows the form.
        /// </summary>
        /// <param name="message">The message.</param>
        public void ShowForm(string message)
        {
            // Show is non-modal and returns at once.
            Status = message;
            Show();
        }

        /// <summary>
        /// Updates the progress bar.
        /// </summary>
        /// <param name="status">The status.</param>
        public void UpdateProgressBar(string status)
        {
            // This overload does no dispatching, so it must be called on the UI thread. It leaves
            // Status and the bar value unchanged.
            labelMessage.Text = status;
            labelMessage.Refresh();
        }

        /// <summary>
        /// Updates the progress bar.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="progress">The progress.</param>
        public void UpdateProgressBar(string status, int progress)
        {
            // Invoke blocks the calling thread until the UI has applied the update.
            if (Dispatcher.CheckAccess())
            {
                PerformUpdateProgressBar(status, progress);
                return;
            }

            Dispatcher.Invoke(() => PerformUpdateProgressBar(status, progress));
        }

        /// <summary>
        /// Performs the update progress bar.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <param name="progress">The progress.</param>
        private void PerformUpdateProgressBar(string status, int progress)
        {
            labelMessage.Text = status;
            // The bar range is 0 to 100, and WPF coerces values outside it, so 150 shows as 100.
            Bar.Value = progress;
        }

        /// <summary>
        /// Sets the done.
        /// </summary>
        public void SetDone()
        {
            if (Dispatcher.CheckAccess())
            {
                PerformSetDone();
                return;
            }

            Dispatcher.Invoke(PerformSetDone);
        }

        /// <summary>
        /// Performs the set done.
        /// </summary>
        private void PerformSetDone()
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog. After
            // a plain Show, as in ShowForm, WPF throws InvalidOperationException, which is ignored
            // so that the window still closes.
            try
            {
                DialogResult = true;
            }
            catch (InvalidOperationException)
            {
            }
            Close();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // This default text is replaced by the message passed to ShowForm.
            labelMessage.Text = Messages.PleasewaitwhileSelmerelNorthStarworksonyourtasks.Text;
            buttonCancel.Content = Localizable.Controls.CancelButton_Text;
        }
    }
}
