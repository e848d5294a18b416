/*
 * Dialog that asks for a deployment name and an optional configuration file for deploying a
 * project, and exposes both to the caller. The name is prefilled with a unique default. The check
 * runs in the Closing handler and only when the dialog is closing with DialogResult true. An
 * invalid name cancels the close, and an exception during the check also cancels it and is shown
 * as an error.
 */
#nullable disable

using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public partial class FormDeployProjectWPF : FormDeploymentBaseWPF
    {
        public FormDeployProjectWPF()
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Loaded += OnLoaded;
            deploymentNameTextBox.Text = GetUniqueDeploymentName();
            configFilePath.FileTypes = new FileType[1] { FileType.ConfigurationJson };
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            btnButtonCustom.Visibility = System.Windows.Visibility.Hidden;
            // The Closing handler is attached once the window has loaded, so closes before that
            // skip the name check.
            Closing += FormDeployProjectWPF_Closing;
        }

        private void FormDeployProjectWPF_Closing(object sender, CancelEventArgs e)
        {
            // Cancel or other non-OK closes bypass the check, so the dialog can always be
            // dismissed.
            if ((sender as FormDeployProjectWPF)?.DialogResult != true)
            {
                return;
            }

            try
            {
                if (!IsFormVerified())
                {
                    e.Cancel = true;
                }
            }
            catch (Exception exception)
            {
                e.Cancel = true;
                InfoBoxWPF.ShowError(this, exception);
            }
        }

        public string DeploymentName => deploymentNameTextBox.Text;

        /// <summary>
        /// Uses FilePath's ToString, so the caller gets the path as text rather than a FilePath.
        /// </summary>
        public string DeploymentConfigFile => configFilePath.FilePath.ToString();

        private bool IsFormVerified()
        {
            var deploymentNameVerifier = new DeploymentNameVerifier(deploymentNameTextBox);

            return deploymentNameVerifier.VerifyForm();
        }
    }
}
