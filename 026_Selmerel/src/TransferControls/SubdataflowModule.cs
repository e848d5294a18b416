/*
 * Registers the subflow document type, which uses FileType.SubDataflowFile and
 * DocumentWindowSubDataflowWpf. The nested template creates empty files and loads them with
 * SubDataflowPersister. Verification reloads the file and runs the ordinary DataflowVerifier in
 * subflow mode.
 */
using System;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.UserInterface.Interfaces;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class SubdataflowModule : DiagramModuleBase, ILicensedModule
    {
        protected override string NewCommandName => "Dataflow.NewSubDataflow";

        protected override FileMruInfo ModuleMruInfo => new FileMruInfo(Localizable.Mru.Dataflow, "Subflow", "&Dataflow");

        protected override Type CommandType => typeof(SubDataflowCommandBase);

        [System.ComponentModel.DefaultValue(null)]
        public string LicenseCode => "ModuleSubflow";

        /// <summary>
        /// Maps FileType.SubDataflowFile to its WPF window and new-file prefix, then registers the
        /// template.
        /// </summary>
        protected override void AddDocumentWindowTypes()
        {
            base.DocumentWindowTypes.Add(new DocumentWindowProperties(
                typeof(DocumentWindowSubDataflowWpf),
                FileType.SubDataflowFile,
                Localizable.DocDesc.Subflow.NewFilePrefix,
                "SubDataflowDocument"));

            DocumentTemplates.Add(new DocumentTemplateSubdataflow());
        }

        private class DocumentTemplateSubdataflow : DocumentTemplateFlowBase
        {
            public DocumentTemplateSubdataflow()
            {
                Name = "Subflow";
                Description = Localizable.DocDesc.Subflow.Description;
                ImageName = "Subflow";
                FileType = FileType.SubDataflowFile;
                DocumentWindowClass = typeof(DocumentWindowSubDataflowWpf);
                NewFileNamePrefix = Localizable.DocDesc.Subflow.NewFilePrefix;
                // As with shared actions, the template appears only in the add-or-open menu and
                // the new-document dialog.
                TemplateFlags = DocumentTemplateFlags.ShowInAddOrOpenMenu |
                    DocumentTemplateFlags.ShowInNewDocumentDialog;
            }

            public override void CreateAndSaveEmptyDocument(string filePath)
            {
                new SubDataflowPersister(null).CreateAndSaveInstance(filePath, null);
            }

            /// <summary>
            /// The file is loaded again from disk rather than taken from an open window, so only
            /// saved content is checked.
            /// </summary>
            public override VerificationMessageList Verify(string filePath)
            {
                VerificationMessageList messages = new();
                
                var subFlowPersister = new SubDataflowPersister(null);
                var subflow = subFlowPersister.LoadXmlFromFile(filePath);
                
                // IsSubflow is set in the initializer, so it is already in effect when GetMessages
                // runs the verifier. The initial empty list is discarded and replaced by the
                // verifier's messages.
                var dataflowVerifier = new DataflowVerifier(new FlowDocumentContext(subflow, "SubdataflowModule:76")) { IsSubflow = true };
                
                messages = GetMessages(dataflowVerifier);
                return messages;
            }

            /// <summary>
            /// Returns the loaded subflow as object; a new persister is created for each call.
            /// </summary>
            public override object Load(string filePath)
            {
                var subFlowPersister = new SubDataflowPersister(null);
                return subFlowPersister.LoadXmlFromFile(filePath);
            }
        }
    }
}
