/*
 * Builds the apply-query-params action for a CRUD endpoint's dataflow document. Its filter and
 * sort flags are copied from the endpoint, and its record layout is shaped from the endpoint's
 * table.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

class CrudQueryAction : CrudActionBase
{
    public CrudQueryAction(DbEndpointCrudInfo endpoindInfo) : base(endpoindInfo)
    {
    }

    /// <summary>
    /// True when either filter or sort is on. With both off, the endpoint has no query parameters
    /// to apply.
    /// </summary>
    public override bool IsApplicable => CrudEndpointInfo.EnableFilter || CrudEndpointInfo.EnableSort;

    public override void AddAction(RDataflowDocument document)
    {
        var queryParams = new DataflowItemDataApplyQueryParams
        {
            Name = Localizable.FlowTemplates.ApplyQueryParams.Prefix,
            ApplyFilter = CrudEndpointInfo.EnableFilter,
            ApplySort = CrudEndpointInfo.EnableSort,
            Layout = Assets.ToRecordLayout(CrudEndpointInfo.Table),
        };

        queryParams.BuildLayout(null);

        var action = new FlowDocumentItemAction(
            "ApplyQueryParams",
            Localizable.FlowTemplates.ApplyQueryParams.Prefix)
        {
            ItemData = queryParams
        };

        // The action is named with the ApplyQueryParams prefix, which CrudQueryMapper uses as the
        // destination of its column maps.
        document.Actions.Add(action);
    }
}
