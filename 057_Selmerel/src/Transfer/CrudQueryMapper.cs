/*
 * Maps every table column from the action that precedes sorting and filtering into the field of
 * the same name on the apply-query-params action, adding one map per column. For a column Id,
 * "<pre>.Output.Id" is mapped to "<ApplyQueryParams prefix>.Id".
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

class CrudQueryMapper : CrudMapperBase
{
    public override bool IsApplicable => CrudEndpointInfo.EnableFilter || CrudEndpointInfo.EnableSort;

    public CrudQueryMapper(DbEndpointCrudInfo endpoindInfo) : base(endpoindInfo)
    {
    }

    public override void AddMaps(RDataflowDocument doc)
    {
        var fieldNames = CrudEndpointInfo.Table.Columns.Select(x => x.Name);

        var sourceActionName = Assets.GetPreSortFilterActionName(CrudEndpointInfo.Crudtype);
        var source = sourceActionName + ".Output.";

        var queryParamsActionName = Localizable.FlowTemplates.ApplyQueryParams.Prefix;
        // The destination has no ".Output." segment, so fields are addressed directly under the
        // action name.
        var destination = queryParamsActionName + ".";

        fieldNames.ForEach(element =>
        {
            var outboundMap = source + element;
            var inboundMap = destination + element;

            // The source path comes first and the destination path second.
            doc.Maps.Add(outboundMap, inboundMap);
        });
    }
}
