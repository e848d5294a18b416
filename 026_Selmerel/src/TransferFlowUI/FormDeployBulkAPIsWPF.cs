/*
 * Dialog for deploying several APIs at once. When loaded it proposes a unique deployment name and
 * fills the namespace version list for CurrentProjectFolder, closing itself if that fails. On OK
 * it validates the name, then builds a Deployment from the trimmed name and optional config file,
 * and applies the chosen namespace versions. Only then does it return DialogResult true. Callers
 * read the result through GetDeployment, GetNamespacesInError and GenerateTestFlow.
 */
using System.Windows;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using Selmerel.UserInterface;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI
{
    public partial class FormDeployBulkApisWPF : FormDeploymentBaseWPF
    {
        /// <summary>
        /// Must be set before the window loads, because OnLoaded populates the namespace rows from
        /// it.
        /// </summary>
        public string CurrentProjectFolder { get; set; }

        public FormDeployBulkApisWPF()
        {
            InitializeComponent();
            InitializeForm();
            // The focus handler is attached on load and removed on unload, so reloading the window
            // does not add it twice.
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            textBoxDeployment.GotFocus -= TextBoxDeployment_GotFocus;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            btnButtonCustom.Visibility = Visibility.Hidden;

            RefreshView();

            textBoxDeployment.GotFocus += TextBoxDeployment_GotFocus;

            var populateNamespaceVersion = PopulateNamespaceVersion();
            // After population the window is made transparent. If population failed it closes that
            // way; otherwise it becomes fully visible again.
            Opacity = 0;

            if (!populateNamespaceVersion)
            {
                Close();
                return;
            }

            Opacity = 1;
        }

        private bool PopulateNamespaceVersion()
        {
            try
            {
                _VersionListControl.PopulateNamespaceRow(CurrentProjectFolder);
                return true;
            }
            catch (Exception exception)
            {
                DeploymentVersionExceptionHandler.HandleException(exception.Message);
                return false;
            }
        }

        /// <summary>
        /// An unchecked or indeterminate box both count as false.
        /// </summary>
        public bool GenerateTestFlow => checkBoxTestFlow.IsChecked ?? false;

        private void TextBoxDeployment_GotFocus(object sender, EventArgs e)
        {
            // Clears any error the name verifier left on the box as soon as the user returns to
            // it.
            ErrorHandlerWPF.ResetError(textBoxDeployment);
        }

        private void RefreshView()
        {
            textBoxDeployment.Text = GetUniqueDeploymentName();
        }

        private void InitializeForm()
        {
            configFilePathControl.FileUsage = FileUsage.Read;
            // The config picker only reads existing files of the config type.
            configFilePathControl.FileTypes = new []{ FileType.Cfg };
            
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Icon = IconManager.GetImage(Images.DeployApi);
        }

        public Deployment GetDeployment()
        {
            return _Deployment;
        }

        public List<string> GetNamespacesInError()
        {
            return _VersionListControl.GetNamespacesInError();
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                var nameValidator = new DeploymentNameVerifier(textBoxDeployment);

                // On a failed check the dialog stays open with the error shown on the text box.
                if (!nameValidator.VerifyForm())
                {
                    return;
                }

                SetDeploymentInfo();
                // Runs after the deployment is built, so a version-list exception leaves
                // DialogResult unset and is shown in the catch below.
                SetNamespaceVersion();

                DialogResult = true;
                Close();
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private void SetDeploymentInfo()
        {
            // The name is trimmed here, although the verifier checked the untrimmed text.
            _Deployment = new Deployment
            {
                Name = textBoxDeployment.Text.Trim(),
            };
            // Taken from the picker's UNC path; the orchestrator skips the config upload when this
            // is blank.
            _Deployment.UserConfigFilePath = configFilePathControl.FilePath.UncPath;
        }

        private void SetNamespaceVersion()
        {
            _VersionListControl.SetNamespaceVersion();
        }
    }

}
