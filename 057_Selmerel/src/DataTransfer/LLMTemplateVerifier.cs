/*
 * Checks an LLM generation document by turning it into dataflow LLM-generation item data and
 * running that item's own verification, with this verifier collecting the findings. The base
 * context wraps a new, empty dataflow document.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataTransfer
{
    public class LLMTemplateVerifier : FlowDocumentVerifier
    {
        private LLMGenerationDocument LLMTemplateDocument { get; set; }

        public LLMTemplateVerifier(LLMGenerationDocument document) : base(new FlowDocumentContext(new DataflowDocument(), "DataflowVerifier:159"))
        {
            this.LLMTemplateDocument = document;
        }

        public override void Verify(string actionName = null)
        {
            var dataflowItemData = LLMTemplateDocument.GetLLMTemplateItemData();
            dataflowItemData.Verify("LLM Tempalte", this);
        }
    }
}
