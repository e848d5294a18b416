/*
 * For RDataflowDocuments that are not deployed, moves the first REST request action into the
 * Transformation role. It then adds a constant action holding "application/json" and maps it into
 * the request's content type entry under its request info. TryChangeRequestRole gates the other
 * steps: when there is no request, or it already has the Transformation role, no constant or map
 * is added.
 */
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using System.Linq;
using Selmerel.Core;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;

namespace Selmerel.Transfer
{
    public class ApiFlowPreprocessor : IDocumentProcessor
    {
        public DocumentEvents ApplicableEvents => 
            DocumentEvents.Running | DocumentEvents.RegressionBaseline | DocumentEvents.RegressionCurrent;

        public bool IsApplicable(FlowDocument document, Job job = null)
        {
            return document is RDataflowDocument;
        }
        
        public void Process(FlowDocument document, DocumentEvents documentEvent, Job job, IJobMonitoringInfo info)
        {
            // The cast depends on IsApplicable having accepted only RDataflowDocument.
            var rdfDocument = (RDataflowDocument)document;
            if (rdfDocument.IsDeployed)
                return;

            if (!TryChangeRequestRole(document))
                return;

            string actionName = AddConstant(document);
            AddMap(actionName, document);
        }

        private string AddConstant(FlowDocument document)
        {
            var constant = new DataflowItemDataConstantValueMap() { Value = "application/json" };
            // The name is made unique from the localized prefix, so it cannot clash with an
            // existing action.
            string name = document.Actions.GetUniqueName(Localizable.FlowTemplates.ConstantValue.Prefix);
            constant.Name = name;

            FlowDocumentItemAction action = new("ConstantValue", name)
            {
                ItemData = constant
            };
            document.AddAction(action);

            return name;
        }
        
        private void AddMap(string actionName, FlowDocument document)
        {
            var restRequest = document.Actions.FirstOrDefault(x => x.ItemData is DataflowItemDataRestRequest);
            if (restRequest is null)
                return;

            // Maps the constant's Value onto the request's content type path. The request lookup
            // repeats the one in TryChangeRequestRole, which has already ensured a request exists.
            document.Maps.Add(new FlowDocumentItemMap(actionName + ".Value", $"{restRequest.Name}.{Selmerel.DataTransfer.REST.RequestMetaHandler.STR_ResquestInfo}.{Selmerel.DataTransfer.REST.RequestMetaHandler.STR_ContentType}"));
        }

        private bool TryChangeRequestRole(FlowDocument document)
        {
            var restRequest = document.Actions.FirstOrDefault(x => x.ItemData is DataflowItemDataRestRequest);
            if (restRequest is null || restRequest.SourceActionRole == FlowActionRole.Transformation)
                return false;
            
            document.ChangeSourceRole(restRequest.Name, FlowActionRole.Transformation);

            return true;
        }
    }
}
