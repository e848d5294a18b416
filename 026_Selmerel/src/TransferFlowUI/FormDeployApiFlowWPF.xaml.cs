/*
 * Dialog that deploys the currently open API dataflow document to the server under a chosen name,
 * namespace version and optional configuration file. Setting CurrentDocument fills in the name,
 * resource and config path. On Loaded the dialog fills in the method icon, the namespace and the
 * available API versions, and it closes itself if the versions cannot be loaded. On OK, the form
 * is checked and the version is recorded in the catalog. Deployment then runs on a pool thread
 * through this order: create the Deployment and its trace session, check the cluster directory,
 * verify the flow, deploy, and monitor catalog insertion. Failures after OK are reported only as
 * trace items, not as dialog errors.
 */
#nullable disable

using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.TransferControls;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public partial class FormDeployApiFlowWPF : FormDeploymentBaseWPF
    {
        /// <summary>
        /// Holds the result of the latest flow verification. It stays null until VerifyApiFlow
        /// runs, and HasVerificationErrors treats null as no errors.
        /// </summary>
        protected RtDataflowVerifier Verifier;
        private RDataflowDocument _CurrentDocument;

        public FormDeployApiFlowWPF()
        {
            InitializeComponent();

            var certificateIcon = IconManager.GetImage(Localizable.Images.DeployApi, ImageMode.Icon);

            Icon = certificateIcon;

            configFilePathControl.FileUsage = FileUsage.Read;

            configFilePathControl.FileTypes = new FileType[1] { FileType.ConfigurationJson };

            CopyButton.Content = new SelmerelDynamicImage { Source = IconManager.GetImage(Localizable.Images.Copy16) };

            CopyButton.Click += CopyButton_Click;
            CopyButton.Cursor = Cursors.Arrow;
            CopyButton.MouseEnter += CopyButton_MouseEnter;
            CopyButton.MouseLeave += CopyButton_MouseLeave;

            textBoxCopy.IsReadOnly = true;

            textBoxDeployment.GotFocus += TextBoxDeployment_GotFocus;

            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            Loaded += FormDeployApiFlowWPF_Loaded;
        }

        private void FormDeployApiFlowWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // GetEndPointMethod(true) gives the HTTP method string. An empty or unknown method
            // resolves to the error image.
            var methodIconPath = RDataflowMethodIcon.ResolveImage(CurrentDocument.GetEndPointMethod(true));
            methodImg.Content = new SelmerelDynamicImage
            {
                Source = IconManager.GetImage(methodIconPath)
            };

            CopyButton.BorderThickness = new Thickness(0);
            btnButtonCustom.Visibility = Visibility.Hidden;
            // Alpha 0 makes the button background fully transparent. MouseLeave restores this same
            // value after hovering.
            CopyButton.Background = new SolidColorBrush(new Color { A = 0, R = 0, B = 0, G = 0 });

            var isSuccessfullyVerified = PopulateNamespaceVersion();

            // The window is made invisible while the versions are loaded. It becomes visible again
            // only on success; on failure it closes while still transparent.
            Opacity = 0;

            if (!isSuccessfullyVerified)
            {
                Close();
                return;
            }

            Opacity = 1;

            GenerateExampleUrl();
        }

        private bool PopulateNamespaceVersion()
        {
            textBoxNamespaceValue.Text = Namespace;

            // Clearing Items first leaves the combo box empty before ItemsSource is assigned, and
            // resetting ItemsSource to null forces the new array to be bound afresh.
            comboBoxApiVersion.Items.Clear();

            var versions = PopulateVersions();

            if (versions == null)
            {
                return false;
            }

            comboBoxApiVersion.ItemsSource = null;
            comboBoxApiVersion.ItemsSource = versions;
            // The first version returned by the builder becomes the default choice.
            comboBoxApiVersion.SelectedItem = versions.First();

            return true;
        }

        private string[] PopulateVersions()
        {
            string[] versions = null;

            try
            {
                // When the lookup throws, the handler gets only the message and versions stays
                // null. PopulateNamespaceVersion then returns false, and the Loaded handler closes
                // the dialog.
                versions = _DeploymentVersionBuilder.GetDeploymentVersions(Namespace);
            }
            catch (Exception ex)
            {
                DeploymentVersionExceptionHandler.HandleException(ex.Message);
            }

            return versions;
        }

        /// <summary>
        /// Recomputed from the document name on every read. A null CurrentDocument passes a null
        /// path to the builder.
        /// </summary>
        public string Namespace => _DeploymentVersionBuilder.GetSelectedDocumentNamespace(_DocumentPath);
        private bool HasVerificationErrors => Verifier != null && Verifier.Messages.ErrorCount > 0;

        private void ComboBoxApiVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            GenerateExampleUrl();
        }

        /// <summary>
        /// Records the typed version in the catalog under the document name. With no document or an
        /// empty version, only an error marker is set on the combo box and nothing is recorded.
        /// </summary>
        private void SetApiVersionInfo()
        {
            if (CurrentDocument == null || string.IsNullOrEmpty(comboBoxApiVersion.Text))
            {
                ErrorHandlerWPF.SetError(comboBoxApiVersion, Localizable.Messages.ValueCannotBeNull.Text);
                return;
            }

            _DeploymentVersionBuilder.AddVersionToCatalog(CurrentDocument.Name, comboBoxApiVersion.Text);
        }

        private void ComboBoxApiVersion_TextChanged(object sender, EventArgs e)
        {
            // Copies typed text into SelectedItem because GenerateExampleUrl reads SelectedItem,
            // not Text.
            comboBoxApiVersion.SelectedItem = comboBoxApiVersion.Text;
            GenerateExampleUrl();
        }

        private void CopyButton_MouseLeave(object sender, EventArgs e)
        {
            CopyButton.Background = new SolidColorBrush(new Color { A = 0, R = 0, B = 0, G = 0 });
        }

        private void CopyButton_MouseEnter(object sender, EventArgs e)
        {
            var hoverColor = Color.FromRgb(160, 223, 245);
            CopyButton.Background = new SolidColorBrush(hoverColor);
        }

        private void TextBoxDeployment_GotFocus(object sender, EventArgs e)
        {
        }

        private void CopyButton_Click(object sender, EventArgs e)
        {
            // An empty URL leaves the clipboard untouched; otherwise the clipboard is cleared and
            // then set to the URL.
            if (string.IsNullOrEmpty(textBoxCopy.Text))
            {
                return;
            }

            Clipboard.Clear();
            Clipboard.SetText(textBoxCopy.Text);
        }

        public RDataflowDocument CurrentDocument
        {
            get => _CurrentDocument;
            set
            {
                // A null assignment is ignored, so the previous document and the fields already
                // shown stay in place.
                if (value == null)
                {
                    return;
                }

                _CurrentDocument = value;
                RefreshView();
            }
        }

        private string _DocumentPath => CurrentDocument?.Name;

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // PerformDeployment returns true as soon as the background task is queued. The
                // dialog therefore closes before deployment finishes, and failing input keeps it
                // open.
                if (!PerformDeployment())
                {
                    return;
                }
                Close();
            }
            catch (Exception ex)
            {
                // This catch only sees exceptions thrown on the UI thread: validation, catalog
                // update or queuing. Errors inside the background task are traced by
                // StartDeploymentTask instead.
                DialogResult = false;
                var deploymentErrorMessage = string.Format(Localizable.Messages.DeploymentError.Text, ex.Message);
                AddTrace(new TraceItem
                {
                    Message = deploymentErrorMessage,
                    ErrorInfo = new ErrorInfo(ex),
                    Severity = TraceSeverity.Error,
                    TraceSessionId = _Deployment != null ? _Deployment.TraceSessionId : default
                });
            }
        }

        private bool PerformDeployment()
        {
            if (HasErrors())
            {
                return false;
            }

            // The version goes into the catalog before deployment starts, so it is recorded even
            // if the later deploy fails.
            SetApiVersionInfo();

            var deploymentName = textBoxDeployment.Text.Trim();

            // The name is read from the text box here, on the UI thread. The task then works only
            // with that string and does not touch the text box.
            Task.Run(() => { StartDeploymentTask(deploymentName); });

            return true;
        }

        private bool HasErrors()
        {
            // This stays true unless the user declines to override an existing version. Both No
            // and Cancel count as declining and block deployment.
            var result = true;
            var hasDeployNameError = !new DeploymentNameVerifier(textBoxDeployment).VerifyForm();
            var hasApiVersionError = string.IsNullOrEmpty(comboBoxApiVersion.Text);

            if (hasApiVersionError)
            {
                ErrorHandlerWPF.SetError(comboBoxApiVersion, Localizable.Messages.ValueCannotBeNull.Text);
            }

            // The duplicate-version prompt is shown even when the name or version is already
            // invalid. For example, with a valid name and an already-deployed "v2", answering No
            // makes HasErrors return true.
            if (_DeploymentVersionBuilder.IsVersionAlreadyPresent(Namespace, comboBoxApiVersion.Text, _CurrentDocument))
            {
                result = InfoBoxWPF.ShowYesNoWithCancel(this, Localizable.Messages.ApiVersionAlreadyDeployedOverride.Text, MessageBoxResult.Yes) ==
                         MessageBoxResult.Yes;
            }

            return hasDeployNameError
                   || hasApiVersionError
                   || !result;
        }

        private void StartDeploymentTask(string deploymentName)
        {
            try
            {
                VerifyAndDeploy(deploymentName);
            }
            catch (Exception ex)
            {
                // If GetDeploymentOrchestrator itself threw, _Deployment is not set and no
                // progress tab is opened.
                if (_Deployment != null)
                {
                    // Opens the progress tab for the failed run so its error trace can be seen.
                    MonitorDeployment(_Deployment.TraceSessionId,
                        $"{_Deployment.TraceSessionId} - Deploying {_Deployment.Name}", "");
                }
                AddTrace(new TraceItem(string.Format(Localizable.Messages.DeploymentError.Text, ex.Message),
                    TraceSeverity.Error)
                {
                    TraceSessionId = _Deployment != null ? _Deployment.TraceSessionId : default
                });
                // Runs last so the verification window and its trace link appear only when a
                // verification result with errors exists.
                AddVerificationErrorTrace();
            }
        }

        private void VerifyAndDeploy(string deploymentName)
        {
            // Must run first: it sets _Deployment, whose TraceSessionId the later steps use.
            var orchestrator = GetDeploymentOrchestrator(deploymentName);

            CheckDeploymentDirectory();

            VerifyApiFlow();

            DeployAndRefreshServerBrowser(orchestrator);
        }

        /// <summary>
        /// This is async void, so failures in the deploy or in the catalog monitoring never reach
        /// StartDeploymentTask's catch; they are traced here instead.
        /// </summary>
        private async void DeployAndRefreshServerBrowser(DeploymentOrchestrator orchestrator)
        {
            try
            {
                await Task.Run(() =>
                {
                    // Runs the blocking deploy on a pool thread, passing only this document's
                    // path. Catalog monitoring starts only after it returns.
                    orchestrator.DeployArtifact(_Deployment, new string[] { _DocumentPath }, true, true);
                });
                await _monitor.MonitorCatalogArtifactInsertion(_Deployment, MonitorableItemTypes.Deployment);
            }
            catch (Exception ex)
            {
                AddTrace(new TraceItem(string.Format(Localizable.Messages.DeploymentError.Text, ex.Message),
                    TraceSeverity.Error)
                {
                    TraceSessionId = _Deployment.TraceSessionId
                });
            }
        }

        private DeploymentOrchestrator GetDeploymentOrchestrator(string deploymentName)
        {
            var orchestrator = new DeploymentOrchestrator();

            var deployment = orchestrator.SetDeploymentInitialInfo(deploymentName.Trim());
            // The trace session is created on the server before _Deployment is stored. If that
            // call throws, _Deployment keeps its earlier value.
            deployment.TraceSessionId = GetSessionId(deployment, _DocumentPath);
            // The control hands back an empty FilePath, never null, when no config path is chosen,
            // so this line needs no null check.
            deployment.UserConfigFilePath = configFilePathControl.FilePath.UncPath;


            _Deployment = deployment;

            return orchestrator;
        }

        private void VerifyApiFlow()
        {
            try
            {
                AddTrace(new TraceItem(Localizable.Messages.VerifyingFlowForDeployment.Text, TraceSeverity.Info)
                {
                    TraceSessionId = _Deployment.TraceSessionId
                });

                // The verifier result is kept in Verifier so that AddVerificationErrorTrace can
                // show its messages after the exception below reaches StartDeploymentTask.
                Verifier = ApiFlowPreDeploymentVerifier.Verify(CurrentDocument, configFilePathControl.FilePath?.UncPath);

                if (HasVerificationErrors)
                {
                    throw new Exception(string.Format(Localizable.Strings.HasErrosOfVerification,
                        FilePath.ToClientTrace(JaldaLinContext.GetInstance(TenantContext.TenantName), _DocumentPath)));
                }

                VerifyPushdownSupport();
            }
            finally
            {
                // The finally re-enables the file monitor on every path: pass, verification error,
                // or a failing save in VerifyPushdownSupport.
                IdeManager.Instance.FileMonitor.EnableAll();
            }
        }

        private void VerifyPushdownSupport()
        {
            // When the flow cannot push down, a warning is traced and the document is saved to its
            // own path. The file monitor is switched off just before the save; VerifyApiFlow's
            // finally switches it back on.
            if (!CurrentDocument.CanPushdown)
            {
                IdeManager.Instance.FileMonitor.DisableAll();

                AddTrace(new TraceItem(Localizable.Strings.ApiFlowWillNotRunWithPushdown, TraceSeverity.Warning)
                {
                    TraceSessionId = _Deployment.TraceSessionId
                });

                CurrentDocument.Save(_DocumentPath);
            }
        }

        private void AddVerificationErrorTrace()
        {
            if (HasVerificationErrors)
            {
                // Opens the verification window for this document with its messages, then traces a
                // link that points the user to it.
                var helper = new ApiFlowVerificationWindowHelper(_DocumentPath, Verifier);
                helper.SetVerficationWindow(false);

                AddTrace(new TraceItem(string.Format(Localizable.Strings.OpenVerificationTab, "file://View_verification_logs"), TraceSeverity.Info)
                {
                    TraceSessionId = _Deployment.TraceSessionId
                });
            }
        }

        private static void CheckDeploymentDirectory()
        {
            // Throws when the current server's cluster directory does not exist, stopping the
            // deployment before verification.
            DeploymentOrchestrator.ThrowIfClusterDirectoryNotExist(JaldaLinContext.Client.Servers.Current
                .ClusterSettings);
        }

        private void RefreshView()
        {
            // A fresh unique name, the document's resource and the first configuration file found
            // in the project replace whatever the fields held.
            textBoxDeployment.Text = GetUniqueDeploymentName();
            textBoxResource.Text = CurrentDocument.GetResource();

            configFilePathControl.FilePath = GetDefaultConfigPath();
        }

        private void GenerateExampleUrl()
        {
            var exampleUrl = ApiExampleUrlHelperDesignTime.GetCompleteUrlWithVersionNamespace(
                CurrentDocument,
                Namespace,
                comboBoxApiVersion.SelectedItem?.ToString());

            // Null or empty results become an empty string, so the copy button then does nothing.
            textBoxCopy.Text = !string.IsNullOrEmpty(exampleUrl) ? exampleUrl : string.Empty;
        }
    }
}
