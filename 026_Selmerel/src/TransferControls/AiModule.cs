/*
 * Registers the AI flow document kind with the IDE. The module supplies the command type used to
 * reopen recent files, the new-document command name, the recent-file list entry and the license
 * code. It also adds a WPF document window bound to the Aif file type, along with a matching
 * template. The template class sets the display name, icon, file type, window class and flags used
 * by the new-file wizard. It delegates creating, blank-creating and loading files to a fresh
 * AiFlowPersister on each call.
 */
using System;
using TemplateFlags = Selmerel.IDE.DocumentTemplateFlags;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using DataTransfer = Selmerel.Transfer;
using Selmerel.Persistence;
using Selmerel.Packaging;

namespace Selmerel.TransferControls
{
    /// <summary>
    ///     Class to register AiModule Document Window Template
    /// </summary>
    public class AiModule : DiagramModuleBase, ILicensedModule
    {
        /// <summary>
        /// Command Type
        /// </summary>
        protected override Type CommandType
        {
            get
            {
                return typeof(TransferFlowUI.AiCommandBase);
            }
        }

        /// <summary>
        /// New Command Name
        /// </summary>
        protected override string NewCommandName
        {
            get
            {
                return "AI.NewAiFlow";
            }
        }

        /// <summary>
        /// MRU Info
        /// </summary>
        protected override FileMruInfo ModuleMruInfo
        {
            get
            {
                // The third argument is the menu caption, where the ampersand marks the access-key
                // letter.
                return new FileMruInfo(Localization.Localizable.Mru.AiFlow,
                    Localization.Localizable.Images.AiFlowIconSmall, "&AiFlow");
            }
        }

        /// <summary>
        /// License Code
        /// </summary>
        public virtual string LicenseCode
        {
            get
            {
                // This is virtual so a derived module can report a different license code; for
                // this class the value is fixed.
                return "ModuleAiFlow";
            }
        }

        /// <summary>
        /// Adding Document Window Types
        /// </summary>
        protected override void AddDocumentWindowTypes()
        {
            // The window entry and the template agree on the window class, the Aif file type and
            // the new-file prefix.
            DocumentWindowTypes.Add(
                new DocumentWindowProperties(typeof(TransferFlowUI.DocumentWindowAiFlowWpf), FileType.Aif,
                Localization.Localizable.DocDesc.AiFlow.NewFilePrefix, "AiFlowDocument")
                {
                    AssociatedFileTypes = new FileType[] { FileType.Aif },
                });

            DocumentTemplates.Add(new DocumentTemplateAiFlow());
        }
    }

    internal class DocumentTemplateAiFlow : DocumentTemplateFlowBase
    {
        public DocumentTemplateAiFlow()
        {
            Name = "AI Flow";
            Description = Localization.Localizable.DocDesc.AiFlow.Description;
            ImageName = Localization.Localizable.Images.AiFlowIconSmall;
            FileType = FileType.Aif;
            DocumentWindowClass = typeof(TransferFlowUI.DocumentWindowAiFlowWpf);
            NewFileNamePrefix = Localization.Localizable.DocDesc.AiFlow.NewFilePrefix;
            TemplateFlags = TemplateFlags.NewFileWizard | TemplateFlags.IsAdvancedPlatformFile |
                TemplateFlags.DiagramDesigner;
        }

        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            // A new persister is made on each call, so no persister state is shared between
            // documents.
            var persister = new AiFlowPersister();

            persister.CreateAndSaveInstance(filePath);
        }

        /// <summary>
        /// Create and Save Blank Document
        /// </summary>
        /// <param name="filePath"></param>
        public void CreateAndSaveBlankDocument(string filePath)
        {
            var persister = new AiFlowPersister();

            // This differs from CreateAndSaveEmptyDocument by calling the persister's
            // blank-instance method. It is not an override, so it is reachable only through this
            // concrete type.
            persister.CreateAndSaveBlankInstance(filePath);
        }

        public override object Load(string filePath)
        {
            return new AiFlowPersister().LoadXmlFromFile(filePath);
        }
    }
}
