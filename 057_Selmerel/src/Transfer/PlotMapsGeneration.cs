/*
 * Builds the data maps that carry a REST request into a plot flow's start actions and carry the
 * plot action's result back into the REST response. The constructor copies the document, actions
 * and request layout from another IHasMappingInfo. GetMapList drives the work. Each start action
 * is either rewired, when it is a context parameter or singleton, or fed from request fields. Then
 * one map from the plot action to the response content is added. Every new map is appended to the
 * shared Document.Maps, so each call makes that list longer.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.REST_Flows;
using Selmerel.Localization;
using System.Linq;

namespace Selmerel.Transfer
{
    public class PlotMapsGeneration : IHasMappingInfo, IHasRequestLayout
    {
        /// <summary>
        /// When true, InsertStartingMaps also adds Output-qualified copies of a start action's
        /// outgoing maps.
        /// </summary>
        public bool AddDepdents { get; set; } = true;

        public PlotMapsGeneration(IHasMappingInfo info, bool addDepdents)
        {
            Document = info?.Document;
            PlotAction = info?.PlotAction;
            StartActions = info?.StartActions;
            RequestLayout = info?.RequestLayout;
            AddDepdents = addDepdents;
        }

        public IEnumerable<FlowDocumentItemAction> StartActions { get; }
        public FlowDocumentItemAction PlotAction { get; }
        public FlowDocument Document { get; }
        public RecordLayout RequestLayout { get; }

        internal virtual FlowDocumentMapList GetMapList()
        {
            var list = new FlowDocumentMapList();

            // The returned list holds everything in Document.Maps, including maps that were there
            // before this call.
            list.AddRange(GetDependedActionMaps());
            return list;
        }

        private IEnumerable<FlowDocumentItemMap> GetDependedActionMaps()
        {
            StartActions.ForEach(ResolveStartActionMaps);

            Document.Maps.Add(new(PlotHelper.GetPlotActionStartMap(PlotAction), GetIntoRestResponse(), MapType.Data));
            return Document.Maps;
        }

        private void ResolveStartActionMaps(FlowDocumentItemAction start)
        {
            if (start.IsContextParameterOrSingleton)
            {
                ReplaceStartingSingletonMaps(start);
                return;
            }
            InsertStartingMaps(start);
        }

        private void InsertStartingMaps(FlowDocumentItemAction start)
        {
            var startName = start.Name;
            if (AddDepdents)
                AddDepedents(startName);
            var inboundName = GetInboundName(start);
            // Every request field maps to the same destination element, the one chosen by
            // GetElementToMap. The field's location decides whether the source path uses the
            // Headers or the Parameters segment.
            RequestLayout?.Fields.OfType<RecordField>().ToList()
                    .ForEach(field =>
                    {
                        var metaName = LocationInRequest(field.ParameterType);
                        Document.Maps.Add(new(GetFromRestRequest(field.Name, metaName), GetIntoAction(startName, inboundName, GetElementToMap(start, inboundName)), MapType.Data));
                    });
        }

        private void ReplaceStartingSingletonMaps(FlowDocumentItemAction start)
        {
            var startName = start.Name;
            var mapList = Document.Maps.GetAllOutgoingForAction(startName);
            mapList.ForEach(map =>
            {
                // Example: for start Params and start element Id, elementName is ParamsId. If a
                // request field with that name has Header location, Params.Id in the map start
                // becomes RestInput prefix, then Headers, then ParamsId. The original map stays
                // and its end is unchanged.
                var path = new ObjectPath(map.StartPath);
                var elementName = startName + path.MetaElement.Name;
                var @field = RequestLayout?.Fields.OfType<RecordField>().FirstOrDefault(x => x.Name == elementName);
                // When no request field matches, the location is empty, which leaves an empty
                // segment between the prefix and the element name.
                var metaName = GetLocationString(@field);

                Document.Maps.Add(new(map.Start.Replace(startName + "." + path.MetaElement.Name, $"{Localizable.FlowTemplates.RestInput.Prefix}.{metaName}.{elementName}"), map.End, MapType.Data));
            });
        }

        public static string GetLocationString(RecordField @field)
        {
            if (@field == null)
                return string.Empty;
            return @field.ParameterType == RestParameterLocationType.Header ? "Headers" : "Parameters";
        }

        private string GetInboundName(FlowDocumentItemAction action)
        {
            // Database-backed actions always use QueryParams. Otherwise the first referenced
            // inbound layout name is used, with Input as the fallback when that name is empty. An
            // empty string is returned when nothing is referenced.
            if (action.ItemData is IHasDbInfo)
                return "QueryParams";
            if (action.InboundMeta?.Referenced == null)
                return string.Empty;
            var inbound = action.InboundMeta.Referenced[0]?.Name;
            if (!string.IsNullOrEmpty(inbound))
                return inbound;
            else
                return "Input";
        }

        private string GetElementToMap(FlowDocumentItemAction action, string inboundName)
        {
            if (string.IsNullOrEmpty(inboundName))
                return string.Empty;
            var inbound = action.InboundMeta.Referenced[inboundName];
            // $WhereClause wins over FilePath when both exist. An empty result makes the
            // destination path from GetIntoAction end with a dot.
            if (inbound.Elements.Contains("$WhereClause"))
                return "$WhereClause";
            if (inbound.Elements.Contains("FilePath"))
                return "FilePath";
            return string.Empty;
        }

        private void AddDepedents(string startName)
        {
            var outMaps = Document.Maps.GetAllOutgoingForAction(startName);
            outMaps.ForEach(map =>
            {
                var path = new ObjectPath(map.StartPath);
                var metaElement = path.Meta;
                var maps = Document.Maps;
                // Maps that already start from the Output element are skipped. Example: Query1.Id
                // becomes Query1.Output.Id. Replace changes every occurrence of the start name in
                // the path.
                if (metaElement?.Name == "Output") return;
                maps.Add(new(map.Start.Replace(startName, startName + ".Output"), map.End, MapType.Data));
            });
        }

        #region Helpers
        protected string GetIntoRestResponse()
        {
            return $"{Localizable.FlowTemplates.RestOutput.Prefix}.{"ResponseInfo"}.{"Content"}";
        }

        protected string GetFromRestRequest(string field, string metaName)
        {
            return $"{Localizable.FlowTemplates.RestInput.Prefix}.{metaName}.{field}";
        }

        protected string GetIntoAction(string name, string metaName, string fieldName)
        {
            return $"{name}.{metaName}.{fieldName}";
        }

        protected string LocationInRequest(RestParameterLocationType location)
        {
            return location == RestParameterLocationType.Header ? "Headers" : "Parameters";
        }
        #endregion
    }
}
