/*
 * Derives the REST request parameters for a flow from its start actions and returns them as one
 * RecordLayout named Parameters. Database actions add a where-clause parameter, and file sources
 * add a file-path parameter defaulting to their current path. Any other action adds one parameter
 * per outgoing map in Document. Every parameter is an optional string.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    public class RequestMetaGeneration
    {
        public FlowDocument Document { get; }

        public RequestMetaGeneration(FlowDocument document)
        {
            Document = document;
        }

        public RecordLayout GetParameters(IEnumerable<FlowDocumentItemAction> startActions)
        {
            var meta = new MetaObject("Parameters");
            var requestLayout = new RecordLayout(meta);
			
            startActions.ForEach(action =>
            {
                if (action.ItemData is IHasDbInfo)
                {
                    // For an action named Orders the parameter is OrdersWhereClause, defaulting to
                    // empty.
                    requestLayout.Fields.Add(CreateParameter(action.Name + "WhereClause", string.Empty));
                } else if (action.ItemData is DataflowItemDataSourceFileBase)
                {
                    var data = action.ItemData as DataflowItemDataSourceFileBase;
                    // The current file path becomes the default, and the parameter is placed in
                    // the File location instead of the URL query.
                    requestLayout.Fields.Add(CreateParameter(action.Name + "FilePath",
                        data!.FilePath, RestParameterLocationType.File));
                }
                else
                {
                    requestLayout.Fields.AddRange(GetFromOutputMaps(action));
                }
            });
			
            return requestLayout;
        }

        public RecordField CreateParameter(string name, string? defaultValue,
            RestParameterLocationType location = RestParameterLocationType.URLQuery)
        {
            return new RecordField
            {
                Name = name,
                DataType = DataType.String,
                RestParameterRequired = false,
                ParameterType = location,
                DefaultValue = defaultValue
            };
        }

        private IEnumerable<RecordField> GetFromOutputMaps(FlowDocumentItemAction action)
        {
            var properties = new List<RecordField>();
            var maps = Document?.Maps.GetAllOutgoingForAction(action.Name, true);
            maps.ForEach(map =>
            {
                // The element at the map's start path names the parameter: action Filter with
                // element Region gives FilterRegion.
                var objectPath = new ObjectPath(map.StartPath);
                var element = (MetaElement)objectPath.GetElement();
                
                var property = CreateParameter(action.Name + element.Name, string.Empty);
                properties.Add(property);
            });

            return properties;
        }
    }
}
