/*
 * Creates the REST output action that answers with JSON and status 200. Pagination is set to
 * offset when the endpoint enables it, and the body takes the endpoint's body meta. When the key
 * is not unique, the body root is turned into a collection. These steps run in a fixed order
 * around the two layout builds.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestResponse = Selmerel.DataTransfer.REST.DataflowItemDataRestResponse;

namespace Selmerel.Transfer;

class CrudResponseAction : CrudActionBase
{
    public CrudResponseAction(DbEndpointCrudInfo endpoindInfo) : base(endpoindInfo)
    {
    }

    public override void AddAction(RDataflowDocument document)
    {
        var restOutput = new DataflowItemDataRestResponse
        {
            Name = Localizable.FlowTemplates.RestOutput.Prefix,
            UseBodyText = false,
            HttpStatusCode = System.Net.HttpStatusCode.OK,
            ResponseFormat = RestFormatType.Json,
            ContentType = RestFormatType.Json.GetDescription()
        };

        // Pagination is set before any layout is built.
        AddPagination(restOutput);

        restOutput.BuildLayout();
        // The body layout is assigned between BuildLayout and BuildOutputLayout, so the output
        // layout is built from the endpoint's body meta.
        SetOutputLayout(restOutput);
        restOutput.BuildOutputLayout(true);
        // Runs last and addresses the "<RestOutput>.Body.root" path of the already built output
        // layout.
        ChangeCardinality(restOutput);

        var action = new FlowDocumentItemAction(
            "RestOutput",
            Localizable.FlowTemplates.RestOutput.Prefix)
        {
            ItemData = restOutput
        };

        document.Actions.Add(action);
    }

    private void ChangeCardinality(DataflowItemDataRestResponse response)
    {
        // With a unique key, the body root stays a single record. Otherwise it is made a
        // collection so that several rows can be returned.
        if (CrudEndpointInfo.IsKeyUnique())
            return;

        ((ICanAddMember)response).MakeCollection(Localizable.FlowTemplates.RestOutput.Prefix + ".Body.root");
    }

    private void AddPagination(DataflowItemDataRestResponse response)
    {
        // Offset when EnablePagination is set, None otherwise.
        response.ResponseOptions.PaginationPattern = CrudEndpointInfo.EnablePagination ?
            Selmerel.Core.RestPaginationPattern.Offset : Selmerel.Core.RestPaginationPattern.None;
    }

    private void SetOutputLayout(DataflowItemDataRestResponse response)
    {
        response.BodyLayout = new RecordLayout(Assets.GetBodyMeta(CrudEndpointInfo));
    }
}
