using System;
using System.Threading;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Builds an archive for one data model, after verifying it, from the selected explorer item.
    /// </summary>
    class ProjectCommandBuildVirtualModelArchive : ProjectExplorerCommandVirtulizationBase
    {
        public ProjectCommandBuildVirtualModelArchive()
        {
            Descriptor = Commands.ProjectCommandBuildArchiveForSelectedItem;
            ToolbarImage = MenuImage = IconManager.GetImage(Images.Compile16);
        }

        public override bool PopupEnabled => true;

        protected override void Perform()
        {
            var relativePath = GetRelativePath(File);
            var filePath = JaldaLinContext.Client.ProjectController?.GetPhysicalPath(relativePath);
            // Saves before loading so the file on disk matches the editor.
            CheckAndSave(filePath);

            // Files that are not data models end the command silently.
            if (FlowDocument.Load(filePath, null, null) is not DataModelDocumentBase document) return;

            if(string.IsNullOrEmpty(document.DbInfo.Database))
            {
                InfoBoxWPF.ShowError(Messages.PleaseSelectADatabaseConnection.Text);
                return;
            }

            FlowDocumentVerifier verifier = null;

            // Virtual and regular data models each have their own verifier; any other document
            // type has none and leaves without building.
            if (document is DataModelDocumentVirtual)
                verifier = new DataModelVirtualVerifier(new FlowDocumentContext(document, null, null, null));
            if (document is DataModelDocument)
                verifier = new DataModel2DocumentVerifier(new FlowDocumentContext(document, null, null, null));

            if (verifier == null) return;
            verifier.Verify();
            // Only errors block the build; warnings are allowed.
            if (verifier.Messages.ErrorCount > 0)
            {
                InfoBoxWPF.ShowError(Messages.VirtualModelVerificationErrorsFound.Text);
                return;
                
            }
            
            var archiveFileName = GetFileToWrite(Strings.LorlaviaArchiveFile, FileType.Car, "CarFile");
            if (string.IsNullOrWhiteSpace(archiveFileName)) return;
            
            try
            {
                var thread = new Thread(() =>
                {
                    // time consuming operation in a separate thread
                    BuildArchive(archiveFileName, filePath);
                });
                thread.Start();
            }
            catch (TransferException tE)
            {
                InfoBoxWPF.ShowError(tE);
            }
        }

        private void BuildArchive(string archiveFileName, string documentPath)
        {
            try
            {
                // Passing the document path limits the archive to that model; the project path is
                // given in UNC form.
                var errInfo = LorlaviaArchive.Build(
                    new FilePath(ProjectController.Instance.ProjectFilePath, true).UncPath,
                    archiveFileName,
                    documentPath);
                Notifier.Instance.Notify(errInfo.Message, Strings.ArchiveBuild);
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e, Messages.ErrorBuildingLorlaviaArchive.Text + e.Message);
            }
            
        }
    }
}
