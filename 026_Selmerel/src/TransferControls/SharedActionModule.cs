/*
 * Registers the shared-action document type, which uses FileType.Sact and
 * DocumentWindowSharedActionWpf. The nested template creates an empty instance through
 * SharedActionPersister and loads files with it. Its Verify performs no checks.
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
    public class SharedActionModule : DiagramModuleBase, ILicensedModule
    {
        protected override string NewCommandName => "SharedAction.NewSharedAction";
        
        protected override FileMruInfo ModuleMruInfo => new FileMruInfo(Localizable.Mru.SharedAction, "Subflow", "&SharedAction");
       
        protected override Type CommandType => typeof(SharedActionCommandBase);

        /// <summary>
        /// Returns the same license code as SubdataflowModule.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public string LicenseCode => "ModuleSubflow";

        /// <summary>
        /// Maps FileType.Sact to its WPF window and new-file prefix, then registers the template
        /// used to create such files.
        /// </summary>
        protected override void AddDocumentWindowTypes()
        {
            base.DocumentWindowTypes.Add(new DocumentWindowProperties(
                typeof(DocumentWindowSharedActionWpf),
                FileType.Sact,
                Localizable.DocDesc.SharedAction.NewFilePrefix,
                "SharedAction"));

            DocumentTemplates.Add(new DocumentTemplateSharedAction());
        }

        private class DocumentTemplateSharedAction : DocumentTemplateFlowBase
        {
            public DocumentTemplateSharedAction()
            {
                Name = "Shared Action";
                Description = Localizable.DocDesc.SharedAction.Description;
                ImageName = "Subflow";
                FileType = FileType.Sact;
                DocumentWindowClass = typeof(DocumentWindowSharedActionWpf);
                NewFileNamePrefix = Localizable.DocDesc.SharedAction.NewFilePrefix;
                // Only two flags are set, so unlike the API flow template this one stays out of
                // the add-to-project menu and the title's new list.
                TemplateFlags = DocumentTemplateFlags.ShowInAddOrOpenMenu |
                    DocumentTemplateFlags.ShowInNewDocumentDialog;
            }

            public override void CreateAndSaveEmptyDocument(string filePath)
            {
                // CreateAndSaveInstance is given null as its second argument, and the persister
                // both creates and writes the empty document.
                new SharedActionPersister(null).CreateAndSaveInstance(filePath, null);
            }

            /// <summary>
            /// Always returns an empty list without reading the file, so any shared-action file
            /// passes verification.
            /// </summary>
            public override VerificationMessageList Verify(string filePath)
            {
                var messages = new VerificationMessageList();
                return messages;
            }

            public override object Load(string filePath)
            {
                var sharedActionPersister = new SharedActionPersister(null);
                return sharedActionPersister.LoadXmlFromFile(filePath);
            }
        }
    }
}
