/*
 * Wraps a subflow file as a "Subflow" action and rebuilds the subflow's input and output maps
 * against the neighbouring actions. AddArtifactAction stores the path in FlowPath, and both map
 * methods reload the flow from that path, so it must run first. Maps that touch SubflowInput or
 * SubflowOutput are rewritten to run between the neighbour's Body.root and the subflow endpoint.
 * Request and response meta copy the subflow's inbound and outbound meta, renamed to Body and
 * root.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Linq;


namespace Selmerel.TransferFlowUI
{
    /// <summary>
    /// Used to handle the deployment of images that contain subflows.
    /// </summary>
    internal class DeploymentHandlerSubFlow : DeploymentHandler
    {
        internal string FlowPath { get; set; }

        public DeploymentHandlerSubFlow(StringList path) : base(path)
        {
        }

        public override FlowDocumentItemAction AddArtifactAction(string flowPath)
        {
            // Kept so AddOutgoingMaps and AddIncomingMaps can reload the same flow later.
            FlowPath = flowPath;
            var flowName = FilePath.GetFileNameWithoutExtension(flowPath);
            // The action and its data are named after the file name without its extension.
            var subFlowData = new DataflowItemDataSubflow { SubflowFilePath = new SharedResourceFilePath(flowPath), Name = flowName };
            return new FlowDocumentItemAction("Subflow", flowName) { ItemData = subFlowData, NodeBounds = new NodeBoundsInfo(new NodeBounds()) };
        }
            
        public override void AddOutgoingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination, RDataflowDocument doc)
        {
            // Reloaded from FlowPath on every call.
            var actionFlow = FlowDocument.Load(FlowPath);
            foreach (FlowDocumentItemMap map in actionFlow.Maps)
            {
                // Contains matches "SubflowOutput" anywhere in the end path, not only as its first
                // node.
                if (map.End.Contains("SubflowOutput"))
                {
                    // Example: if stripping "SubflowOutput.Total" leaves "Total", the map becomes
                    // "Sub.SubflowOutput.Total" to "Api.Body.root.Total".
                    var extractedPart = map.End.StripFirstNode('.');
                    map.Start = $"{source.Name}." + "SubflowOutput" + "." + extractedPart;
                    map.End = $"{destination.Name}." + "Body" + ".root" + "." + extractedPart;
                    // The loaded map object itself is rewritten and added to the target document.
                    doc.Maps.Add(map);
                }
            }
        }

        public override void AddIncomingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination, RDataflowDocument doc)
        {
            var actionFlow = FlowDocument.Load(FlowPath);
            foreach (FlowDocumentItemMap map in actionFlow.Maps)
            {
                if (map.Start.Contains("SubflowInput"))
                {
                    var extractedPart = map.Start.StripFirstNode('.');
                    map.Start = $"{source.Name}." + "Body" + ".root" + "." + extractedPart;
                    map.End = $"{destination.Name}." + "SubflowInput" + "." + extractedPart;
                    doc.Maps.Add(map);
                }
            }
            // The parameter-level map is added after the field maps, even when no map matched.
            doc.Maps.Add(source.Name, destination.Name, MapType.Parameter);
        }

        public override FlowDocumentItemAction AddRequestAction(string name, FlowDocumentItemAction action)
        {
            // The request is a POST whose resource and description are the given name, and whose
            // body layout comes from the subflow's inbound meta.
            var itemData = new DataflowItemDataRestRequest
            {
                Name = Localizable.FlowTemplates.RestInput.Prefix,
                Description = name,
                RestMethod = RestMethod.Post,
                Resource = name,
                RequestProcessingType = DataContracts.RequestProcessingType.IQueryable,
                BodyLayout = GetRequestMeta(action)
            };
            itemData.BuildLayout();
            return new FlowDocumentItemAction("RestInput", Localizable.FlowTemplates.RestInput.Prefix) { ItemData = itemData };
        }

        public override RecordLayout GetRequestMeta(FlowDocumentItemAction action)
        {
            // The renaming to Body and root matches the Body.root paths the maps use; it requires
            // at least one referenced object.
            var meta = action.ItemData.GetInboundMeta().CreateMetaObject();
            meta.Name = "Body";
            meta.Referenced[0].Name = "root";
            return new RecordLayout(meta);
        }

        public override MetaObject GetResponseMeta(FlowDocumentItemAction action)
        {
            var meta = action.ItemData.GetOutboundMeta().CreateMetaObject();
            meta.Name = "Body";
            meta.Referenced[0].Name = "root";
            return meta;
        }
    }
}
