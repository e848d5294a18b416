/*
 * Holds an LlmGenerationTemplate as an observed document. It supplies its persister and can
 * present the template as dataflow LLM-generation item data, which LLMTemplateVerifier uses for
 * checking.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using DocumentTransactionBase = Selmerel.Transfer.DocumentTransactionBase;

namespace Selmerel.DataTransfer
{
    public class LLMGenerationDocument : ObservedDocument
    {

        public LlmGenerationTemplate LlmGenerationTemplate { get; set; }

        /// <summary>
        /// The given template is stored as passed, with no null check.
        /// </summary>
        public LLMGenerationDocument(LlmGenerationTemplate template)
        {
            LlmGenerationTemplate = template;
        }

        public LLMGenerationDocument()
        {
            // A new document starts with an empty template rather than null.
            LlmGenerationTemplate = new LlmGenerationTemplate();
        }

        protected override Type DocumentTransactionType => typeof(LLMGenerationDocumentTransaction);
        public override void ApplyChanges(DocumentTransactionBase transaction)
        {
        }

        public override Persistence.IObjectPersister CreatePersister(IProjectContext? repository = null)
        {
            // The persister is created with the runtime flag left false.
            return new LLMGenerationTemplateDocumentPersister(repository);
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);
        }

        public DataflowItemDataLlmGeneration GetLLMTemplateItemData()
        {
            // Only prompts, AI provider, output and input layouts and cardinality are carried
            // over; every other setting on the item data keeps its default.
            var dataflowItemDataLlmGeneration = new DataflowItemDataLlmGeneration();
            dataflowItemDataLlmGeneration.Prompts = this.LlmGenerationTemplate.Prompts;
            dataflowItemDataLlmGeneration.AiProvider = this.LlmGenerationTemplate.AiProvider;
            dataflowItemDataLlmGeneration.OutputLayout = this.LlmGenerationTemplate.OutputLayout;
            dataflowItemDataLlmGeneration.InputLayout = this.LlmGenerationTemplate.InputLayout;
            dataflowItemDataLlmGeneration.CardinalityType = LlmGenerationTemplate.CardinalityType;

            return dataflowItemDataLlmGeneration;

        }
    }
}
