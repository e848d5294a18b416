/*
 * Builds dataflow documents that expose registered functions as REST endpoints, and hands them to
 * a deployer. Each document holds three actions: a REST input, the function itself and a REST
 * output. The REST input's body layout copies the function's "Input" elements under a root
 * placeholder. The REST output's body layout copies the elements under the function's return type
 * name. Maps then wire request body fields to function inputs, and function "Output" elements to
 * response body fields. One HashSet of used names is shared across a whole generation pass, so
 * that every request resource path stays distinct.
 */
using System.Net;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferServiceSkeleton.Services;

public class RDataflowFunctionService
{
    public List<RDataflowDocument> GenerateApiFlowsForFunction()
    {
        // Only functions flagged ExposeAsApi get a document. The set is shared by every
        // CreateApiFlow call in this pass.
        var functions = JaldaLinContext.Functions.Functions.GetFunctionInfos(true);
        var processedFunctions = new HashSet<string>();

        return functions
            .Where(func => func.ExposeAsApi)
            .Select(func => CreateApiFlow(func, processedFunctions))
            .ToList();
    }

    public RDataflowDocument CreateApiFlow(FunctionInfo function, HashSet<string> processedFunctions)
    {
        // The document takes the function's category as its name, not the function's own name.
        RDataflowDocument doc = new RDataflowDocument { Name = function.Category, Description = function.Description };

        // Create and configure the main action transforming the function's input into output
        var mainAction = CreateMainAction(function);
        // This call claims a unique resource name in processedFunctions. Calling CreateApiFlow
        // again with the same set therefore gives a suffixed path.
        var requestAction = AddRequestAction(function.Name, mainAction, processedFunctions);
        var responseAction = AddResponseAction(function, mainAction);

        doc.Actions.AddRange([requestAction, responseAction, mainAction]);
        // Maps refer to actions only through dotted paths built from action names. They can be
        // added after the actions, in either order.
        AddOutgoingMaps(mainAction, responseAction, doc);
        AddIncomingMaps(requestAction, mainAction, doc);

        if (!function.IsScalar)
        {
            string rootName = RestMetaPlaceHolder.RootName;
            // For non-scalar functions, the response root under Response.<body>.<root> is marked
            // as repeating, so it can carry many records.
            doc.ChangeCardinality(responseAction.Name, $"Response.{RestMetaPlaceHolder.BodyName}.{rootName}", true);
        }

        return doc;
    }

    public void AddOutgoingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination, RDataflowDocument doc)
    {
        // The result is -1 when the source or its outbound meta is null, or when there is no
        // "Output" reference. No maps are added in that case.
        var outbound = source?.OutboundMeta?.GetReferencedIndex("Output") ?? -1;

        if (outbound >= 0)
        {
            foreach (var element in source.OutboundMeta.GetReferencedAt(outbound).Elements)
            {
                // For an action named "F" with element "Total", this maps "F.Output.Total" to
                // "<destination>.<body>.<root>.Total".
                doc.Maps.Add(new FlowDocumentItemMap
                {
                    Start = $"{source.Name}.Output.{element.Name}",
                    End = $"{destination.Name}.{RestMetaPlaceHolder.BodyName}.{RestMetaPlaceHolder.RootName}.{element.Name}"
                });
            }
        }
    }

    public void AddIncomingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination, RDataflowDocument doc)
    {
        var inbound = destination?.InboundMeta?.GetReferencedIndex("Input") ?? -1;

        if (inbound >= 0)
        {
            // The index is looked up on and applied to the destination's inbound meta.
            foreach (var element in destination.InboundMeta.GetReferencedAt(inbound).Elements)
            {
                // This mirrors the outgoing case. Element "A" maps from "<source>.<body>.<root>.A"
                // to "<destination>.Input.A".
                doc.Maps.Add(new FlowDocumentItemMap
                {
                    Start = $"{source.Name}.{RestMetaPlaceHolder.BodyName}.{RestMetaPlaceHolder.RootName}.{element.Name}",
                    End = $"{destination.Name}.Input.{element.Name}"
                });
            }
        }
    }

    private FlowDocumentItemAction CreateMainAction(FunctionInfo function)
    {
        // This creates an action of type "Function", named after the function, and shown expanded
        // at 200×150. The cast below requires its ItemData to be a DataflowItemDataFunctionMap;
        // otherwise it throws InvalidCastException.
        var mapAction = new FlowDocumentItemAction("Function", function.Name)
        {
            NodeBounds =
            {
                NormalBounds =
                {
                    IsExpanded = true,
                    Width = 200,
                    Height = 150,
                },
            },
        };
        ((DataflowItemDataFunctionMap)mapAction.ItemData).Function = function.Display;

        return mapAction;
    }

    public virtual FlowDocumentItemAction AddRequestAction(string name, FlowDocumentItemAction action, HashSet<string> processedFunctions)
    {
        // The URL uses the deduplicated name, for example "api/functions/Sum_1". Description keeps
        // the original name.
        var uniqueResourceName = GetUniqueResourceName(name, processedFunctions);

        // Create the REST request configuration
        var restRequest = new DataflowItemDataRestRequest
        {
            Name = Localizable.FlowTemplates.RestInput.Prefix,
            RestMethod = RestMethod.Post,
            Resource = "api/functions/" + uniqueResourceName,
            BodyLayout = GetRequestMeta(action),
            RequestProcessingType = RequestProcessingType.Sync,
            Description = "Function/" + name
        };

        // Build the request layout
        restRequest.BuildLayout();

        // Return the FlowDocumentItemAction
        return new FlowDocumentItemAction("RestInput", Localizable.FlowTemplates.RestInput.Prefix) { ItemData = restRequest };
    }

    public FlowDocumentItemAction AddResponseAction(FunctionInfo function, FlowDocumentItemAction action)
    {
        // The response name is the function name plus "_RestOutput". It does not pass through the
        // uniqueness set.
        var uniqueResourceName = function.Name + "_RestOutput";

        // Create the REST response configuration
        var response = new DataflowItemDataRestResponse
        {
            Name = Localizable.FlowTemplates.RestOutput.Prefix,
            UseBodyText = false,
            HttpStatusCode = HttpStatusCode.OK,
            ResponseFormat = RestFormatType.Json,
            ContentType = RestFormatType.Json.GetDescription(),
            Description = uniqueResourceName,
            Resource = uniqueResourceName,
            BodyLayout = GetResponseMeta(action, function),
        };

        // Build the response layout
        response.BuildOutputLayout();

        // Return the FlowDocumentItemAction
        return new FlowDocumentItemAction("RestOutput", Localizable.FlowTemplates.RestOutput.Prefix) { ItemData = response };
    }

    /// <summary>
    /// Wraps the action's "Input" elements, copied by name and data type only, in an object named
    /// by the root placeholder. That object is attached to an unnamed outer object, with its Parent
    /// set back to it. With no "Input" reference, the root stays empty but is still present.
    /// </summary>
    public RecordLayout GetRequestMeta(FlowDocumentItemAction action)
    {
        MetaObject obj = new MetaObject();
        MetaObject rootObject = new MetaObject { Name = RestMetaPlaceHolder.RootName };

        int inbound = action?.InboundMeta?.GetReferencedIndex("Input") ?? -1;
        if (inbound >= 0)
        {
            foreach (var element in action?.InboundMeta?.GetReferencedAt(inbound)?.Elements)
            {
                rootObject.Elements.Add(new MetaElement(element.Name, element.DataType));
            }
        }

        obj.Referenced.Add(rootObject);
        rootObject.Parent = obj;

        return new RecordLayout(obj);
    }

    public RecordLayout GetResponseMeta(FlowDocumentItemAction action, FunctionInfo function)
    {
        MetaObject obj = new MetaObject();
        MetaObject rootObject = new MetaObject { Name = RestMetaPlaceHolder.RootName };

        // The response layout looks up the function's return type name, whereas the outgoing maps
        // look up "Output".
        int outbound = action?.OutboundMeta?.GetReferencedIndex(function.ReturnTypeName) ?? -1;
        if (outbound >= 0)
        {
            foreach (var element in action?.OutboundMeta?.GetReferencedAt(outbound)?.Elements)
            {
                rootObject.Elements.Add(new MetaElement(element.Name, element.DataType));
            }
        }

        obj.Referenced.Add(rootObject);
        rootObject.Parent = obj;

        return new RecordLayout(obj);
    }

    /// <summary>
    /// Candidates are tried as baseName, then baseName_1, baseName_2 and so on. If "Sum" and
    /// "Sum_1" are taken, the result is "Sum_2". The chosen name is recorded, so later calls skip
    /// it.
    /// </summary>
    private string GetUniqueResourceName(string baseName, HashSet<string> processedFunctions)
    {
        var uniqueName = baseName;
        var counter = 1;

        while (processedFunctions.Contains(uniqueName))
        {
            uniqueName = $"{baseName}_{counter++}";
        }

        processedFunctions.Add(uniqueName);
        return uniqueName;
    }

    public void DeployFunctions(IEnumerable<RDataflowDocument> documents)
    {
        // The deployer gets a fixed project name and the context instance for the current tenant.
        FunctionApiDeployer functionApiDeployer = new FunctionApiDeployer("Function-api-project", JaldaLinContext.GetInstance(TenantContext.TenantName));
        functionApiDeployer.Deploy(documents);
    }
}
