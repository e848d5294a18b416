/*
 * A progress window without a close button that shows a status line, closes as done or cancelled,
 * and can signal an optional CancellationTokenSource on cancel. SetLoadingText and SetDone can be
 * called from worker threads, because they run their work synchronously on the window's
 * Dispatcher. IsClosed follows the window's lifetime: Loaded clears it and Closed sets it.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.BaseControls.Progress
{
    /// <summary>
    /// Interaction logic for FormShowProgressTextWPF.xaml
    /// </summary>
    public partial class FormShowProgressTextWPF : BaseWindowWpf, IShowProgressForm
    {
        public bool IsClosed { get; set; }

        public override bool ShowCloseButton
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// May be null, in which case Cancel only closes the window and signals no one.
        /// </summary>
        private readonly CancellationTokenSource CancellationToken;
        
        public FormShowProgressTextWPF(CancellationTokenSource token = null)
        {
            InitializeComponent();
            CancellationToken = token;
            Closed += FormShowProgressTextWPF_Closed;
            Loaded += FormShowProgressTextWPF_Loaded;
            Unloaded += FormShowProgressTextWPF_Unloaded;
        }

        private void FormShowProgressTextWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            Closed -= FormShowProgressTextWPF_Closed;
        }

        private void FormShowProgressTextWPF_Loaded(object sender, RoutedEventArgs e)
        {
            BringIntoView();
            IsClosed = false;
        }

        private void FormShowProgressTextWPF_Closed(object sender, EventArgs e)
        {
            IsClosed = true;
        }

        public void SetLoadingText(string text)
        {
            // Dispatcher.Invoke blocks the calling worker until the label is updated. A call
            // already on the UI thread runs directly and skips the round trip.
            if (this.Dispatcher.CheckAccess())
            {
                PerformSetLoadingText(text);
            }
            else
            {
                // Execute the PerformSetLoadingText method on the UI thread
                this.Dispatcher.Invoke(() => PerformSetLoadingText(text));
            }
        }

        private void PerformSetLoadingText(string text)
        {
            // Update the labelLoading.Text property
            this.labelLoading.Text = text;
        }
        public void SetDone()
        {
            if (this.Dispatcher.CheckAccess())
            {
                // Directly call PerformSetDone() if already on the UI thread
                PerformSetDone();
            }
            else
            {
                // Invoke PerformSetDone() on the UI thread
                this.Dispatcher.Invoke(() => PerformSetDone());
            }
        }


        /// <summary>
        /// Unlike SetLoadingText and SetDone, this does not go through the Dispatcher, so it must
        /// be called on the window's UI thread.
        /// </summary>
        public void Cancel()
        {
            try
            {
                // The token is cancelled first so the worker sees the cancellation even if setting
                // DialogResult below fails.
                if (CancellationToken != null)
                {
                    CancellationToken.Cancel();
                }

                // Setting DialogResult throws InvalidOperationException when the window was not
                // opened with ShowDialog. The catch lets Close still run for a modeless window.
                DialogResult = false;
            }
            catch (InvalidOperationException)
            {
            }

            Close();
        }
        
        private void PerformSetDone()
        {
            try
            {
                // A value of true reports completion to a ShowDialog caller, while Cancel uses
                // false.
                DialogResult = true;
            }
            catch (InvalidOperationException)
            {
            }

            Close();
        }
        
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            // Runs after the base localisation, so these two strings replace anything it may have
            // assigned to them.
            this.buttonCancel.Content = Localizable.Controls.CancelButton_Text;
            Title = Localizable.Controls.Progress;
        }
    }
}
