/*
 * Applies to every document on run and regression events and makes two edits in order: it removes
 * annotation actions, then flags each remaining action whose item data implements
 * IDonotSupportPushdown with DoNotPushdown.
 */
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Server;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Dataflow
{
    public class DocumentModificationProcessor : IDocumentProcessor
    {
        public DocumentEvents ApplicableEvents => DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent;

        public bool IsApplicable(FlowDocument document, Job job = null)
        {
            return true;
        }

        public void Process(FlowDocument document, DocumentEvents documentEvent, Job job,
            IJobMonitoringInfo info)
        {
            RemoveAnnotations(document);

            ExemptPushdown(document);
        }

        private static void ExemptPushdown(FlowDocument document)
        {
            document.Actions.Where(item => item.ItemData is IDonotSupportPushdown)
                .ForEach(item => item.DoNotPushdown = true);
        }
        
        private static void RemoveAnnotations(FlowDocument document)
        {
            document.Actions.RemoveAll(item => item.TemplateType == FlowActionTemplateType.Annotation);
        }
    }
}
