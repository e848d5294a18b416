/*
 * Window that shows a progress bar while the data model infers relationships through
 * InferRelationshipsThroughGPT, then closes itself. Start shows the window, runs the inference and
 * shows any exception's message in an error box. Whatever the outcome, Start then hides and resets
 * the bar and closes the window. The cancellation token is only checked after the inference
 * returns, so it suppresses the no-relationships toast but does not stop the inference.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Interaction logic for FormDataModelProgressBarWPF.xaml
    /// </summary>
    public partial class FormAIProgressBarWPF : BaseWindowWpf
    {
        private readonly DataModelDocument _dataModel;

        public FormAIProgressBarWPF(DataModelDocument doc)
        {
            _dataModel = doc;
            InitializeComponent();
            // The bar stays hidden until Start makes it visible.
            progressBar.Visibility = Visibility.Hidden;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public async Task Start(CancellationToken cancellationToken)
        {
            Show();
            progressBar.IsIndeterminate = true;
            progressBar.Visibility = Visibility.Visible;
            try
            {
                // Progress<int> posts its callback to the synchronization context captured here,
                // so the bar is updated on the thread that called Start.
                IProgress<int> progress = new Progress<int>(value =>
                {
                    progressBar.Value = value;
                });
                // With Maximum 1000, the reports of 500 and then 1000 mark half and full. The bar
                // is also indeterminate.
                progressBar.Maximum = 1000;
                progress.Report(500);

                await InferRelationships(cancellationToken);
                progress.Report(1000);
            }
            catch (Exception ex)
            {
                MessageBoxWPF.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                progressBar.Visibility = Visibility.Hidden;
            }
            finally
            {
                // This block runs after the catch as well, so the window closes on success, on
                // error and on cancellation alike.
                progressBar.Visibility = Visibility.Hidden;
                progressBar.Value = 0;
                this.Close();
            }
        }

        private async Task InferRelationships(CancellationToken cancellationToken)
        {
            var numberOfRelationships = await _dataModel.InferRelationshipsThroughGPT();

            // A cancellation requested while the inference ran only skips the toast below.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // A result of zero shows an info toast; a nonzero count shows nothing.
            if (numberOfRelationships == 0)
            {
                ToastNotification.ShowInfo(Messages.NoRelationshipsFound.Text);
                return;
            }
        }

        protected override void LocalizeStrings()
        {
            Title = Selmerel.Localization.Localizable.Strings.InferingRelationships;
        }
    }
}
