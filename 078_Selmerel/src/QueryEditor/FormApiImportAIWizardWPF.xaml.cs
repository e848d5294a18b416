/*
 * Validates the API import control on OK, starts its asynchronous processing on the UI thread, and
 * closes the wizard. ProcessAsync returns as soon as the task is scheduled. A continuation then
 * reports cancellation with a toast and failure with an error box, while a successful run shows
 * nothing here.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class FormApiImportAIWizardWPF : OKCancelDialogFormWPF  
    {
        public FormApiImportAIWizardWPF()
        {
            InitializeComponent();
        }
        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {

            if (!apiImportControl.ValidateInput())
            {
                return;
            }

            ProcessApiSource();
        }
        private void ProcessApiSource()
        {

            try
            {
                // ProcessAsync does not wait for the import, so the Close in finally runs while
                // the import may still be going. The import's own cancellation and faults are
                // reported by the continuation.
                ProcessAsync();
            }
            catch (OperationCanceledException)
            {
                ToastNotification.ShowSuccess(Localizable.Strings.CustomConnectorsApiCallCancelled);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
            finally
            {
                Close();
            }
        }
        private void ProcessAsync()
        {
            var cancellationTokenSource = GetCancellationToken();

            // Start an async task to handle the API processing.
            var uiScheduler = TaskScheduler.FromCurrentSynchronizationContext();
            // StartNew with an async lambda returns a task of a task. Unwrap gives a task that
            // completes when ProcessApiSourceAsync completes. Both the work and the continuation
            // use the UI scheduler, so the messages are shown on the UI thread.
            Task.Factory.StartNew(async () => await apiImportControl.ProcessApiSourceAsync(cancellationTokenSource), cancellationTokenSource.Token, TaskCreationOptions.LongRunning, uiScheduler).Unwrap().ContinueWith(t =>
            {
                // A cancelled run shows a toast, a faulted run shows the innermost exception, and
                // a finished run shows nothing.
                if (t.IsCanceled)
                {
                    ToastNotification.ShowSuccess(Localizable.Strings.CustomConnectorsApiCallCancelled);
                }
                else if (t.IsFaulted)
                {
                    InfoBoxWPF.ShowError(t.Exception.GetBaseException());
                }
            }, uiScheduler);
        }

        /// <summary>
        /// A new source is made for every run, and the import control receives the whole source.
        /// </summary>
        private CancellationTokenSource GetCancellationToken()
        {
            // Create a cancellation token source.
            return new CancellationTokenSource();
        }
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // The title is set after the base localization so it replaces any title set there.
            Title = Localizable.Controls.FormApiImportWizardAI_Title;

        }
    }
}
