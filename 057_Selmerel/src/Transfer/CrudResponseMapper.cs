/*
 * Maps each table column from the action before the response into the body root of the REST
 * output. Columns that UsesParamAndBody flags for the endpoint are skipped.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;

namespace Selmerel.Transfer;

class CrudResponseMapper : CrudMapperBase
{
    public CrudResponseMapper(DbEndpointCrudInfo endpoindInfo) : base(endpoindInfo)
    {
    }

    private string GetSource(string prevAction)
    {
        // With filter or sort on, fields are read directly under the previous action's name,
        // matching how CrudQueryMapper addresses the apply-query-params fields. Otherwise they are
        // read under its Output segment. For previous action P and column Id, that gives "P.Id" or
        // "P.Output.Id".
        var source = CrudEndpointInfo.EnableFilter || CrudEndpointInfo.EnableSort ?
            prevAction + "." : prevAction + ".Output.";

        return source;
    }

    public override void AddMaps(RDataflowDocument doc)
    {
        var fieldNames = CrudEndpointInfo.Table.Columns.Select(x => x.Name);

        var pre = Assets.GetPreResponseActionName(CrudEndpointInfo);
        var source = GetSource(pre);

        var rrOut = Localizable.FlowTemplates.RestOutput.Prefix;
        // Destination fields sit under the response body root, the same path ChangeCardinality may
        // turn into a collection.
        var destination = $"{rrOut}.Body.root.";

        fieldNames.ForEach(element =>
        {
            if (Assets.UsesParamAndBody(CrudEndpointInfo, element))
                return;

            var outboundMap = source + element;
            var inboundMap = destination + element;

            doc.Maps.Add(outboundMap, inboundMap);
        });
    }
}
