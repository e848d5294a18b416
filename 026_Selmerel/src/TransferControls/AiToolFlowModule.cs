/*
 * Registers the AI tool flow document type with the IDE. The base-class overrides supply the
 * command type, the name of the "new" command and the MRU entry. AddDocumentWindowTypes maps the
 * DtAiFlow file type to its WPF window and adds a template. AddCommandsToMenuItems puts the
 * new-document link first in the File new-object expander. The nested template can create, open
 * and verify these files, and it writes each new empty file with the persister's default actions
 * already added.
 */
using System;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// licensed module definition
    /// </summary>
    public class AiToolFlowModule : DiagramModuleBase, ILicensedModule
    {
        /// <summary>
        /// Gets the command type.
        /// </summary>
        protected override Type CommandType => typeof(AiToolFlowCommandBase);
        /// <summary>
        /// Gets the new command name.
        /// </summary>
        protected override string NewCommandName => "AiToolFlow.NewAiToolFlow";
        /// <summary>
        /// Gets the module's mru info.
        /// </summary>
        protected override FileMruInfo ModuleMruInfo => new FileMruInfo(Localizable.Mru.AiToolFlow, Localizable.Images.ApiIcon2, Localizable.Mru.AiToolFlow);

        /// <summary>
        /// Identifier exposed through ILicensedModule; changing the string changes the key that
        /// identifies this module for licensing.
        /// </summary>
        public string LicenseCode => "ModuleAiFlow";

        /// <summary>
        /// Adds the type of document windows that can be opened by this module.
        /// </summary>
        protected override void AddDocumentWindowTypes()
        {
            var documentWindow = new DocumentWindowProperties(
                typeof(DocumentWindowAiToolFlowWpf),
                FileType.DtAiFlow,
                Localizable.DocDesc.AiToolFlow.NewFilePrefix,
                nameof(AiToolFlowDocument));

            // Only DtAiFlow files open in this window, whereas the Dataflow module's window
            // accepts two file types.
            documentWindow.AssociatedFileTypes = new FileType[]
            {
                FileType.DtAiFlow
            };
            DocumentWindowTypes.Add(documentWindow);

            DocumentTemplates.Add(new DocumentTemplateAiToolFlow());
        }

        protected override void AddCommandsToMenuItems()
        {
            // Inserting at index 0 puts the AI tool flow link ahead of every link already in the
            // expander; the cast throws if "File.NewObjectExpander" does not implement
            // ISelmerelBarExpanderButtonCommand.
            var ide = IdeManager.Instance;
            ((ISelmerelBarExpanderButtonCommand)ide.BarManager.Commands["File.NewObjectExpander"]).CommandLinks.Insert(0, ide.MakeLink(NewCommandName));
            // ModuleMruInfo is expression-bodied, so each read builds a new FileMruInfo; the MRU
            // tag gets that fresh instance.
            AddMruTag(ModuleMruInfo);
        }

        private class DocumentTemplateAiToolFlow : DocumentTemplateFlowBase
        {
            public DocumentTemplateAiToolFlow()
            {
                Name = "AI Tool Flow";
                Description = Localizable.DocDesc.AiToolFlow.Description;
                ImageName = Localizable.Images.AiToolFlow80;
                FileType = FileType.DtAiFlow;
                DocumentWindowClass = typeof(DocumentWindowAiToolFlowWpf);
                NewFileNamePrefix = Localizable.DocDesc.AiToolFlow.NewFilePrefix;
                TemplateFlags = DocumentTemplateFlags.CanCreateNew | DocumentTemplateFlags.CanVerify |
                                DocumentTemplateFlags.CanOpen;
            }

            public override void CreateAndSaveEmptyDocument(string filePath)
            {
                var doc = new AiToolFlowDocument();
                var persister = new AiToolFlowPersister(null);
                // AddDefaultActions returns the document that is then saved, so a newly created
                // file already contains the default actions and is not an empty flow.
                persister.SaveXmlToFile(persister.AddDefaultActions(doc),filePath);
            }
        }
    }
}
