/*
 * Runs a database copy whose sources are REST API actions described by a mapping file, writing
 * each mapped table into the data model's database. The constructor loads the mapping configs and
 * the recorded API responses, and attaches each response to the config with the same endpoint. It
 * then makes the first config current and initializes the context, which loads the data model. The
 * base class takes Items in dependency order and calls BuildDocumentToRun for each table. That
 * method makes the table's config current, builds the API dataflow, inserts a database write
 * action and wires maps into it from the API output and the input parameters. Most helpers read
 * the config through _currentConfig, so they depend on BuildDocumentToRun having set it.
 */
using System.Text.Json;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer.Dataflow;
using DataflowItemDataRestOpenApi = Selmerel.DataTransfer.REST.DataflowItemDataRestOpenApi;

namespace Selmerel.Transfer
{
	class JsonToDatabaseCopyProcessor : DatabaseCopyProcessorBase
    {
        private readonly JsonToDatabaseContext _mappingContext;
        /// <summary>
        /// Reads through to the context on every access, so reassigning CurrentConfig in
        /// BuildDocumentToRun changes what every helper below sees.
        /// </summary>
        private MappingConfig _currentConfig => _mappingContext.CurrentConfig;
        private readonly RestApiConnectInfo _apiConnectInfo;

        public override bool RequiresCopyContext => false;

        public override bool ShouldUpsert => false;

        /// <summary>
        /// Both source and target use the database info that Initialize took from the data model.
        /// </summary>
        protected override DatabaseInfo TargetDbInfo => _mappingContext.DbInfo;

        protected override DatabaseInfo SourceDbInfo => _mappingContext.DbInfo;

        protected override DataModelDocument DataModel => _mappingContext.DataModel;

        protected override IEnumerable<string> Items
        {
            // Passes every entity the context returns through GetEntitiesByOrder in insert order.
            // Tables without a mapping config are dropped, and tables needing no input parameters
            // come first.
            get { return _mappingContext.GetEntitiesByOrder(_mappingContext.GetEntities()); }
        }

        public JsonToDatabaseCopyProcessor(
            WorkflowRuntimeContext context,
            WorkflowItemDataJsonToDatabaseCopy task)
            : base(context, task)
        {
            _apiConnectInfo = task.ApiConnectInfo;
            _mappingContext = task.MappingContext;
            _mappingContext.MappingConfigs = ParseMappingConfigs(_mappingContext);
            var capiResponses = ParseCapiJsonResponses(_mappingContext);

            // A config matches an entry only when its Endpoint equals the ResourcePath exactly,
            // case included, because the dictionary uses the default string comparer. Configs with
            // no match keep their JsonResponse as it was.
            foreach (var mapping in _mappingContext.MappingConfigs)
            {
                if (capiResponses.TryGetValue(mapping.Endpoint, out var responseText))
                {
                    mapping.JsonResponse = responseText;
                }
            }

            // An empty mapping list leaves CurrentConfig unchanged.
            if (_mappingContext.MappingConfigs.Any())
            {
                _mappingContext.CurrentConfig = _mappingContext.MappingConfigs.First();
            }

            // Runs after both files are read. It throws when the data model path is missing or the
            // model fails to load.
            _mappingContext.Initialize(context);
        }

        /// <summary>
        /// Reads the file at MappingFilePath.Path with lenient JSON options: case-insensitive
        /// names, skipped comments and allowed trailing commas. A JSON null literal gives
        /// InvalidDataException. Any failure, including a missing file, is traced as an error and
        /// rethrown unchanged.
        /// </summary>
        private List<MappingConfig> ParseMappingConfigs(JsonToDatabaseContext ctx)
        {
            try
            {
                var filePath = ctx.MappingFilePath ?? throw new CPException("JSON File not found!");
                var json = File.ReadAllText(filePath.Path);
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    ReadCommentHandling = JsonCommentHandling.Skip,
                    AllowTrailingCommas = true
                };

                var configs = JsonSerializer.Deserialize<List<MappingConfig>>(json, options)
                    ?? throw new InvalidDataException("Mapping configuration JSON is invalid or empty.");
                return configs;
            }
            catch (Exception ex)
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.GeneralError, "Failed to parse mapping configuration: " + ex.Message)
                {
                    Severity = TraceSeverity.Error
                });
                throw;
            }
        }

        /// <summary>
        /// Uses the same reading and error rules as ParseMappingConfigs, keyed by ResourcePath. Two
        /// entries with the same ResourcePath make ToDictionary throw ArgumentException, which is
        /// traced and rethrown.
        /// </summary>
        private Dictionary<string, string> ParseCapiJsonResponses(JsonToDatabaseContext ctx)
        {
            try
            {
                var filePath = ctx.CapiFilePath ?? throw new CPException("Capi JSON File not found!");
                var json = File.ReadAllText(filePath.Path);
                var options = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true,
                    ReadCommentHandling = JsonCommentHandling.Skip,
                    AllowTrailingCommas = true
                };

                var entries = JsonSerializer.Deserialize<List<CapiEntry>>(json, options)
                    ?? throw new InvalidDataException("Capi JSON is invalid or empty.");
                return entries.ToDictionary(entry => entry.ResourcePath, entry => entry.ResponseText);
            }
            catch (Exception ex)
            {
                Context.TraceWriter?.Write(new TraceItem(TraceEvent.GeneralError, "Failed to parse Capi JSON: " + ex.Message)
                {
                    Severity = TraceSeverity.Error
                });
                throw;
            }
        }

        /// <summary>
        /// Both values come from the data model: the table info by name, and the layout from the
        /// entity action of that name. That action's item data must be an entity table or the cast
        /// throws.
        /// </summary>
        protected override (DbLayout, TableInfo)
            GetTargetLayoutAndTableInfo(string itemName)
        {
            var destinationTableInfo = _mappingContext.DataModel.GetTableInfo(itemName);
            var item = _mappingContext.DataModel.Actions[itemName];
            var destinationLayout = ((DataModelItemDataEntityTable)item.ItemData).DbLayout;
            return (destinationLayout, destinationTableInfo);
        }

        protected override DataflowDocument BuildDocumentToRun(string itemName)
        {
            // The lookup ignores case, and the first config with the table name wins.
            _mappingContext.CurrentConfig = _mappingContext.MappingConfigs.FirstOrDefault(c => c.TableName.Equals(itemName, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException($"Table {itemName} not found in mapping configuration.");

            var docBuilder = new CapiToDataFlowBuilder(_apiConnectInfo, TargetDbInfo,_currentConfig, DataModel);
            // Blocks on the asynchronous build because this override is synchronous.
            var dataflow = docBuilder.BuildDocument().Result;

            var target = CreateWriteToDbAction(itemName);

            var targetInput = target.Name + ".Input_Insert";
            var apiSource = dataflow.Actions.First(action => action.ItemData is DataflowItemDataRestOpenApi);
            // The write action is inserted after the collection node named by the endpoint's last
            // segment. For example, table Orders with endpoint "/v1/orders" gives
            // "Orders_API_Source.Output.Body.root.orders".
            var apiApiSourceOutput = apiSource.Name + ".Output.Body.root." + GetCollectionNodeName(_currentConfig.Endpoint);

            dataflow.InsertAction(target, apiApiSourceOutput, DropAction.InsertAfter, null, true, null).Wait();

            // Explicit MappedFrom maps come first. Then come the maps found by searching the
            // response metadata for each column name.
            AddColumnMappings(dataflow, apiSource, target);
            AddMaps(dataflow, apiSource, target);

            // A default value takes precedence, and SourceEndpoint is used only when there is
            // none. A parameter with neither gets no mapping.
            foreach (var inputParam in _currentConfig.InputParameters)
            {
                if (!string.IsNullOrEmpty(inputParam.DefaultValue))
                    AddDefaultValueMapping(dataflow, apiSource, inputParam);
                else if (!string.IsNullOrEmpty(inputParam.SourceEndpoint))
                    AddSourceEndpointMapping(dataflow, apiSource, target, inputParam);
            }

            return dataflow;
        }

        /// <summary>
        /// Maps "&lt;source&gt;.Output.&lt;MappedFrom&gt;" to
        /// "&lt;target&gt;.Input_Insert.&lt;ColumnName&gt;" for each configured column found in the
        /// target layout. MappedFrom is appended as given, so it has to carry the whole path below
        /// Output.
        /// </summary>
        private void AddColumnMappings(DataflowDocument dataflow, FlowDocumentItemAction apiSource, FlowDocumentItemAction target)
        {
            var targetInput = target.Name + ".Input_Insert";
            var apiApiSourceOutput = apiSource.Name + ".Output";

            var maps = dataflow.Maps;
            var destinationDbLayout = DataModel.GetDbLayout(_currentConfig.TableName);
            foreach (var column in _currentConfig.Columns)
            {
                // Check if target table contains the current column. There may be columns in dataModel which does not exist in the target table in DB.
                if (destinationDbLayout.DbFields.Any(field => field.Name.Equals(column.ColumnName, StringComparison.OrdinalIgnoreCase)))
                {
                    var apiApiSourcePath = apiApiSourceOutput + "." + column.MappedFrom;
                    var targetPath = targetInput + "." + column.ColumnName;

                    maps.Add(apiApiSourcePath, targetPath, MapType.Data);
                }
            }
        }

        /// <summary>
        /// Adds a constant action named "Constant_" plus the parameter name, whose value feeds the
        /// API source parameter of the same name.
        /// </summary>
        private void AddDefaultValueMapping(DataflowDocument dataflow, FlowDocumentItemAction apiSource, InputParameter inputParam)
        {
            var constAction = new FlowDocumentItemAction("ConstantValue", $"Constant_{inputParam.ParameterName}");
            var constData = new DataflowItemDataConstantValueMap
            {
                Name = constAction.Name,
                Value = inputParam.DefaultValue
            };
            constAction.ItemData = constData;

            dataflow.AddAction(constAction);

            dataflow.Maps.Add(new FlowDocumentItemMap
            {
                Start = $"{constAction.Name}.Value",
                End = $"{apiSource.Name}.Input.Parameters.{inputParam.ParameterName}"
            });
        }

        /// <summary>
        /// Wires a parameter whose value comes from a parent table. The parent row's MappedFrom
        /// column feeds the API parameter. The same value is then pulled out of the response URL by
        /// regex and written to the target column named after the parameter.
        /// </summary>
        private void AddSourceEndpointMapping(
        DataflowDocument dataflow,
        FlowDocumentItemAction apiSource,
        FlowDocumentItemAction target,
        InputParameter inputParam)
        {
            var constAction = new FlowDocumentItemAction("ConstantValue", $"RegexPattern_{inputParam.ParameterName}");
            var constData = new DataflowItemDataConstantValueMap
            {
                Name = constAction.Name,
                Value = @"[^/]+(?=/[^/]*$)"
            };
            constAction.ItemData = constData;
            dataflow.AddAction(constAction);

            var functionAction = new FlowDocumentItemAction("Function", $"RegexExtract_{inputParam.ParameterName}");
            // The cast relies on the "Function" action type creating function-map item data. The
            // first result of the GetMatchRegEx lookup supplies the function text.
            var functionData = (DataflowItemDataFunctionMap)functionAction.ItemData;
            var getMatchFunction = JaldaLinContext.Functions.Functions.GetFunction("GetMatchRegEx", true);
            functionData.Function = getMatchFunction.First().Display;
            functionAction.NodeBounds.NormalBounds.IsExpanded = true;
            functionAction.NodeBounds.NormalBounds.Width = 200;
            functionAction.NodeBounds.NormalBounds.Height = 150;
            dataflow.AddAction(functionAction);

            dataflow.Maps.Add(new FlowDocumentItemMap
            {
                Start = $"{constAction.Name}.Value",
                End = $"{functionAction.Name}.Input.pattern"
            });

            dataflow.Maps.Add(new FlowDocumentItemMap
            {
                Start = $"{apiSource.Name}.Output.ResponseInfo.ResponseUrl",
                End = $"{functionAction.Name}.Input.str"
            });

            dataflow.Maps.Add(new FlowDocumentItemMap
            {
                Start = $"{functionAction.Name}.Output.Value",
                End = $"{target.Name}.Input_Insert.{inputParam.ParameterName}"
            });

            // First throws when the dataflow has no database source action. The builder adds one
            // only when the first input parameter's SourceEndpoint ends in a nonblank segment.
            dataflow.Maps.Add(new FlowDocumentItemMap
            {
                Start = dataflow.Actions
                    .First(a => a.ItemData is DataflowItemDataSourceDatabase).Name + "." + inputParam.MappedFrom,
                End = $"{apiSource.Name}.Input.Parameters.{inputParam.ParameterName}"
            });
        }

        /// <summary>
        /// Returns the segment after the last "/", e.g. "/v1/orders" gives "orders". A trailing
        /// slash gives an empty name.
        /// </summary>
        private string GetCollectionNodeName(string source)
        {
            return source.Split("/").Last();
        }

        /// <summary>
        /// Finds the "root" output metadata and clears the default value of each of its direct
        /// elements. Returns quietly when there is no metadata or no root node.
        /// </summary>
        private void ClearDefaultValues(FlowDocumentItemAction apiSource)
        {
            if (apiSource.OutboundMeta == null)
                return;

            var rootMeta = GetOutputMeta(apiSource.OutboundMeta);
            if (rootMeta == null)
                return;

            foreach (MetaElement element in rootMeta.Elements)
            {
                element.DefaultValue = null;
            }
        }

        /// <summary>
        /// For each configured column name, searches the API output metadata below its "root" node
        /// for an element with that exact name. A match is mapped from
        /// "&lt;source&gt;.Output.Body.&lt;path&gt;" to the target column of the same name. Names
        /// with no path, or not in the target layout (case-insensitive), are skipped.
        /// </summary>
        private void AddMaps(
        DataflowDocument dataflow,
        FlowDocumentItemAction apiSource,
        FlowDocumentItemAction target)
        {
            if (apiSource.OutboundMeta == null)
            {
                return;
            }

            var targetInput = $"{target.Name}.Input_Insert";
            var apiApiSourceOutput = $"{apiSource.Name}.Output.Body";
            var destinationPaths = BuildDestinationPaths();
            var destinationDbLayout = DataModel.GetDbLayout(_currentConfig.TableName);

            var outputMetadata = GetOutputMeta(apiSource.OutboundMeta);

            var maps = dataflow.Maps;

            if (outputMetadata == null)
            {
                return;
            }

            foreach (var destinationPath in destinationPaths)
            {
                var sourcePath = BuildSourcePath(outputMetadata, destinationPath);

                if (string.IsNullOrWhiteSpace(sourcePath)
                    || !destinationDbLayout.DbFields.Any(field => field.Name.Equals(destinationPath, StringComparison.OrdinalIgnoreCase)))
                    continue;

                var fullSourcePath = apiApiSourceOutput + "." + sourcePath;
                var fullTargetPath = targetInput + "." + destinationPath;

                maps.Add(fullSourcePath, fullTargetPath, MapType.Data);
            }
        }

        /// <summary>
        /// Searches depth-first through Referenced objects for the first node named exactly "root".
        /// Returns the given node if it is root itself, and null when nothing matches.
        /// </summary>
        private static IMetaObject GetOutputMeta(IMetaObject meta)
        {
            if (meta.Name == "root")
                return meta;

            foreach (IMetaObject child in meta.Referenced)
            {
                var found = GetOutputMeta(child);
                if (found != null)
                    return found;
            }

            return null;
        }

        /// <summary>
        /// Returns the dotted path from the given node to the element, e.g. root, then items, then
        /// id gives "root.items.id". Returns an empty string when there is no match.
        /// </summary>
        private static string BuildSourcePath(IMetaObject meta, string target)
        {
            var path = new List<string>();
            if (!GetNextPathObject(meta, target, path))
            {
                return string.Empty;
            }
            return string.Join('.', path);
        }

        /// <summary>
        /// Backtracking depth-first search. It pushes the current name and succeeds on a direct
        /// element; otherwise it tries Referenced objects, then Children, and pops the name before
        /// returning false. The first match found wins.
        /// </summary>
        private static bool GetNextPathObject(IMetaObject current, string target, List<string> path)
        {
            path.Add(current.Name);

            // An object's own elements match only when named exactly like the target, and the
            // comparison is case sensitive.
            if (current.Elements.Cast<IMetaElement>().Any(element => element.Name == target))
            {
                path.Add(target);
                return true;
            }

            // A node with no Referenced objects ends the search at that node, so its Children are
            // not tried.
            if (current.Referenced.Count == 0)
            {
                path.RemoveAt(path.Count - 1);
                return false;
            }

            if (current.Referenced.Cast<MetaObject>().Any(child => GetNextPathObject(child, target, path)))
            {
                return true;
            }

            if (current.Children.Cast<MetaObject>().Any(child => GetNextPathObject(child, target, path)))
            {
                return true;
            }

            path.RemoveAt(path.Count - 1);
            return false;
        }
        /// <summary>
        /// The current config's column names, used both as search targets and as target column
        /// names.
        /// </summary>
        private List<string> BuildDestinationPaths() => _currentConfig.Columns.Select(col => col.ColumnName).ToList();
    }
}
