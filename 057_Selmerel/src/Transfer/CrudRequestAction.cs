/*
 * Creates the REST input action that receives the endpoint's requests. The action carries the
 * endpoint's description, method and resource, a path parameter for the key when the CRUD type
 * allows request parameters, and a body layout when the CRUD type allows a request body. It is
 * named with the RestInput prefix, which CrudRequestMapper uses as the source of its maps.
 */
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class CrudRequestAction : CrudActionBase
{
    public CrudRequestAction(DbEndpointCrudInfo endpoindInfo) : base(endpoindInfo)
    {
    }

    public override void AddAction(RDataflowDocument document)
    {
        var request = new DataflowItemDataRestRequest
        {
            Name = Localizable.FlowTemplates.RestInput.Prefix,
            Description = CrudEndpointInfo.Description,
            RestMethod = CrudEndpointInfo.Method,
            Resource = CrudEndpointInfo.Resource,
            Parameters = GetParameters(),
            RequestProcessingType = GetProcessingType(CrudEndpointInfo.IsSync, CrudEndpointInfo.IsAsync),
        };

        SetInputLayout(request);

        var action = new FlowDocumentItemAction(
            "RestInput",
            Localizable.FlowTemplates.RestInput.Prefix)
        {
            ItemData = request
        };

        document.Actions.Add(action);
    }

    /// <summary>
    /// With both flags set the result is Both. Otherwise isSync alone decides: true/false gives
    /// Sync, and false/false or false/true gives Async.
    /// </summary>
    private RequestProcessingType GetProcessingType(bool isSync, bool isAsync)
    {
        if (isSync && isAsync)
            return RequestProcessingType.Both;

        if (!isSync)
            return RequestProcessingType.Async;

        return RequestProcessingType.Sync;
    }

    private void SetInputLayout(DataflowItemDataRestRequest request)
    {
        // Operations that cannot have a body leave the request's layouts as they are.
        if (!Assets.CanHaveRequestBody(CrudEndpointInfo.Crudtype))
            return;

        request.BuildLayout();
        // The body layout is assigned between the two build calls, so the input layout is built
        // from the endpoint's body meta.
        request.BodyLayout = new RecordLayout(Assets.GetBodyMeta(CrudEndpointInfo));
        request.BuildInputLayout(true);
    }

    private RecordLayout GetParameters()
    {
        // Returns an empty, unnamed layout instead of null when the CRUD type allows no request
        // parameters.
        if (!Assets.CanHaveRequestParams(CrudEndpointInfo.Crudtype))
            return new RecordLayout();

        // The declared key column is preferred. Without one, the table's first column is used as
        // the id parameter.
        var id = CrudEndpointInfo.KeyColumn ?? CrudEndpointInfo.Table?.Columns?.FirstOrDefault();
        var parameters = new RecordLayout()
        {
            Name = "Parameters"
        };

        var meta = new MetaElement(id.Name, id.DataType);
        // Exactly one field, the id, is declared, and it lives in the URL path. CrudRequestMapper
        // reads it as "<RestInput>.Parameters.<name>", and CrudSourceDbAction reads it as
        // "RestRequestContext.Parameters.<name>".
        parameters.Fields.Add(new RecordField(meta)
        {
            ParameterType = RestParameterLocationType.Path
        });

        return parameters;
    }
}
