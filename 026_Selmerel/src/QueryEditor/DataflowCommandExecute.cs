/*
 * Runs the dataflow in the selected editor window, bound to F5. It packs the flow and its
 * dependencies into an archive and passes it to TransferStarter. Enabled requires a loaded
 * dataflow or R dataflow window and a configured server URI or an embedded server. Perform refuses
 * flows with dependent objects when the server is not embedded and the window cannot preview
 * remotely. Errors are shown in an error box.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.QueryEditor;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System;

namespace Selmerel.QueryEditor
{
    public class DataflowCommandExecute : WizardCommandBase
    {
        public DataflowCommandExecute()
        {
            ShortcutKeys.Add(AKeys.F5);
            Category = "Dataflow";
            Name = "RunDataflow";
            Descriptor = Localizable.Commands.DataflowCommandExecute;
            MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.Run16);
        }

        public override bool Enabled
        {
            get
            {
                var document = IdeManager.Instance.SelectedDocument;
                return (document is DocumentWindowDataflowWpf || document is DocumentWindowRDataflowWpf) &&
                    IdeManager.Instance.SelectedDocument.IsLoading == false &&
                    (string.IsNullOrEmpty(JaldaLinContext.Client.Servers?.CurrentServerUri) == false ||
                        JaldaLinContext.Client.Servers?.Embedded != null);
            }
        }

        protected override void Perform()
        {
            try
            {
                // Both accepted window types are cast to DocumentWindowDataflowBaseWpf, which
                // exposes the shared FileName, Text and DataflowDocument.
                var window = (DocumentWindowDataflowBaseWpf)IdeManager.Instance.SelectedDocument;
                string text = window.FileName;

                if (string.IsNullOrEmpty(text))
                {
                    text = window.Text;
                }

                var dataflowDocument = window.DataflowDocument;

                // All three conditions must hold to block the run. An embedded-server package, a
                // flow without dependent objects, or a window that can preview remotely lets it
                // proceed.
                if (!PackageHelper.IsEmbeddedServer(JaldaLinContext.Client.LicenseManager)
                    && dataflowDocument.ContainsDependentObject()
                    && !window.CanPreviewRemotely())
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.StandAloneDocumentsPreviewNotSupportedOnRemoveServer.Text);
                    // Returns after the message, so no archive is built and nothing is sent.
                    return;
                }

                // The archive bundles the flow with its dependencies under the document's Name,
                // and the display name is passed alongside it.
                byte[] archiveBytes = LorlaviaArchive.BuildArchiveForFlowAndDependencies(dataflowDocument.Name, dataflowDocument);
                TransferStarter.Start(dataflowDocument, text, archiveBytes);
            }
            catch (Exception ex)
            {
                InfoBoxInvoker.ShowError(Form, ex);
            }
        }
    }
}
