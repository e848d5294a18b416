/*
 * AI template document window specialised for prompt agents. It sets the prompt agent file type,
 * file extension list and MRU tag, reports "Prompt Agent" as its type, and persists through
 * PromptAgentDocumentPersister.
 */
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.DataTransfer;

namespace Selmerel.TransferFlowUI.AI
{
    public class DocumentWindowPromptAgent : DocumentWindowAiTemplate
    {
        public DocumentWindowPromptAgent(IDocumentWindow holder) : base(holder)
        {
            base.FileType = Localizable.DocDesc.PromptAgent.NewFilePrefix;
            FileTypes = new[] { Selmerel.Core.FileType.PromptAgent };
            MruTag = Localizable.Mru.PromptAgent;
        }

        public override string GetDocumentType()
        {
            return "Prompt Agent";
        }

        protected override IObjectPersister CreatePersister()
        {
            return new PromptAgentDocumentPersister();
        }

        protected override void AttachCommonCommands()
        {
            base.AttachCommonCommands();

            // Routes the shared Wizard.RunSetting command to running the prompt agent.
            AttachCommand("Wizard.RunSetting", "AITemplate.RunAiPromptAgent");
        }
    }
}
