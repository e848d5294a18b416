/*
 * Rewrites a flow document so that one data-model source, or a source on the Adm provider, is
 * replaced by ordinary table sources. Process gathers the maps leaving the action, keyed by their
 * end, and chooses a path by item data type. A data-model source is expanded into one source per
 * query node plus a Join action that reads from those sources. A database-style source is swapped
 * for a single table source, and its maps are pointed at real column names. In both paths the
 * query text comes from GetAql and is parsed by AdmRuntimeContext, whose node properties supply
 * the new sources, while a SQL query source is left untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Replaces a data-model source (or a database source on the Adm provider) with the
    /// table sources behind it and rewires the maps that read from it.
    /// </summary>
    internal class DataModelSourceLineagePreprocessor
    {
        private readonly FlowDocument Document;
        private readonly DataModelInfo ModelInfo;
        private readonly FlowDocumentItemAction Action;

        public DataModelSourceLineagePreprocessor(FlowDocument document,
            FlowDocumentItemAction action, DataModelInfo dataModelInfo)
        {
            Action = action;
            Document = document;
            ModelInfo = dataModelInfo;
        }

        /// <summary>
        /// Casts the action's item data, and throws if that data has no layout, so GetSourcePaths
        /// may only run for such sources.
        /// </summary>
        private DataflowItemDataWithLayout Source => (DataflowItemDataWithLayout) Action.ItemData;

        /// <summary>
        /// True only for a SQL query source whose provider is Adm; any other item data
        /// gives false.
        /// </summary>
        private bool IsAdmQuery => (Action.ItemData as DataflowItemDataSourceSqlQuery)?.DbInfo.DataProvider == DataProviderType.Adm;

        /// <summary>
        /// A data-model source uses its own AllowCollections setting; any other source allows
        /// collections only when it is a Adm query.
        /// </summary>
        private bool AllowsCollections => Action.ItemData is DataflowItemDataSourceDataModel dataModelSource ? dataModelSource.AllowCollections : IsAdmQuery;

        public void Process()
        {
            // Selects every map whose start path begins with this action's name, such as
            // Src.Orders.Amount for action Src; ToDictionary throws if two of those maps share one
            // end.
            var targetActions = Document.Maps
                .Where(item => item.Start.GetFirstNode('.') == Action.Name)
                .ToDictionary(item => item.End, item => item);

            void ReplaceADMSources(FlowDocumentItemAction action, List<FlowDocumentItemMap> outMaps)
            {
                if (action.ItemData is DataflowItemDataSourceDataModel)
                {
                    ReplaceDataModelQueryWithCorrespondingDataSources(outMaps);
                    Document.Actions.Remove(action);

                    return;
                }

                // A SQL query source keeps its action and its maps as they are.
                if (action.ItemData is DataflowItemDataSourceSqlQuery)
                {
                    return;
                }

                // Any other source, such as a Adm database table, is swapped for a single
                // table source.
                ReplaceADMSourceWithTableSource(action, outMaps);
                Document.Actions.Remove(action);
            }

            ReplaceADMSources(Action, targetActions.Values.ToList());
        }

        private void ReplaceDataModelQueryWithCorrespondingDataSources(List<FlowDocumentItemMap> outMaps)
        {
            // The query text is built from the outgoing maps first, and AdmRuntimeContext then
            // yields the node properties whose sources become the new actions.
            var aql = GetAql(outMaps);
            var context = new AdmRuntimeContext(ModelInfo, aql, AllowsCollections);

            // Each node gets its own unique action name, distinct from the names given to the
            // other nodes as well as from the existing actions.
            var takenNames = new HashSet<string>();
            var actionNames = context.NodeProperties.Values.ToDictionary(
                x => x, x => GetUniqueActionName(GetTableName(x), takenNames));

            // Keys are the unique names and values are the node's source action, which the loop
            // below renames to its key before adding it to the document.
            var fieldToJoinAction = actionNames.ToDictionary(x => x.Value, x => x.Key.Source);

            // Maps a table name to the same unique name as above; a table used by several nodes
            // maps to the name of the first of them.
            var sourceActionMap = actionNames.Keys.GroupBy(GetTableName).ToDictionary(
                g => g.Key, g => actionNames[g.First()]);

            var rootEntity = context.AqlNodeInfo.Meta;

            var join = new FlowDocumentItemAction("Join",
                Localizable.FlowTemplates.Join.Prefix);

            // The join is added before the sources, and its item data layout collects one field
            // per outgoing map.
            Document.AddAction(join);

            string rootTableName = String.Empty;

            foreach (var fields in fieldToJoinAction.Keys)
            {
                var source = fieldToJoinAction[fields];
                // The source whose name equals the root entity's name becomes the root table; this
                // test runs before the rename on the next line changes that name.
                if (source.Name == rootEntity.Name)
                {
                    rootTableName = fields;
                }
                source.Name = fields;
                Document.AddAction(source);
            }

            foreach (var map in outMaps)
            {
                // Each old map is removed and replaced by two: one from the table field to the
                // join field, and one from the join field to the old end.
                Document.Maps.Remove(map);
                var pathNodes = map.Start.Split('.');
                var count = pathNodes.Count();
                var layout = (IHasLayout) join.ItemData;
                var fieldName = pathNodes[count - 1];
                // A field name already in the join layout gets a unique variant, so two maps
                // ending in Amount give two distinct join fields; fieldName keeps the original
                // name for reading from the table.
                if (layout.Layout.Fields.Contains(pathNodes[count - 1]))
                {
                    pathNodes[count - 1] = layout.Layout.GetUniqueName(pathNodes[count - 1]);
                }

                layout.Layout.AddField(
                    pathNodes[count - 1],
                    DataType.Any,
                    null,
                    null);

                var addJoinMap = new FlowDocumentItemMap
                {
                    End = join.Name + "." + pathNodes[count - 1]
                };

                // Example: Src.Amount has a count of 2 and reads from the root table, while
                // Src.Customer.Amount has a count of 3 and reads from the action that
                // sourceActionMap gives for Customer, so that node must match a table name from
                // GetTableName or the lookup throws.
                var firstPathNode = pathNodes[count - 2];
                if (count == 2)
                {
                    firstPathNode = rootTableName;
                }
                else
                {
                    firstPathNode = sourceActionMap[firstPathNode];
                }

                addJoinMap.Start = firstPathNode + "." + fieldName;

                var addOuterMap = new FlowDocumentItemMap
                {
                    Start = join.Name + "." + pathNodes[count - 1],
                    End = map.End
                };

                Document.Maps.Add(addOuterMap);
                Document.Maps.Add(addJoinMap);
            }
        }

        /// <summary>
        /// Takes the last '_'-separated node of the alias as the table name, which serves both as
        /// the base for action names and as the key of sourceActionMap.
        /// </summary>
        private string GetTableName(AqlNodeProperties y)
        {
            return y.Alias.GetLastNode('_');
        }

        /// <summary>
        /// Document.Actions.GetUniqueName only avoids existing actions, because the new sources are
        /// not added yet, so takenNames also rejects names handed out earlier in the same
        /// expansion; on a clash the loop retries with baseName plus 1, 2 and so on until a name is
        /// accepted.
        /// </summary>
        private string GetUniqueActionName(string baseName, HashSet<string> takenNames)
        {
            var name = Document.Actions.GetUniqueName(baseName);
            for (var i = 1; !takenNames.Add(name); i++)
            {
                name = Document.Actions.GetUniqueName(baseName + i);
            }

            return name;
        }

        private void ReplaceADMSourceWithTableSource(FlowDocumentItemAction action, List<FlowDocumentItemMap> outMaps)
        {
            // Parses the query the same way as the data-model path, but only the first node's
            // source is used as the replacement.
            var aql = GetAql(outMaps);
            var context = new AdmRuntimeContext(ModelInfo, aql, AllowsCollections);

            var dbInfo = action.GetDbInfo();

            var newSourceAction = context.NodeProperties.Values.ToArray()[0].Source;

            // The model is looked up through the old source's own connection, either in process or
            // through the provider.
            var newDataModelContext = GetDataModelInfo(action.GetDbInfo());

            if (newDataModelContext is DataModelInfo modelInfo)
            {
                // A table missing from the model leaves the new source added but the maps
                // unchanged.
                modelInfo.ModelDocument.Actions.TryGet(dbInfo.TableInfo.Name, out var sourceTable);
                Document.AddAction(newSourceAction);

                if (sourceTable != null)
                {
                    if (sourceTable.ItemData is IHasDbLayout dataWithDbLayout)
                    {
                        foreach (var map in outMaps)
                        {
                            // Each map start is rewritten from the field's layout name to its
                            // column name while keeping any middle nodes: Src.A.B.Amount keeps A.B
                            // as midPath and becomes the new source name, A.B and the column name
                            // of Amount.
                            var fieldName = map.Start.GetLastNode('.');
                            dataWithDbLayout.DbLayout.Fields.TryGet(fieldName, out var field);

                            var pathNodes = map.Start.Split('.');
                            var count = pathNodes.Length;
                            string midPath = null;
                            if (count > 2)
                            {
                                midPath = string.Join(".", pathNodes.SubArray(1, count - 2));
                            }

                            if (string.IsNullOrEmpty(midPath))
                            {
                                map.Start = newSourceAction.Name + "." + ((DbLayoutField)field).ColumnName;
                            }
                            else
                            {
                                map.Start = newSourceAction.Name + "." + midPath + "." +
                                            ((DbLayoutField)field).ColumnName;                                
                            }
                        }
                    }

                    if (newSourceAction.ItemData is IRefreshesLayout layout)
                    {
                        layout.RefreshItemDataLayout(new DesignerContext());
                    }
                }
            }

            // Other template types need nothing more; for a set-transformation source, the new
            // source takes the Transformation role and every map ending at the old action is
            // redirected to the same field path on the new one.
            if (action.TemplateType != FlowActionTemplateType.SetTransformation)
            {
                return;
            }
            
            Document.ChangeSourceRole(newSourceAction.Name, FlowActionRole.Transformation);
            var matchingInputs = Document.Maps.Where(item => item.End.GetFirstNode('.') == action.Name);
            foreach (var input in matchingInputs)
            {
                input.End = newSourceAction.Name + "." + input.End.StripFirstNode('.');
            }
        }

        private IDataModelInfo GetDataModelInfo(DatabaseInfo dbInfo)
        {
            // The cast requires the connection's provider to implement IAdmDbProvider; an
            // in-process server is instead looked up by database name.
            var provider = (IAdmDbProvider) dbInfo.GetProvider();

            if (!IsInproc(dbInfo.Server))
            {
                return provider.GetDataModelInfo(dbInfo);
            }

            return JaldaLinContext.AdmDbServer.GetDataModelInfo(dbInfo.Database);
        }

        private bool IsInproc(string url)
        {
            return url == ServerConstants.InprocServerName;
        }

        /// <summary>
        /// Builds the query text for the source; it returns null for sources that are not
        /// data-model or Adm ones.
        /// </summary>
        private string GetAql(List<FlowDocumentItemMap> outMaps)
        {
            switch (Action.ItemData)
            {
                case DataflowItemDataSourceDataModel modelSource:
                    // The map paths must be processed into the query layout before GetAQL reads
                    // it.
                    modelSource.QueryLayout.ProcessSourcePaths(GetSourcePaths(outMaps));
                    return modelSource.QueryLayout.GetAQL();
                case DataflowItemDataSourceSqlQuery query when query.DbInfo.DataProvider == DataProviderType.Adm:
                    return query.SqlStatement;
                case DataflowItemDataSourceDatabase dataSource when dataSource.DbInfo.DataProvider == DataProviderType.Adm:
                    return dataSource.DbLayout.GetSql();
                default:
                    return null;
            }
        }

        private IEnumerable<ObjectPath> GetSourcePaths(List<FlowDocumentItemMap> outMaps)
        {
            // Each map start becomes an ObjectPath and is validated against the source's outbound
            // meta before it is used.
            var paths = outMaps.Select(item => item.Start).Select(item => new ObjectPath(item)).ToArray();

            paths.ForEach(item =>
            {
                item.Validate(Source.OutboundMeta);
            });
            return paths;
        }
    }
}
