using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferFlowUI;

/// <summary>
/// Handles the deployment process for specific Dataflow files (e.g., API & Dataflow) </summary>

internal abstract class DeploymentHandler
    : DeploymentHandlerBase
{
    /// <summary>
    /// Each path is expected to point at a dataflow file; the derived handler turns it into the
    /// action that a generated API flow will run.
    /// </summary>
    public DeploymentHandler(StringList paths) : base(paths)
    {
    }

    /// <summary>
    /// Returns a list of paths for deployable artifacts
    /// </summary>
    /// <returns> returns a List of paths</returns>
    public override StringList GetDeploymentArtifactPaths()
    {
        var deployableArtifactPaths = new StringList();
        foreach (var path in ArtifactPaths)
        {
            // Artifacts rejected by IsDeployableArtifact return null and are dropped here, so the
            // result can be shorter than ArtifactPaths and never holds empty entries.
            var pubPath = CreateApi(path);
            if (!string.IsNullOrWhiteSpace(pubPath))
            {
                deployableArtifactPaths.Add(pubPath);
            }
        }
        return deployableArtifactPaths;
    }

    #region Api Generation Logic
    /// <summary>
    /// Create a new API resource based on the selected Dataflow
    /// </summary>
    /// <param name="path"> path of the selected DF</param>
    /// <returns>returns a path of the newly created API flow</returns>
    private string CreateApi(string path)
    {
        var newDoc = new RDataflowDocument();
        var dataflowPersister = new RDataflowPersister();
        var apiName = FilePath.GetFileNameWithoutExtension(path);
        // The artifact action is built first because the request and response layouts are both
        // derived from its inbound metadata.
        var artifactAction = AddArtifactAction(path);
        if(!IsDeployableArtifact(artifactAction))
        {
            return null;
        }
        var requestAction = AddRequestAction(apiName, artifactAction);
        var responseAction = GetResponseAction(artifactAction);

        // The actions must be in the document before maps are added, since each map refers to them
        // by name as "Action.Section.Field".
        newDoc.Actions.Add(requestAction);
        newDoc.Actions.Add(responseAction);
        newDoc.Actions.Add(artifactAction);

        // Outgoing maps carry dataflow fields into the response body and headers; incoming maps
        // carry request parameters into the dataflow.
        AddOutgoingMaps(artifactAction, responseAction, newDoc);
        AddIncomingMaps(requestAction, artifactAction, newDoc);

        // The cast holds because AddRequestAction in this class always sets ItemData to a
        // DataflowItemDataRestRequest; an override must keep that type.
        return CreateFile(newDoc, dataflowPersister, (DataflowItemDataRestRequest)requestAction.ItemData);
    }
    private bool IsDeployableArtifact(FlowDocumentItemAction artifactAction)
    {
        // Shared REST API connections are deployed with their connector definitions, so they are
        // not wrapped in a generated API flow.
        return artifactAction.ItemData is not DataflowItemDataSharedRestApiConnection;
    }
    /// <summary>
    /// Saves the document as a new API flow in the project and enables it as a catalog item.
    /// returns a path to a created file  
    /// </summary>
    /// <param name="doc"> Document that contains all the actions created </param>
    /// <param name="persister"> an instance of RDataflowPersister</param>
    /// <param name="request"> an instance of DataflowItemDataRestRequest</param>
    /// <returns> path of newly created API flow></returns> 
    private string CreateFile(RDataflowDocument doc, RDataflowPersister persister, DataflowItemDataRestRequest request)
    {
        var filePath = BuildApiFlowPath(request);
        persister.SaveXmlToFile(doc, filePath);
        // The file is registered in the resource catalog right after saving so the new API flow
        // can be deployed.
        new ResourceCatalogClientController().EnableFileAsCatalogItem(filePath);
        return filePath;
    }

    /// <summary>
    /// Builds the file path for an API flow based on the provided request.
    /// </summary>
    /// <param name="request">The request containing the API method, resource, and flow type.</param>
    /// <returns>The unique file path for the API flow.</returns>
    private string BuildApiFlowPath(DataflowItemDataRestRequest request)
    {
        // Replace spaces with underscores in the name to make it valid for file paths and menu items
        var fileName =
            $"[{request.RequestProcessingType.GetDescription()}]_[{request.RestMethod}]_{request.Resource}"
                .Replace(" ", "_");

        // The name becomes, for example, "[Job]_[GET]_Orders" for a GET job request on resource
        // "Orders"; the project controller makes it unique so earlier generated flows are not
        // overwritten.
        return JaldaLinContext.Client.ProjectController.GetUniqueFilePathInProject(null, fileName,
            FileType.FlowRShared.GetExtention());
    }
    #endregion

    #region Method to add specific flow actions
    /// <summary>
    /// Create a REST Output action for either a source and destination based response
    /// </summary>
    /// <param name="action"> the artifact action whose output is returned in the response</param>
    /// <returns>FlowDocumentItemAction of RestOutput</returns>
    /// 
    public FlowDocumentItemAction GetResponseAction(FlowDocumentItemAction action)
    {
        // The response always returns 200 OK with a JSON body; header parameters come from
        // GetHeaderLayout, which derived handlers may override.
        var outAction = new DataflowItemDataRestResponse()
        {
            Name = Localizable.FlowTemplates.RestOutput.Prefix,
            UseBodyText = false,
            HttpStatusCode = System.Net.HttpStatusCode.OK,
            ResponseFormat = RestFormatType.Json,
            Parameters = GetHeaderLayout(action.ItemData),
            ContentType = RestFormatType.Json.GetDescription(),
            
        };

        // AddHeaders and the body layout are applied after BuildLayout, and BuildOutputLayout runs
        // last so it sees both.
        outAction.BuildLayout();
        
        outAction.AddHeaders();
        SetOutputLayout(outAction, GetResponseMeta(action));
        outAction.BuildOutputLayout(true);
        // The "RestOutput" action type key must match the registered action type, so the literal
        // must not be changed.
        return new FlowDocumentItemAction("RestOutput" /* do not delete */, Localizable.FlowTemplates.RestOutput.Prefix)
        {
            ItemData = outAction,
        };
    }


    /// <summary>
    /// Create a REST Input action for either a source and destination based response
    /// </summary>
    /// <param name="name"> name of the source to be exposed as API </param>
    /// <returns> FlowDocumentItemAction of REST Input</returns>
    public virtual FlowDocumentItemAction AddRequestAction(string name, FlowDocumentItemAction action)
    {
        // Every generated API is exposed as a GET job request whose resource path is the dataflow
        // file name.
        var reqAction = new DataflowItemDataRestRequest()
        {
            Name = Localizable.FlowTemplates.RestInput.Prefix,
            Description = name,
            RestMethod = RestMethod.Get,
            Resource = name,
            Parameters = GetRequestMeta(action),
            RequestProcessingType = RequestProcessingType.Job
        };

        // The "RestInput" action type key must match the registered action type, so the literal
        // must not be changed.
        return new FlowDocumentItemAction("RestInput" /* do not delete */, Localizable.FlowTemplates.RestInput.Prefix)
        {
            ItemData = reqAction,
        };
    }

    protected void SetOutputLayout(DataflowItemDataRestResponse response, MetaObject metaObject)
    {
        response.BodyLayout = new RecordLayout(metaObject);
    }

    /* Overridden in handlers to provide specific header layout */
    public virtual RecordLayout GetHeaderLayout(IFlowItemData itemData) 
        => new RecordLayout() { Name = "Headers" };


    #endregion

    #region Abstract Methods to implement in child classes
    /// <summary>
    /// Maps must use the "Name.Section.Field" form that the flow document resolves against the
    /// action names.
    /// </summary>
    public abstract void AddOutgoingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination, RDataflowDocument doc);
    public abstract void AddIncomingMaps(FlowDocumentItemAction source, FlowDocumentItemAction destination, RDataflowDocument doc);
    public abstract RecordLayout GetRequestMeta(FlowDocumentItemAction action);
    public abstract FlowDocumentItemAction AddArtifactAction(string flowPath);
    public abstract MetaObject GetResponseMeta(FlowDocumentItemAction action);
    #endregion

}
