/*
 * Registers the prompt template document kind with the IDE. The module supplies the command type
 * used to reopen recent files, the new-document command name, the recent-file entry and the
 * license code. It then registers three document windows: the template editor bound to the Agnt
 * file type, plus two windows for prebuilt agents and prebuilt tools. It also registers one
 * template, a right-docked prompt tree browser, and a link at the top of the File new-object
 * expander. The template class fixes the wizard name, icon and flags, and hands creating and
 * loading files to a fresh AiTemplateDocumentPersister each time.
 */
using System;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Packaging;
using Selmerel.TransferFlowUI.AI;
using Selmerel.TransferFlowUI.AI.AgentCreation;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using DataTransfer = Selmerel.Transfer;
using Selmerel.Persistence;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.TransferControls
{
    /// <summary>
    ///     Class to register AiTemplateModule Document Window Template
    /// </summary>
    public class AiTemplateModule : DiagramModuleBase, ILicensedModule
    {
        /// <summary>
        ///     Specifies a command that opens MRU file name.
        ///     The base implementation opens a proper document window
        ///     or switches to an existing.
        /// </summary>
        protected override Type CommandType
        {
            get => typeof(TransferFlowUI.AiTemplateCommandBase);
        }

        /// <summary>
        ///     Command name that is being executed for creating a new document.
        /// </summary>
        protected override string NewCommandName
        {
            get => "AITemplate.NewAiTemplate";
        }

        /// <summary>
        ///     Defines MRU list type, image and title.
        /// </summary>
        protected override FileMruInfo ModuleMruInfo
        {
            get => new(Localization.Localizable.Mru.AiTemplate,
                Localization.Localizable.Images.AiTemplateIconSmall, "&Prompt Templates");
        }

        public virtual string LicenseCode
        {
            get
            {
                return "ModuleAiTemplate";
            }
        }
        protected override void AddDocumentWindowTypes()
        {
            DocumentWindowTypes.Add(
                new DocumentWindowProperties(typeof(TransferFlowUI.DocumentWindowAiTemplate),
                FileType.Agnt, Localization.Localizable.DocDesc.AiTemplate.NewFilePrefix,
                "AiTemplateDocument")
                {
                    AssociatedFileTypes = new FileType[] { FileType.Agnt }
                });
            // These two windows are registered by window type alone, so no file type or new-file
            // prefix is given for them here.
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowPreBuildAgent)));
            DocumentWindowTypes.Add(new DocumentWindowProperties(typeof(DocumentWindowPreBuiltTools)));

            DocumentTemplates.Add(new DocumentTemplateAiTemplate());
        }

        /// <summary>
        ///     Adds commands to the corresponding Ribbon/Toolbar menu items
        /// </summary>
        protected override void AddCommandsToMenuItems()
        {
            // The explicit cast throws if the File.NewObjectExpander command is not an expander
            // button. Inserting at index 0 places the new-template link first in that expander.
            var ideManager = IdeManager.Instance;

            ((ISelmerelBarExpanderButtonCommand)ideManager.BarManager.Commands["File.NewObjectExpander"])
            .CommandLinks.Insert(0, ideManager.MakeLink("AITemplate.NewAiTemplate"));

            // Registers this module's recent-file list entry, using the same values the
            // ModuleMruInfo property builds.
            AddMruTag(ModuleMruInfo);
        }

        protected override void AddDockableWindows()
        {
            // The browser docks on the right, is grouped under Prompt, and appears in the submenu
            // named by the localized AI template group.
            var window = new DockableWindowProperties("PromptTreeBrowser", Localization.Localizable.DockWin.PromptBuilderSchemaBrowser,
                DockPosition.Right, typeof(PromptTreeBrowser)) { GroupName = "Prompt", SubMenuName = Localization.Localizable.DockWin.AiTemplateGroup };

            DockableWindows.Add(window);
        }
    }

    internal class DocumentTemplateAiTemplate : DocumentTemplateFlowBase
    {
        public DocumentTemplateAiTemplate()
        {
            Name = "Prompt Template";
            Description = Localization.Localizable.DocDesc.AiTemplate.Description;
            ImageName = Localization.Localizable.Images.AiTemplateIconSmall;
            FileType = FileType.Agnt;
            DocumentWindowClass = typeof(TransferFlowUI.DocumentWindowAiTemplate);
            NewFileNamePrefix = Localization.Localizable.DocDesc.AiTemplate.NewFilePrefix;
            // Unlike the AI flow template, this one carries IsNotItemTemplate rather than
            // IsAdvancedPlatformFile.
            TemplateFlags = DocumentTemplateFlags.NewFileWizard | DocumentTemplateFlags.IsNotItemTemplate |
                    DocumentTemplateFlags.DiagramDesigner;
        }

        /// <summary>
        ///     Create and Save an empty document
        /// </summary>
        /// <param name="filePath"></param>
        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            // A new persister is created per call, so nothing is cached between documents.
            new AiTemplateDocumentPersister().CreateAndSaveInstance(filePath);
        }

        /// <summary>
        ///     Load Document
        /// </summary>
        /// <param name="filePath">File Path</param>
        /// <returns>Prompt Template Document</returns>
        public override object Load(string filePath)
        {
            return new AiTemplateDocumentPersister().LoadXmlFromFile(filePath);
        }
    }
}
