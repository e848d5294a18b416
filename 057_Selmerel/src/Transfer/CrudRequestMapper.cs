/*
 * Wires the REST input action to the database action of a CRUD flow according to the HTTP verb.
 * GET joins the input to the database source with one anchor map. DELETE and PUT map the id path
 * parameter into the database destination. Every verb other than GET and DELETE maps body fields
 * column by column into the destination. A PUT therefore gets both the parameter map and the body
 * maps.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public class CrudRequestMapper : CrudMapperBase
{
    public CrudRequestMapper(DbEndpointCrudInfo endpoindInfo) : base(endpoindInfo)
    {
    }

    public override void AddMaps(RDataflowDocument doc)
    {
        if (Assets.IsGet(CrudEndpointInfo))
        {
            AddAnchorMap(doc);
        }

        if (Assets.IsDelete(CrudEndpointInfo) || Assets.IsPut(CrudEndpointInfo))
        {
            AddParameterMap(doc);
        }

        // Reached by any verb other than GET and DELETE, PUT included.
        if (!Assets.IsGet(CrudEndpointInfo) && !Assets.IsDelete(CrudEndpointInfo))
        {
            AddElementMaps(doc);
        }
    }

    private void AddParameterMap(RDataflowDocument doc)
    {
        // Uses the same key fallback as CrudRequestAction.GetParameters, so this name matches the
        // path field that action declares.
        var idName = CrudEndpointInfo.KeyColumn?.Name ?? CrudEndpointInfo.Table.Columns.First().Name;

        var outboundPrefix = Localizable.FlowTemplates.RestInput.Prefix;
        var outboundMap = $"{outboundPrefix}.Parameters.{idName}";

        var inboundPrefix = Localizable.FlowTemplates.DatabaseDest.Prefix;
        var dbInboundName = Assets.GetDbInboundName(CrudEndpointInfo.Crudtype);
        // For a key column Id, "<RestInput>.Parameters.Id" is mapped to "<DatabaseDest>.<inbound
        // name>.Id".
        var inboundMap = $"{inboundPrefix}.{dbInboundName}.{idName}";

        doc.Maps.Add(outboundMap, inboundMap);
    }

    private void AddElementMaps(RDataflowDocument doc)
    {
        var fieldNames = CrudEndpointInfo.Table.Columns.Select(x => x.Name);

        var outboundPrefix = Localizable.FlowTemplates.RestInput.Prefix;
        // Body fields are read from the root record of the request body.
        var source = $"{outboundPrefix}.Body.root.";

        var inboundPrefix = Localizable.FlowTemplates.DatabaseDest.Prefix;
        var destination = $"{inboundPrefix}.{Assets.GetDbInboundName(CrudEndpointInfo.Crudtype)}.";

        fieldNames.ForEach(element =>
        {
            // Columns that UsesParamAndBody reports for this endpoint get no body map.
            if (Assets.UsesParamAndBody(CrudEndpointInfo, element))
                return;

            var outboundMap = source + element;
            var inboundMap = destination + element;

            doc.Maps.Add(outboundMap, inboundMap);
        });
    }

    private void AddAnchorMap(RDataflowDocument doc)
    {
        var outPrefix = Localizable.FlowTemplates.RestInput.Prefix;
        var inPrefix = Localizable.FlowTemplates.DatabaseSource.Prefix;

        // The anchor joins the two actions by their prefixes rather than by field paths.
        var anchor = new FlowDocumentItemMap(outPrefix, inPrefix, MapType.UserAnchor);
        doc.Maps.Add(anchor);
    }
}
