/*
 * API import dialog. On OK it runs the import chosen in the embedded control, then checks the
 * result before closing. ProcessApiSourceAsync sets ApiSets to the imported sets, or to null on
 * failure or cancellation, and a null value ends the dialog with a false result. Otherwise a
 * verifier decides whether to stay open or finish, adds security schemes to the sets and closes.
 * The import runs on a worker thread that calls back to the UI dispatcher, and a progress window
 * is shown only for Postman collections.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Markup;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.QueryEditor.Api_Browser;
using Selmerel.WindowsControls;

namespace Selmerel.QueryEditor
{
    public partial class FormApiImportWizardWPF : OKCancelDialogFormWPF, IComponentConnector
    {
        public System.Windows.MessageBoxResult MessageBoxResult { get; set; } = System.Windows.MessageBoxResult.OK;

        public FormApiImportWizardWPF()
        {
            InitializeComponent();
        }

        public List<RestApiSet> ApiSets { get; set; }
        public bool IsExistingConnection { get; set; }
        private ApiBrowserCapiVerifier _capiVerifier;

        /// <summary>
        /// The import is awaited first because ApiSets is only valid once it finishes.
        /// </summary>
        protected override async void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            await ProcessApiSourceAsync();

            if (ApiSets == null)
            {
                DialogResult = false;
                return;
            }

            InitializeVerifier();

            // A result of None keeps the dialog open with the imported sets left in place, so the
            // user can press OK again.
            MessageBoxResult = _capiVerifier.SetDialogResult(); 
            if (MessageBoxResult == System.Windows.MessageBoxResult.None) return;

            _capiVerifier.AddSecuritySchemes(ApiSets);
            DialogResult = true;
            Close();
        }

        private void InitializeVerifier()
        {
            IsExistingConnection = apiImportControl.IsExistingChecked;
            // A new verifier is built on each OK press from the current ApiSets and the
            // existing-connection checkbox.
            _capiVerifier = new ApiBrowserCapiVerifier
            {
                ApiSets = ApiSets,
                IsExistingConnection = IsExistingConnection
            };
        }

        private async Task ProcessApiSourceAsync()
        {
            try
            {
                // Cancellation is reported as a success toast, not as an error, and both paths
                // clear ApiSets.
                await ProcessAsync();
            }
            catch (OperationCanceledException)
            {
                ToastNotification.ShowSuccess(Localization.Localizable.Strings.CustomConnectorsApiCallCancelled);
                ApiSets = null;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                ApiSets = null;
            }
        }

        private async Task ProcessAsync()
        {
            var cancellationTokenSource = GetCancellationToken();
            var importSource = (ApiImportSource)apiImportControl.enumComboBoxApiImportSource.CurrentEnumValue;

            apiImportControl.ProgressForm = new ApiProgressManager();

            // The worker thread dispatches the async import onto the UI thread and blocks on it
            // with Wait. This lets the code below go on to show the progress window.
            var processingTask = Task.Run(
                () =>
                {
                    try
                    {
                        Dispatcher.Invoke(async () => 
                                   ApiSets = await apiImportControl.ProcessApiSourceAsync(cancellationTokenSource, importSource))
                               .Wait();

                    }
                    catch (AggregateException ex) when (ex.InnerException is OperationCanceledException)
                    {
                        // Wait wraps errors in an AggregateException, so cancellation is unwrapped
                        // here. That lets the awaiting code catch OperationCanceledException
                        // directly.
                        throw ex.InnerException;
                    }
                    catch (Exception ex)
                    {
                        InfoBoxWPF.ShowError(ex);
                        ApiSets = null;
                    }
                    finally
                    {
                        // The progress window is closed whether the import worked, failed or was
                        // cancelled.
                        if (apiImportControl.ProgressForm.IsVisible)
                            apiImportControl.ProgressForm.CloseProgressWindow();
                    }
                });

            // The progress window is shown after the task starts and receives the token source, so
            // cancelling it can stop the import.
            if (RequiresProgressForm(importSource))
                ShowProgressForm(cancellationTokenSource);
            
            await processingTask;
        }

        private void ShowProgressForm(CancellationTokenSource cancellationToken)
        {
            apiImportControl.ProgressForm.ShowProgressWindow(cancellationToken);
        }

        private bool RequiresProgressForm(ApiImportSource importSource)
        {
            return importSource == ApiImportSource.PostmanCollection;
        }

        /// <summary>
        /// A fresh source is made for each import, so an earlier cancellation does not carry over.
        /// </summary>
        private CancellationTokenSource GetCancellationToken()
        {
            return new CancellationTokenSource();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            Title = Selmerel.Localization.Localizable.Controls.FormApiImportWizard_Title;
        }
    }
}
