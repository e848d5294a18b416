using System;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.IDE;
using Selmerel.Packaging;
using Selmerel.UserInterface.Interfaces.Commands;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Registers the prompt agent document type, its new-file command and its MRU list.
    /// </summary>
    public class AiPromptAgentModule : DiagramModuleBase, ILicensedModule
    {
        public string LicenseCode
        {
            get
            {
                // The module loads only when the license holds this code.
                return "ModuleAiPromptAgent";
            }
        }

        /// <summary>
        ///     Specifies a command that opens MRU file name.
        ///     The base implementation opens a proper document window
        ///     or switches to an existing.
        /// </summary>
        protected override Type CommandType
        {
            // Shares its MRU command base with the prompt template module, so both reopen files
            // through the same command family.
            get => typeof(TransferFlowUI.AiTemplateCommandBase);
        }

        /// <summary>
        ///     Command name that is being executed for creating a new document.
        /// </summary>
        protected override string NewCommandName
        {
            // Must match a registered command name; it is also the link inserted into the
            // new-object menu below.
            get => "AITemplate.NewPromptAgent";
        }

        /// <summary>
        ///     Defines MRU list type, image and title.
        /// </summary>
        protected override FileMruInfo ModuleMruInfo
        {
            // The third argument is the MRU caption; the ampersand marks the access key.
            get => new(Localization.Localizable.Mru.PromptAgent,
                Localization.Localizable.Images.PromptAgentIconSmall, "&Agents");
        }

        /// <summary>
        ///     Adding Prompt Agents Document Window Template
        /// </summary>
        protected override void AddDocumentWindowTypes()
        {
            // Ties the prompt agent file type to its window so opening such a file picks this
            // window.
            DocumentWindowTypes.Add(
                new DocumentWindowProperties(typeof(TransferFlowUI.AI.DocumentWindowPromptAgent),
                FileType.PromptAgent, Localization.Localizable.DocDesc.PromptAgent.NewFilePrefix,
                "PromptAgentDocument")
                {
                    AssociatedFileTypes = new FileType[] { FileType.PromptAgent }
                });

            DocumentTemplates.Add(new DocumentTemplatePromptAgent());
        }

        /// <summary>
        ///     Adds commands to the corresponding Ribbon/Toolbar menu items
        /// </summary>
        protected override void AddCommandsToMenuItems()
        {
            // Inserting at index zero puts this entry first in the new-object menu; a later module
            // that also inserts at zero pushes it down.
            var ideManager = IdeManager.Instance;

            ((ISelmerelBarExpanderButtonCommand)ideManager.BarManager.Commands["File.NewObjectExpander"])
            .CommandLinks.Insert(0, ideManager.MakeLink("AITemplate.NewPromptAgent"));

            // Adds the MRU list under the caption defined in ModuleMruInfo.
            AddMruTag(ModuleMruInfo);
        }
    }

    /// <summary>
    /// New-file template for prompt agent documents.
    /// </summary>
    internal class DocumentTemplatePromptAgent : DocumentTemplateFlowBase
    {
        public DocumentTemplatePromptAgent()
        {
            Name = "Agent";
            Description = Localization.Localizable.DocDesc.PromptAgent.Description;
            // Uses the AI flow icon, not the prompt agent icon used for the MRU list.
            ImageName = Localization.Localizable.Images.AiFlowIconSmall;
            FileType = FileType.PromptAgent;
            DocumentWindowClass = typeof(TransferFlowUI.AI.DocumentWindowPromptAgent);
            NewFileNamePrefix = Localization.Localizable.DocDesc.PromptAgent.NewFilePrefix;
            // Shown in the new-file wizard, marked as an advanced-platform file and opened in the
            // diagram designer.
            TemplateFlags = DocumentTemplateFlags.NewFileWizard | DocumentTemplateFlags.IsAdvancedPlatformFile |
                    DocumentTemplateFlags.DiagramDesigner;
        }

        /// <summary>
        ///     Create and Save an empty document
        /// </summary>
        /// <param name="filePath"></param>
        public override void CreateAndSaveEmptyDocument(string filePath)
        {
            // Writes a new agent file to the given path, replacing its content.
            new PromptAgentDocumentPersister().CreateAndSaveInstance(filePath);
        }

        /// <summary>
        ///     Load Document
        /// </summary>
        /// <param name="filePath">File Path</param>
        /// <returns>Prompt Agents Document</returns>
        public override object Load(string filePath)
        {
            // Returns the loaded prompt agent document for the window registered above.
            return new PromptAgentDocumentPersister().LoadXmlFromFile(filePath);
        }
    }
}
