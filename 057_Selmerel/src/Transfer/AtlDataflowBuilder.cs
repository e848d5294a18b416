/*
 * Turns a parsed ATL script into a dataflow document. It visits each script command and adds
 * dataflow actions, joined by field maps, to that document. Every visitor method shares one set of
 * state: the current action, the current and previous named datasets, and the action recorded for
 * the last processed command. Most commands either insert a new action after the current one or
 * add an unconnected action and map fields into it, then may register the result as a named
 * dataset. Each dataset keeps its last action, so later commands such as join, union and use can
 * branch from it. Build runs the visitor, appends an optional analytics action and returns the
 * document; the intellisense helpers read the same state.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Edi;
using static Selmerel.Localization.Localizable;
using Selmerel.Visualization;
using MetaObjectBuilder = Selmerel.Core.MetaObjectBuilder;
using Selmerel.Oql;
using Selmerel.Parsers.Aql;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using Selmerel.Sdk;
using Selmerel.Transfer.Dataflow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using AtlScript = Selmerel.Parsers.Atl.AtlScript;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builds the document while visiting the script's commands. The constructor must run first: it
    /// creates the document and the parameters action that the variable helpers depend on.
    /// </summary>
    public class AtlDataflowBuilder : AtlVisitor
    {
        /// <summary>
        /// The one document this builder fills. Every action and map is added here, and both Build
        /// and GetDataflow return this same instance.
        /// </summary>
        private readonly DataflowDocument _dataflow;
        /// <summary>
        /// Used only as the file name when Build saves the document under the test data folder.
        /// </summary>
        private const string DataflowName = "AtlTestingFlow";

        /// <summary>
        /// Buffer of maps collected by Stack and the two unstack commands. AddMapsAndUpdateLayout
        /// adds them to the document in one call and then clears the buffer, so it is empty again
        /// before the next command.
        /// </summary>
        private readonly List<FlowDocumentItemMap> _maps = [];

        /// <summary>
        /// Action recorded at each intermediate and final command step.
        /// UpdateCurrentDatasetLastAction stamps it onto the current dataset before that dataset is
        /// left or looked up, and interpreter construction prefers it over CurrentAction.
        /// </summary>
        private FlowDocumentItemAction _lastCommandAction;

        /// <summary>
        /// Comes from the script's context. When it is null, AddAnalyticsAction does nothing.
        /// </summary>
        private readonly IAnalyticsContext _analyticsContext;

        /// <summary>
        /// First action whose template is "Parameters", or null when there is none.
        /// </summary>
        public FlowDocumentItemAction VariableItemAction => 
            _dataflow.Actions.FirstOrDefault(item => item.ActionTemplateName == "Parameters");

        /// <summary>
        /// Values supplied from outside the script. In SetVariable they override the script's value
        /// for any parameter whose name matches exactly, case included.
        /// </summary>
        public List<ParameterInfoBase> DynamicParamters = [];

        /// <summary>
        /// The repository path is set before the document is created, because CreateNewDataflow
        /// reads the archive and its path from the same repository instance.
        /// </summary>
        public AtlDataflowBuilder(AtlScript script) : base(script)
        {
            UpdateAtlProjectRepositoty(script.AtlContext.ArchiveCachePath);

            _dataflow = CreateNewDataflow();
            // The return value is ignored here. The call only ensures that the parameters action
            // is the first action in the document before any command runs.
            CreateVariableItemAction();
            DatasetList = new NamedObjectList<AtlDataset>(false);
            _analyticsContext = script.AtlContext.AnalyticsContext;
        }

        /// <summary>
        /// A null or empty path leaves the shared repository's current path unchanged. Any other
        /// value replaces the path on the single shared instance, for every user of that instance.
        /// </summary>
        private void UpdateAtlProjectRepositoty(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            AtlProjectRepository.Instance.Path = path;
        }

        /// <summary>
        /// Name given to the last action added. Spaces are removed, so "Add Column" becomes
        /// "AddColumn". SkipLast(1) leaves out that last action, so its own name is not counted as
        /// a clash. When an earlier action already holds the name, the document's unique-name rule
        /// picks a variant.
        /// </summary>
        private string CurrentCommandName
        {
            get
            {
                var currentCommandName = (CurrentCommand?.CommandName).RemoveStringAllOccurrence(" ");
                // With no current command, or a null result after removing spaces, the property
                // returns an empty string.
                if(currentCommandName is null) return string.Empty;
                var actionNames = _dataflow.Actions.SkipLast(1).Select(action => action.Name);
                return actionNames.Contains(currentCommandName)
                    ? GetUniqueActionName(currentCommandName)
                    : currentCommandName;
            }
        }

        /// <summary>
        /// The interpreter is built anew on each read. Which kind is built depends on the current
        /// command; see GetInterpreter.
        /// </summary>
        public NetInterpreter Interpreter => GetInterpreter();

        /// <summary>
        /// Context of the whole document while no action is current. Otherwise the context is
        /// scoped to the current action's name, which is how variables and parameters in
        /// expressions get resolved.
        /// </summary>
        public IFlowContext DesignerContext
        {
            get
            {
                if (CurrentAction == null)
                    return _dataflow.GetDesignerContext();

                return _dataflow.GetDesignerContext(CurrentAction.Name);
            }
        }

        /// <summary>
        /// Null when there is no current action or when its item data has no layout. GetFieldNames
        /// then returns an empty list.
        /// </summary>
        protected BaseLayout CurrentLayout => (CurrentAction?.ItemData as DataflowItemDataWithLayout)?.Layout;

        public DataflowDocument GetDataflow()
        {
            return _dataflow;
        }

        public FlowDocumentItemAction GetCurrentAction()
        {
            return CurrentAction;
        }

        /// <summary>
        /// Dataset most recently created or selected. It changes only through
        /// AddAndUpdateCurrentDataset and SetCurrentDataset.
        /// </summary>
        protected AtlDataset CurrentDataset { get; private set; }

        /// <summary>
        /// The dataset that was current before the last dataset was added: the left side of a join
        /// or union, whose right side is read just before it.
        /// </summary>
        protected AtlDataset PreviousDataset { get; private set; }

        /// <summary>
        /// Null when no dataset has been created yet.
        /// </summary>
        public string CurrentDatasetName => CurrentDataset?.Name;

        /// <summary>
        /// The action the next command builds on. Most command handlers replace it with the action
        /// they insert.
        /// </summary>
        protected FlowDocumentItemAction CurrentAction { get; private set; }

        /// <summary>
        /// Rebuilt from the current action's outbound meta on every read. Null when no action is
        /// current.
        /// </summary>
        public IMetaObject OutputMetaObject => CurrentAction == null ? null : MetaObjectBuilder.Build(CurrentAction.OutboundMeta);

        /// <summary>
        /// Lookup of datasets by name. Dataset commands check it with Contains and read it with the
        /// name indexer.
        /// </summary>
        public NamedObjectList<AtlDataset> DatasetList { get; }

        /// <summary>
        /// Variables declared in the designer context. Yields nothing when there is no context, so
        /// name checks return false instead of failing.
        /// </summary>
        private IEnumerable<IMetaElement> ContextVariableElements
            => DesignerContext?.DocumentContext.Variables.Meta.Elements.OfType<IMetaElement>()
            ?? [];

        /// <summary>
        /// Reading this creates the parameters action if the document has lost it, because
        /// GetVariableItemAction falls back to creating one.
        /// </summary>
        private ParameterInfoList Variables => GetVariableActionItemData().Parameters;

        /// <summary>
        /// Apply-to-all expressions are checked against one stand-alone field value rather than a
        /// layout. For that command the method builds an interpreter that declares a single object,
        /// Strings.ApplyToAll, holding one string element named "$" plus Strings.FieldValue. Every
        /// other command gets the interpreter of the last command's action.
        /// </summary>
        private NetInterpreter GetInterpreter()
        {
            NetInterpreter CreateSingleFieldInterpreter()
            {
                var singleFieldInterpreter = new NetInterpreter();
                singleFieldInterpreter.Declare(Strings.ApplyToAll, CreateMeta(Strings.ApplyToAll));
                return singleFieldInterpreter;

                MetaObject CreateMeta(string name)
                {
                    var dataVarsMeta = new MetaObject { Name = name };
                    dataVarsMeta.AddElement("$" + Strings.FieldValue, Selmerel.Core.DataType.String);
                    return dataVarsMeta;
                }
            }

            return CurrentCommand is AtlApplyExpToAll ? CreateSingleFieldInterpreter() : GetLastCommandInterpreter();
        }

        /// <summary>
        /// Uses the last command's action and falls back to CurrentAction. When both are null,
        /// GetCurrentActionInterpreter also returns null, because it needs the last command's
        /// action too. GetExpressionReturnType then defaults to String.
        /// </summary>
        private NetInterpreter GetLastCommandInterpreter()
        {
            var action = _lastCommandAction ?? GetCurrentAction();

            return action == null
                ? GetCurrentActionInterpreter()
                : action.ItemData.CreateInterpreter(DesignerContext);
        }

        private NetInterpreter GetCurrentActionInterpreter()
        {
            if (_lastCommandAction == null)   //This should not happen. This means that we do not have previous command to build Interpreter from
                return null;

            // Declares only that action's outbound meta under its name, so expressions can refer
            // to its fields as ActionName.Field.
            var interpreter = new NetInterpreter();
            interpreter.Declare(_lastCommandAction?.Name, _lastCommandAction?.OutboundMeta);
            return interpreter;
        }

        /// <summary>
        /// Runs after the final command. It drops maps whose ends no longer resolve and sets a
        /// meta-only preview of the last action, with no records processed. It then stamps the
        /// current dataset so lookups made after the build see its true end point.
        /// </summary>
        protected override void ProcessLastCommand()
        {
            _dataflow.RemoveInvalidMaps();

            // GetVariableItemAction creates the parameters action when it is missing, so a preview
            // target always exists even for a script with no data commands.
            var lastAction = CurrentAction ?? GetVariableItemAction();
            _dataflow.PreviewAction = lastAction;
            _dataflow.DataPreviewSettings = new DataPreviewSettings
            {
                ActionName = lastAction.Name,
                PreviewType = DataPreviewType.Meta,
                LoadSourceFromPreviewCache = false,
                MaxRecordsToProcess = 0
            };

            //Nothing to do if there is no current dataset
            if (CurrentDataset == null || CurrentAction == null)
                return;

            //Update Last Action of the dataset
            CurrentDataset.LastAction = CurrentAction;
            // Keeps the same action recorded as the last command's action as in the intermediate
            // steps, so a later UpdateCurrentDatasetLastAction sees the final state.
            _lastCommandAction = CurrentAction;
        }

        /// <summary>
        /// The current action is recorded before the base class goes on. Dataset switches in the
        /// next command stamp this action onto the dataset being left.
        /// </summary>
        protected override void ProcessIntermediateCommands()
        {
            _lastCommandAction = CurrentAction;
            base.ProcessIntermediateCommands();
        }

        /// <summary>
        /// No positions are set for the actions added here, so the document is marked for automatic
        /// layout when it is next loaded. The archive path is null when the repository has no
        /// project context.
        /// </summary>
        private static DataflowDocument CreateNewDataflow()
        {
            var dataflow = new DataflowDocument
            {
                AutoLayoutOnNextLoad = true,
                Archive = AtlProjectRepository.Instance.ProjectContext,
                ArchivePath = AtlProjectRepository.Instance.ProjectContext?.Path
            };

            return dataflow;
        }

        /// <summary>
        /// Stamps the current dataset with the last command's action before handing out the list,
        /// so a caller reading that dataset sees its latest action.
        /// </summary>
        private NamedObjectList<AtlDataset> GetUpdatedDatasets()
        {
            //Make sure CurrentDataset's LastAction is updated
            UpdateCurrentDatasetLastAction();
            return DatasetList;
        }

        /// <summary>
        /// The name is checked before any stamping, so an unknown or null name throws an
        /// AtlException that names the dataset.
        /// </summary>
        private AtlDataset GetDatasetByName(string datasetName)
        {
            //Make sure dataset name exists
            if (datasetName == null || !DatasetList.Contains(datasetName))
                throw new AtlException(string.Format(Messages.DatasetNameNotExist.Text, datasetName));

            return GetUpdatedDatasets()[datasetName];
        }

        /// <summary>
        /// Throws through GetDatasetByName when the name is unknown.
        /// </summary>
        public FlowDocumentItemAction GetDatasetLastAction(string datasetName)
        {
            //Make sure we return updated dataset.
            return GetDatasetByName(datasetName).LastAction;
        }

        /// <summary>
        /// Adds a new Passthru2 that carries every field of the dataset's last action and returns
        /// that passthrough. Join and union then read from this copy and leave the dataset's own
        /// chain as it was.
        /// </summary>
        private FlowDocumentItemAction GetDatasetLastActionWithPassthroughAttached(string datasetName)
        {
            var action = GetDatasetLastAction(datasetName);
            return AddPassthroughToAction(action);
        }

        /// <summary>
        /// Throws when the dataset's last action has no layout. Callers can rely on a non-null
        /// result.
        /// </summary>
        protected BaseLayout GetDatasetLayout(string datasetName)
        {
            var action = GetDatasetLastAction(datasetName);
            if (action.ItemData is DataflowItemDataWithLayout itemDataWithLayout)
                return itemDataWithLayout.Layout;

            throw new AtlException(string.Format(Messages.DatasetNotHaveLayout.Text, datasetName));
        }

        /// <summary>
        /// Visiting the script fills the document. The analytics action is added afterwards so it
        /// hangs off whatever action is current at the end. In QA, debug or instrumentation mode a
        /// copy is saved as AtlTestingFlow.df.
        /// </summary>
        public DataflowDocument Build()
        {
            RunVisitor();

            AddAnalyticsAction();

            if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
            {
                _dataflow.Save(FilePath.Combine(JaldaLinContext.Paths.TestData, $@"{DataflowName}.df"), null);
            }

            return _dataflow;
        }

        /// <summary>
        /// The interface is cast to DataTransfer.AnalyticsContext, so any other implementation
        /// fails the cast. The new action's template comes from ActionName, and its item data is
        /// replaced when the context supplies one. The current action's fields are mapped into it,
        /// analysis flags are set on its layout, and it becomes the current action.
        /// </summary>
        private void AddAnalyticsAction()
        {
            if (_analyticsContext == null)
                return;

            var analyticsContext = (DataTransfer.AnalyticsContext)_analyticsContext;

            var action = CreateNewAction(analyticsContext.ActionName);

            if (analyticsContext.ItemData != null)
            {
                action.ItemData = analyticsContext.ItemData;
            }

            // Only item data that renders HTML takes the preview type from the context.
            if (action.ItemData is ISupportsHTMLRendering visualizationAction)
            {
                visualizationAction.previewType = analyticsContext.PreviewType;
            }

            _dataflow.AddAction(action, analyticsContext.ActionName, true);

            // The as-cast gives null for item data without a layout, and AddMaps then does
            // nothing.
            AddMaps(action.ItemData as IHasLayout);
            AddPrerequisites(action.ItemData);

            CurrentAction = action;
        }

        /// <summary>
        /// The action is named after the loaded template's own Name, not after the name passed in.
        /// </summary>
        private FlowDocumentItemAction CreateNewAction(string actionName)
        {
            var template = FlowTemplateLoader.Instance.Get(actionName);
            return new FlowDocumentItemAction(template,template.Name);
        }

        /// <summary>
        /// Each outbound field of the current action gets a map into the new action's Input node. A
        /// field with the same name is added to the target layout when missing; an existing one
        /// keeps its type. A field Amount of action Filter, going to Regression, maps
        /// "Filter.Amount" to "Regression.Input.Amount".
        /// </summary>
        private void AddMaps(IHasLayout action)
        {
            if (CurrentAction == null || action == null)
                return;

            foreach (var field in CurrentAction.OutboundMeta.Elements.Cast<BaseField>())
            {
                if (!action.Layout.Fields.Contains(field.Name))
                {
                    action.Layout.AddField(field.Name, field.DataType);
                }

                var map = new FlowDocumentItemMap()
                {
                    Start = $"{CurrentAction.Name}.{field.Name}",
                    End = $"{action.Name}.{"Input"}.{field.Name}"
                };

                _dataflow.Maps.Add(map);
            }
        }

        /// <summary>
        /// The flags are set by position: the dependent-variable index and the time index select
        /// fields in the layout by ordinal, so both must fall inside the layout's field count.
        /// Smoothing item data then builds its field properties from the finished layout.
        /// </summary>
        private void AddPrerequisites(IFlowItemData itemData)
        {
            if (itemData is INeedsDependentVariable depVarItemData)
            {
                ((IHasLayout)itemData).Layout.Fields[depVarItemData.DependentVariableIndex].IsDependent = true;
            }

            if (itemData is INeedsTimeSeriesVariable timeSeriesItemData)
            {
                ((IHasLayout)itemData).Layout.Fields[timeSeriesItemData.Tindex].IsTimeVariable = true;
            }

            if (itemData is DataflowItemDataTimeSeriesSmoothing item)
            {
                item.BuildFieldProperties();
            }
        }

        /// <summary>
        /// Inserts an ExcelDest action after the current action. File path and worksheet come from
        /// computed values, while the start address uses the raw value. The first row is always
        /// written as headers, and the append flag comes from the command.
        /// </summary>
        public override void WriteToExcel(AtlWriteToExcel command)
        {
            var layout = GetLayoutForNewActionTemplate("ExcelDest");
            if (CurrentAction == null) return;

            var itemData = (DataflowItemDataDestinationExcel)CurrentAction.ItemData;
            var atlFileInfo = (AtlExcelFileInfo)command.FileInfo;

            itemData.FilePath = atlFileInfo.FilePath.ComputedValue?.ToString();
            var excelLayout = (ExcelLayout)itemData.Layout;
            itemData.FirstRowContainsHeaders = true;
            itemData.Worksheet = atlFileInfo.Worksheet?.ComputedValue?.ToString();
            excelLayout.WriterOptions.StartAddress = atlFileInfo.StartAddress?.Value?.ToString();
            excelLayout.WriterOptions.Append = atlFileInfo.IsAppend;
        }

        /// <summary>
        /// When the command gives no delimiters, the defaults are used, and the column and row
        /// delimiters are read from that set. The first row always holds headers.
        /// </summary>
        public override void WriteToDelimited(AtlWriteToDelimited command)
        {
            var layout = GetLayoutForNewActionTemplate("DelimitedDest");
            if (CurrentAction == null) return;

            var itemData = (DataflowItemDataDestinationDelimited)CurrentAction.ItemData;
            var atlFileInfo = (AtlDelimitedFileInfo)command.FileInfo;
            var fileDelimiters = atlFileInfo.FileDelimiters ?? FileDelimiters.GetDefaultDelimiters();

            itemData.FilePath = atlFileInfo.FilePath.ComputedValue?.ToString();
            itemData.FirstRowContainsHeaders = true;
            itemData.FieldDelimiter = fileDelimiters.GetColumnDelimiterValue();
            itemData.RecordDelimiter = fileDelimiters.GetRowDelimiterValue();

            var delimitedLayout = (DelimitedLayout)itemData.Layout;
            delimitedLayout.WriterOptions.Append = atlFileInfo.IsAppend;
        }

        /// <summary>
        /// Adds a record-level log action. The file path is wrapped as a shared resource path, and
        /// the error limit is converted with Convert.ToInt32, which turns a null value into 0.
        /// GenerateNewFile is stored as appending the date and time to the file name.
        /// </summary>
        public override void WriteToRecordLevelLog(AtlWriteToRecordLevelLog command)
        {
            var layout = GetLayoutForNewActionTemplate("Log");
            if (CurrentAction == null) return;

            var actionItemData = (DataflowItemDataRecordLevelLog)CurrentAction.ItemData;
            var recordLevelFileInfo = (AtlRecordLevelLogFileInfo)command.FileInfo;

            // Only All, Warning and ErrorAndWarning are mapped explicitly. Every other log type,
            // Error included, becomes LogLevelType.Error.
            LogLevelType GetLogType()
            {
                return recordLevelFileInfo.RecordLogType switch
                {
                    LogType.All => LogLevelType.All,
                    LogType.Warning => LogLevelType.Warnings,
                    LogType.ErrorAndWarning => LogLevelType.ErrorsAndWarnings,
                    _ => LogLevelType.Error
                };
            }

            actionItemData.FilePath = new SharedResourceFilePath(recordLevelFileInfo.FilePath.ComputedValue?.ToString());
            actionItemData.StopAfterErrorCount = Convert.ToInt32(recordLevelFileInfo.Limit.Value);
            actionItemData.LogLevel = GetLogType();
            actionItemData.AppendDateTimeToFileName = recordLevelFileInfo.GenerateNewFile;
        }

        /// <summary>
        /// The database source is configured from the named shared connection, which must exist (it
        /// is matched by exact name) or an AtlException is thrown. The table layout is then read
        /// from the table. A failure to build the layout is reported at the table name's position
        /// in the script.
        /// </summary>
        public override void ReadFromTable(AtlReadFromTable command)
        {
            GetLayoutForNewActionTemplate("DatabaseSource");
            if (CurrentAction == null) return;

            var action = CurrentAction;
            var actionITemData = (DataflowItemDataSourceDatabase)CurrentAction.ItemData;

            actionITemData.DbInfo = CommonPushdownMethods.GetDbInfo(GetSharedConnection(command.Connection));
            actionITemData.TableInfo = new TableInfo(command.Table.Name.Token, command.Table.Schema.Token);
            actionITemData.SharingConnection = true;
            actionITemData.SharedConnectionName = command.Connection.Token;

            // The layout is built only after connection and table are set, because building it
            // reads them.
            BuildLayout(actionITemData, command.Table.Name.TextRange);
            AddAndUpdateCurrentDataset(command.DestinationDataset.Token, command.TextRange, action);
        }

        /// <summary>
        /// Same steps as reading a table, but the layout comes from the SQL statement. A layout
        /// error points at the query text instead of a table name.
        /// </summary>
        public override void ReadFromQuery(AtlReadFromQuery command)
        {
            var layout = GetLayoutForNewActionTemplate("SQLQuerySource");
            if (CurrentAction == null) return;

            var action = CurrentAction;
            var actionItemData = (DataflowItemDataSourceSqlQuery)CurrentAction.ItemData;

            actionItemData.DbInfo = CommonPushdownMethods.GetDbInfo(GetSharedConnection(command.Connection));
            actionItemData.SharingConnection = true;
            actionItemData.SharedConnectionName = command.Connection.Token;
            actionItemData.SqlStatement = command.Query.GetSqlStatement();

            BuildLayout(actionItemData, command.Query.GetQueryTextRange());
            AddAndUpdateCurrentDataset(command.DestinationDataset.Token, command.TextRange, action);
        }

        /// <summary>
        /// Loads the named shared source from the repository and throws at the name's position when
        /// none exists. A name already used in the document is replaced with a unique one.
        /// AddAction then renames the new action to the current command's name.
        /// </summary>
        public override void LoadSource(AtlReadFromSource command)
        {
            CurrentAction = GetSharedSource(command.SharedAction);

            if (_dataflow.Actions.Contains(CurrentAction.Name))
            {
                CurrentAction.Name = GetUniqueActionName(CurrentAction.Name);
            }

            AddAction(CurrentAction);
        }

        /// <summary>
        /// Follows LoadSource: the current action must be the loaded source, and its item data is
        /// cast to a source. Command parameters are written into the source's parameter object, an
        /// optional column selection is applied, and the destination dataset is registered.
        /// </summary>
        public override void ReadFromSharedAction(AtlReadFromSource command)
        {
            if (CurrentAction == null) return;

            var itemData = (DataflowItemDataSource)CurrentAction.ItemData;

            void PopulateSourceParameters()
            {
                var parametersProcessor = new ActionParameterProcessor((IHasResolvableParameters)itemData, DesignerContext?.DocumentContext);
                var parameters = parametersProcessor.BuildParameters();

                command.Parameters.ForEach(parameter =>
                {
                    string title = parameter.Name.Token;
                    string value = (parameter.Value.Expression as AeConstant)?.Value.ToString();
                    var path = new ObjectPath(parametersProcessor.Meta.Name + "." + title);
                    path.Validate(parametersProcessor.Meta);
                    parameters.SetValue(path, value);
                });

                parametersProcessor.SaveParameters(parameters);
            }

            PopulateSourceParameters();

            // Captured before AddMapsForSelectedFields replaces CurrentAction. The dataset then
            // records the loaded source as its source action, while its last action is the
            // selection passthrough.
            var action = CurrentAction;

            if (command.SelectQuery != null)
            {
                AddMapsForSelectedFields(command.SelectedItems, itemData.Layout);
            }

            AddAndUpdateCurrentDataset(command.DestinationDataset.Token, command.TextRange, action);
        }

        /// <summary>
        /// Each selected identifier is resolved to a path inside the source layout. The first try
        /// keeps the part after the token's first dot, so "t.Amount" in layout "Src" becomes
        /// "Src.Amount". When that path does not resolve, the whole token is tried, giving
        /// "Src.t.Amount". Entries that resolve to nothing, or to a non-field element, are skipped.
        /// </summary>
        private void AddMapsForSelectedFields(IEnumerable<AqlSelectItemBase> selectedItems, IMetaObject itemDataLayout)
        {
            var mapFields = selectedItems.OfType<AqlSelectItem>()
                .Select(item => item.Expression)
                .OfType<AeExpression>()
                .Select(item =>
                {
                    var layoutName = itemDataLayout.Name;
                    var token = item.Token;

                    var path = token.Contains('.')
                        ? layoutName + token.Substring(token.IndexOf('.'))
                        : layoutName + "." + token;

                    var meta = itemDataLayout.GetMetaFromPath(path);
                    if (meta != null)
                        return (path, meta);

                    path = layoutName + "." + token;
                    return (path, itemDataLayout.GetMetaFromPath(path));
                });

            // The passthrough is added without any maps, so it receives only the selected fields,
            // and only through the maps made below.
            CurrentAction = GetNewDisconnectedAction("Passthru2");
            var layout = GetActionLayout(CurrentAction);

            foreach ((string path, var metaElement) in mapFields)
            {
                // Groups or other non-field elements resolved from the path are skipped silently.
                if (metaElement is not BaseField columnToSelect) continue;

                var field = new RecordField(columnToSelect)
                {
                    Name = layout.GetUniqueName(columnToSelect.Name)
                };

                layout.Fields.Add(field);

                // Wait blocks on the asynchronous add, so each map is in the document before the
                // next field is processed.
                _dataflow.AddMap(GetMapForPaths(path, $"{layout.Name}.{field.Name}"), null, AutoMapperMatchType.FuzzyMatch).Wait();
            }
        }

        /// <summary>
        /// Wraps any exception from building the layout in an AtlException. That exception carries
        /// the script position and the original message, so the editor can underline the faulty
        /// text.
        /// </summary>
        private static void BuildLayout(DataflowItemDataWithLayout itemDataWithLayout, EditorTextRange editorTextRange)
        {
            try
            {
                itemDataWithLayout.BuildLayout(null, LayoutBuildingModes.Default);
            }
            catch (Exception exception)
            {
                throw new AtlException(editorTextRange, string.Format(Messages.ErrorInBuildingLayout.Text, exception.Message));
            }
        }

        public DataflowItemDataParameter GetVariableActionItemData()
        {
            // The cast assumes the action found by template name "Parameters" carries parameter
            // item data.
            return (DataflowItemDataParameter)GetVariableItemAction().ItemData;
        }

        private FlowDocumentItemAction GetVariableItemAction()
        {
            // Creates the parameters action on demand, so callers always get one.
            return GetExistingVariableItemAction() ?? CreateVariableItemAction();
        }

        /// <summary>
        /// Its name is made unique from the localized description of the Parameters template. It is
        /// added straight to Actions, so this step does no meta reset or renaming.
        /// </summary>
        private FlowDocumentItemAction CreateVariableItemAction()
        {
            var variableItemAction =
                new FlowDocumentItemAction("Parameters", GetUniqueActionName(Selmerel.Localization.Localizable.FlowTemplates.Parameters.Description));

            _dataflow.Actions.Add(variableItemAction);

            return variableItemAction;
        }

        private FlowDocumentItemAction GetExistingVariableItemAction()
        {
            bool IsVariableActionPresent() =>
                _dataflow.Actions.Any(item => item.ActionTemplateName == "Parameters");

            // Both checks use the same template test, so a non-null result is always a Parameters
            // action.
            return !IsVariableActionPresent() ? null : VariableItemAction;
        }

        protected bool? VariableNameExists(string variableName)
        {
            // Comparison is case-insensitive. The result is false when there is no designer
            // context.
            return ContextVariableElements.Any(item => item.Name.EqualsCi(variableName));
        }

        /// <summary>
        /// Case-insensitive. False when the repository has no shared source list.
        /// </summary>
        protected static bool SharedActionExists(string sharedActionName)
        {
            var sharedSources = AtlProjectRepository.Instance.SharedSourcesName;
            return sharedSources != null && sharedSources.Any(item => item.Name.EqualsCi(sharedActionName));
        }

        /// <summary>
        /// Case-insensitive. False when there is no shared connection list, whereas
        /// GetSharedConnection matches names exactly.
        /// </summary>
        protected static bool SharedConnectionExists(string sharedConnectionName)
        {
            var sharedConnections = AtlProjectRepository.Instance.SharedConnections;
            return sharedConnections != null && sharedConnections.Any(item => item.Name.EqualsCi(sharedConnectionName));
        }

        /// <summary>
        /// Case-insensitive. False when the repository has no lookup list.
        /// </summary>
        protected static bool SharedLookUpExists(string sharedLookUpName)
        {
            var sharedActionsWithLookUp = AtlProjectRepository.Instance.SharedActionsWithLookUp;
            return sharedActionsWithLookUp != null &&
                   sharedActionsWithLookUp.Any(item => item.Name.EqualsCi(sharedLookUpName));
        }

        /// <summary>
        /// Throws an AtlException at the name's position when the repository returns null for the
        /// token.
        /// </summary>
        protected static FlowDocumentItemAction GetSharedSource(AlBase sharedActionName)
        {
            return AtlProjectRepository.Instance.GetSharedAction(sharedActionName.Token) ??
                   throw new AtlException(sharedActionName.TextRange,
                       string.Format(Messages.SharedActionWithSourceNotFound.Text, sharedActionName));
        }

        /// <summary>
        /// Matches the token exactly, case included. A missing list or missing name throws an
        /// AtlException at the name's position. SingleOrDefault throws if two connections share the
        /// name.
        /// </summary>
        private static FlowDocumentItemAction GetSharedConnection(AlBase sharedConnectionName)
        {
            var action = AtlProjectRepository
                .Instance.SharedConnections?.SingleOrDefault(item => item.Name == sharedConnectionName.Token);

            return action ??
                   throw new AtlException(sharedConnectionName.TextRange,
                       string.Format(Messages.SharedConnectionNotFound.Text, sharedConnectionName));
        }

        /// <summary>
        /// Same lookup rules as GetSharedConnection, applied to actions that hold lookups.
        /// </summary>
        protected static FlowDocumentItemAction GetSharedLookUp(AlBase sharedLookUpName)
        {
            var sharedLookUpAction = AtlProjectRepository
                .Instance.SharedActionsWithLookUp?.SingleOrDefault(item => item.Name == sharedLookUpName.Token);

            return sharedLookUpAction ??
                   throw new AtlException(sharedLookUpName.TextRange,
                       string.Format(Messages.SharedLookUpNotFound.Text, sharedLookUpName));
        }

        /// <summary>
        /// Registers a new named dataset ending at the current action and makes it current; the old
        /// current dataset becomes PreviousDataset. A null name leaves all dataset state as it is,
        /// so commands without a destination keep extending the current dataset.
        /// </summary>
        private void AddAndUpdateCurrentDataset(string datasetName, EditorTextRange textRange = null, FlowDocumentItemAction sourceAction = null)
        {
            //We do not need to do anything in this case
            if (datasetName == null) return;

            //Update last action of currently active dataset
            UpdateCurrentDatasetLastAction();

            if (CurrentAction == null)
                throw new AtlException(string.Format(Messages.CurrentActionNotFoundForDataset.Text, datasetName));

            //If Destination dataset Name is provided then we create a new dataset
            var dataset = new AtlDataset(datasetName, CurrentAction, sourceAction) { TextRange = textRange};
            AddDataset(dataset);
            UpdateCurrentDataset();

            void UpdateCurrentDataset()
            {
                PreviousDataset = CurrentDataset;
                CurrentDataset = dataset;
            }
        }

        /// <summary>
        /// Uses the last command's action rather than CurrentAction, so a dataset records where its
        /// last finished command left it. Nothing changes before any dataset or command exists.
        /// </summary>
        private void UpdateCurrentDatasetLastAction()
        {
            if (CurrentDataset != null && _lastCommandAction != null)
            {
                CurrentDataset.LastAction = _lastCommandAction;
            }
        }

        private void AddDataset(AtlDataset dataset)
        {
            DatasetList.Add(dataset);
        }

        /// <summary>
        /// Inserts a Distinct action keyed on the listed columns. When no columns are listed, no
        /// keys are added.
        /// </summary>
        public override void Distinct(AtlDistinct command)
        {
            var layout = GetLayoutForNewActionTemplate("Distinct");

            if (CurrentAction == null) return;

            var itemData = (DataflowItemDataDistinct) CurrentAction.ItemData;

            itemData.KeyFieldNames
                .AddRange(command.Columns.Nodes?.Select(item => item.Name.Token) ?? Enumerable.Empty<string>());

            AddAndUpdateCurrentDataset(command.DestinationDataset?.Token);
        }

        /// <summary>
        /// Inserts an Expression action and adds the new field to its layout. The type defaults to
        /// String and the header to the field name. With no index given, Convert.ToInt32 of null is
        /// 0, so the field is inserted as the first column.
        /// </summary>
        public override void AddColumn(AtlAddColumn command)
        {
            CurrentAction = InsertAndAutoMapAction("Expression");
            var layout = GetActionLayout(CurrentAction);
            var destinationColumn = command.Column;

            var field = layout.CreateField();
            field.Name = destinationColumn.Name.Token;
            field.DataType = destinationColumn.DataType?.Type ?? Selmerel.Core.DataType.String;
            field.Expression = destinationColumn.Expression?.Expression?.Expression;
            field.Header = destinationColumn.Header?.Token ?? field.Name;

            layout.Fields.Insert(Convert.ToInt32(destinationColumn.Index?.Value), field);

            AddAndUpdateCurrentDataset(command.DestinationDataset?.Token);
        }

        /// <summary>
        /// Inserts a Filter action whose item data holds the filter expression text from the
        /// command.
        /// </summary>
        public override void Filter(AtlFilter command)
        {
            var layout = GetLayoutForNewActionTemplate("Filter");
            if (CurrentAction == null) return;

            var itemData = (DataflowItemDataFilter)CurrentAction.ItemData;
            itemData.Expression = command.FilterExpression.Expression.Expression;

            AddAndUpdateCurrentDataset(command.DestinationDataset?.Token);
        }

        /// <summary>
        /// With no column list, one ApplyToAll action cleanses every field. With a list, the listed
        /// fields go through an ApplyToAll action and the rest through a passthrough. Both are fed
        /// from the current action, joined into one passthrough, and reordered to the original
        /// field order by a final passthrough.
        /// </summary>
        public override void CleanseData(AtlCleanseData command)
        {
            IFlowItemData ApplyToAllColumns()
            {
                // ApplyToAll is not Passthru2, so UpdateCurrentAction always inserts a new action
                // here.
                UpdateCurrentAction("ApplyToAll");

                return CurrentAction.ItemData;
            }

            IFlowItemData ApplyToSelectedColumns()
            {
                var columnNames = command.Columns.Nodes?.Select(item => item.Name.Token) ?? Enumerable.Empty<string>();

                if (CurrentAction == null)
                {
                    throw new AtlException(this.CurrentCommandTextRange,
                        Messages.CurrentActionNotFound.Text);
                }

                // The field list of the action before the cleanse. The final reorder uses it for
                // original positions.
                var fields = GetActionLayout(CurrentAction).Fields;

                // These are selected fields
                var selectedFields = XmlConverter.CloneObject(fields).Cast<BaseField>().Where(item => columnNames.Contains(item.Name)).ToList();

                // Clear expressions from selected fields by setting to string.Empty
                selectedFields.Where(item => !string.IsNullOrEmpty(item.Expression)).ForEach(item => item.Expression = string.Empty);

                // These are source fields on which cleanse action will run
                var sourceFields = XmlConverter.CloneObject(fields).Cast<BaseField>().Where(item => !columnNames.Contains(item.Name)).ToList();

                // Clear expressions from source fields by setting to string.Empty
                sourceFields.Where(item => !string.IsNullOrEmpty(item.Expression)).ForEach(item => item.Expression = string.Empty);

                // Adding cleanse action just for selected fields
                var selectedItem = InsertAndAutoMapSelectedColumns("ApplyToAll", selectedFields);

                // Adding passthrough for remaining fields aka source fields
                var passThroughAction = InsertAndAutoMapSelectedColumns("Passthru2", sourceFields);

                // Adds the cleansed fields to the end of the passthrough, mapped from the
                // ApplyToAll action. The passthrough becomes current, holding untouched fields
                // first and cleansed fields after them.
                CurrentAction = AutoMapFields(selectedItem.Name, passThroughAction, selectedFields);

                // Adding passthough for sorting its fields back to layout order
                CurrentAction = InsertAndAutoMapAction("Passthru2");

                var passthroughFields = GetActionLayout(CurrentAction).Fields;
                // Each cleansed field moves back to its original index. With fields A, B, C and B
                // cleansed, the passthrough holds A, C, B, and moving B from index 2 to index 1
                // restores A, B, C.
                selectedFields.ForEach(item =>
                {
                    passthroughFields.MoveField(passthroughFields.IndexOf(item.Name), fields.IndexOf(item.Name));
                });

                return selectedItem.ItemData;
            }

            // Either path returns the ApplyToAll item data that receives the cleansing options.
            SetDataCleanseProperties((DataflowItemDataApplyToAll)(command.Columns != null ? ApplyToSelectedColumns() : ApplyToAllColumns()), command);
        }

        /// <summary>
        /// Copies the options of the matched command subtype onto the item data. A command type
        /// without a case here leaves every option at its current value.
        /// </summary>
        private static void SetDataCleanseProperties(DataflowItemDataApplyToAll itemData, AtlCleanseData command)
        {
            switch (command)
            {
                case AtlChangeCase changeCase:
                    ProcessAlphaCase(changeCase);
                    break;

                case AtlReplaceNulls replaceNulls:
                    ProcessReplaceNulls(replaceNulls);
                    break;

                case AtlRemoveCharacters removeChars:
                    ProcessRemoveCharacters(removeChars);
                    break;

                case AtlTrim trimSpaces:
                    ProcessTrimWhitespaces(trimSpaces);
                    break;

                case AtlFindReplace findReplace:
                    ProcessFindReplace(findReplace);
                    break;
            }

            void ProcessAlphaCase(AtlChangeCase changeCase)
            {
                itemData.ModifyAlphaCase = changeCase.AlphaCase;
            }

            void ProcessReplaceNulls(AtlReplaceNulls replaceNulls)
            {
                itemData.ReplaceNullStringsWithBlanks = replaceNulls.ReplaceNullStringsWithBlanks;
                itemData.ReplaceNullNumericsWithZeros = replaceNulls.ReplaceNullNumericsWithZeros;
            }

            void ProcessRemoveCharacters(AtlRemoveCharacters removeChars)
            {
                itemData.RemoveAllWhitespaces = removeChars.RemoveAllWhitespaces;
                itemData.RemoveTabsAndLineBreaks = removeChars.RemoveTabsAndLineBreaks;
                itemData.RemoveDuplicateWhitespaces = removeChars.RemoveDuplicateWhitespaces;
                itemData.RemoveLetters = removeChars.RemoveLetters;
                itemData.RemoveDigits = removeChars.RemoveDigits;
                itemData.RemovePunctuationCharacters = removeChars.RemovePunctuationCharacters;
                itemData.RemoveSpecifiedCharacters = removeChars.RemoveSpecifiedCharacters;
                itemData.CharactersToRemove = removeChars.CharactersToRemove?.Value?.ToString();
            }

            void ProcessTrimWhitespaces(AtlTrim trimSpaces)
            {
                itemData.RemoveLeadingAndTrailingWhitespaces = trimSpaces.TrimWhitespaces;
            }

            void ProcessFindReplace(AtlFindReplace findReplace)
            {
                // Find and replace always runs in Normal search mode. Both strings come from the
                // raw constant values.
                itemData.FindReplaceString = true;
                itemData.FindAndReplaceSearchMode = SearchMode.Normal;
                itemData.FindString = findReplace.FindString.Value.ToString();
                itemData.IsFindCaseSensitive = findReplace.MatchCase;
                itemData.ReplaceString = findReplace.ReplaceString.Value.ToString();
            }
        }

        /// <summary>
        /// Inserts a passthrough, or reuses the current one when it is already a passthrough, and
        /// sets expressions on the listed columns that exist there. Unknown names are ignored, and
        /// a column given without an expression has its expression cleared.
        /// </summary>
        public override void SetColumns(AtlSetColumns command)
        {
            CurrentAction = InsertAndAutoMapAction("Passthru2");
            var layout = GetActionLayout(CurrentAction);
            command.Columns.Nodes?.ForEach(item =>
            {
                if (layout.Fields.Contains(item.Name.Token))
                {
                    layout.Fields[layout.Fields.IndexOf(item.Name.Token)].Expression =
                        item.Expression?.Expression?.Expression ?? string.Empty;
                }
            });
        }

        /// <summary>
        /// Inserts an ApplyToAll action that runs a single expression on every field. While this
        /// command is current, GetInterpreter checks that expression against the single-field
        /// interpreter.
        /// </summary>
        public override void ApplyToAll(AtlApplyExpToAll command)
        {
            var layout = GetLayoutForNewActionTemplate("ApplyToAll");
            if (CurrentAction == null) return;

            var itemData = (DataflowItemDataApplyToAll)CurrentAction.ItemData;
            itemData.RunExpressionOnAllFields = true;
            itemData.Expression = command.ApplyExpression.Expression.Expression;
        }

        /// <summary>
        /// Sort keys are appended in the order the command lists them, each with its own sort
        /// order. The distinct flag turns on distinct-only output.
        /// </summary>
        public override void Sort(AtlSort command)
        {
            var layout = GetLayoutForNewActionTemplate("Sort");
            if (CurrentAction == null) return;

            var itemData = (DataflowItemDataSort) CurrentAction.ItemData;
            itemData.DistinctValuesOnly = command.IsDistinct;

            var sortKeys = command.SortKeys.Nodes.Select(item => new SortKey(item.Column.Name.Token, item.SortOrder));
            itemData.SortKeys.AddRange(sortKeys);
        }

        public override void Join(AtlJoin command)
        {
            // The data source has just been read. Read into a dataset of its own, it is the current
            // dataset and the join's left side is the dataset that was current before it; read
            // without one, it is the current action and the current dataset is the left side.
            var rightAction = command.DataSource.DestinationDataset?.Token == null ? CurrentAction : null;
            // Read without a dataset, the right side has no dataset name, so the right action's
            // name takes its place. That name then appears only in error messages.
            var leftDatasetName = rightAction == null ? PreviousDataset?.Name : CurrentDatasetName;
            var rightDatasetName = rightAction?.Name ?? command.DataSource.DestinationDataset.Token;

            // Both sides get a fresh passthrough, and the join is wired to those copies.
            var leftDataset = GetDatasetLastActionWithPassthroughAttached(leftDatasetName);
            var rightDataset = rightAction == null
                ? GetDatasetLastActionWithPassthroughAttached(rightDatasetName)
                : AddPassthroughToAction(rightAction);

            // Throws only when neither side has a layout.
            if (leftDataset.ItemData is not DataflowItemDataWithLayout && rightDataset.ItemData is not DataflowItemDataWithLayout)
            {
                throw new AtlException(string.Format(Messages.JoinActionNotSupportedOnDatasets.Text, leftDatasetName, rightDatasetName));
            }

            // The document builds the join from the left passthrough's name and the right
            // passthrough. Result blocks until it is done. ResetMetaWithActionRename then
            // refreshes meta and names the join after the command.
            CurrentAction = _dataflow.AddJoin(leftDataset.Name, rightDataset, new FlowDocumentTransaction()).Result;
            ResetMetaWithActionRename();

            var itemData = (DataflowItemDataRelationalJoin)CurrentAction.ItemData;
            itemData.JoinType = GetRelationalJoinType(command.JoinType);

            var leftDatasetFields = leftDataset.OutboundMeta.Elements.Cast<IMetaElement>().ToList();
            var rightDatasetFields = rightDataset.OutboundMeta.Elements.Cast<IMetaElement>().ToList();

            // Without explicit keys, the key columns are the left fields that have the same name
            // and data type on the right. One to three such columns are accepted, and they are
            // written back into the command as its keys.
            if (command.JoinKeys?.Nodes == null)
            {
                //Only take those fields which are similar and their datatype is also same.
                bool AreSimilarColumnsInBothDatasets(IMetaElement leftField)
                {
                    return rightDatasetFields.Any(rightField => leftField.Name == rightField.Name && leftField.DataType == rightField.DataType);
                }

                var similarJoinColumns = leftDatasetFields.Where(AreSimilarColumnsInBothDatasets).ToList();
                var similarColumnsCount = similarJoinColumns.Count;

                //See if there are no columns or more than 3 columns which would be used for join keys
                if (similarColumnsCount is 0 || similarColumnsCount > 3)
                {
                    ThrowMultipleKeysWithTheSameNameException(similarJoinColumns.Count);
                }

                //If we did not throw exception in above code then it means there are at most 3 keys which could be used for join 
                command.JoinKeys = new AtlSelectedKeys();
                similarJoinColumns.ForEach(item =>
                {
                    command.JoinKeys.Nodes.Add(new AtlKey(new AeIdentifier(item.Name)));
                });
            }
            else
            {
                // With explicit keys, the first key whose two columns differ in data type throws,
                // and the error spans both column names. A column missing on both sides counts as
                // a match, because two null types compare equal.
                command.JoinKeys.Nodes.Where(IsDataTypeNotMatching)
                    .ForEach(key =>
                    {
                        throw new AtlException(EditorTextRange.CreateRange(key.LeftSelectedKey.Column.Name.TextRange, key.RightSelectedKey.Column.Name.TextRange),
                            Messages.KeysDataTypeShouldBeSame.Text);
                    });
            }

            //If we are not throwing exception then it means about code has taken care of all the situations
            itemData.JoinKeys.AddRange(command.JoinKeys.Nodes.Select(key =>
            {
                var leftKeyName = key.LeftSelectedKey.Column.Name.Token;
                var rightKeyName = key.RightSelectedKey.Column.Name.Token;
                var dataflowMaps = _dataflow.Maps.GetMapsBySource();

                var leftMap = dataflowMaps[leftDataset.ItemData.Name + "." + leftKeyName].First();
                var rightMap = dataflowMaps[rightDataset.ItemData.Name + "." + rightKeyName].First();

                return new JoinMergeKey
                {
                    LeftKey = leftMap.End.GetLastNode('.'),
                    RightKey = rightMap.End.GetLastNode('.')
                };
            }));

            bool IsDataTypeNotMatching(AtlKey key)
            {
                var leftKey = leftDatasetFields
                    .FirstOrDefault(field => field.Name == key.LeftSelectedKey.Column.Name.Token);
                var rightKey = rightDatasetFields
                    .FirstOrDefault(field => field.Name == key.RightSelectedKey.Column.Name.Token);

                var dataTypesMatch = leftKey?.DataType == rightKey?.DataType;
                return !dataTypesMatch;
            }

            // The error spans from the join command to its data source. More than three matches
            // report duplicate key names; zero matches report that no key was found.
            void ThrowMultipleKeysWithTheSameNameException(int similarColumnsCount)
            {
                var textRange = EditorTextRange.CreateRange(CurrentCommandTextRange, command.DataSource.TextRange);

                //Some key columns found but there are more than 3 of them. We can only have composite keys of at max length = 3
                var exceptionMessage = similarColumnsCount > 3 ? Messages.MultipleKeysWithSameNameFound.Text : Messages.KeysWithSameNameNotFound.Text;

                throw new AtlException(textRange, exceptionMessage);
            }

            // A join must name its destination dataset, because the token is read without a null
            // check.
            AddAndUpdateCurrentDataset(command.DestinationDataset.Token);
        }

        /// <summary>
        /// Join types without a case here throw an AtlException naming their description.
        /// </summary>
        private static RelationalJoinType GetRelationalJoinType(AtlJoinType joinType)
        {
            return joinType switch
            {
                AtlJoinType.FullOuter => RelationalJoinType.FullOuter,
                AtlJoinType.Inner => RelationalJoinType.Inner,
                AtlJoinType.LeftOuter => RelationalJoinType.LeftOuter,
                AtlJoinType.RightOuter => RelationalJoinType.RightOuter,
                _ => throw new AtlException(string.Format(Messages.InvalidJoinType.Text, EnumProcessor.GetDescription(joinType)))
            };
        }

        /// <summary>
        /// Aggregate arguments can be expressions, so each one is first computed as its own field
        /// in a passthrough inserted after the current action. An unconnected Aggregate action then
        /// receives one field per function, mapped from that passthrough field. Field names are
        /// made unique in both layouts on their own.
        /// </summary>
        public override void Aggregate(AtlAggregate command)
        {
            CurrentAction = InsertAndAutoMapAction("Passthru2");

            var passthruLayout = GetActionLayout(CurrentAction);

            CurrentAction = GetNewDisconnectedAction("Aggregate");
            var aggregateLayout = GetActionLayout(CurrentAction);

            command.AggregateFunctions.Nodes.ForEach(column =>
            {
                // The output name is the destination column when given, then the argument's
                // identifier, and otherwise "FIELD".
                var name = column.DestinationColumn?.Name.Token
                           ?? (column.ArgumentExpression.Expression is AeIdentifier identifier ? identifier.Token : "Field".ToUpper());

                var passthruMapperField =
                    new AggregateMapperField()
                    {
                        Name = name,
                        AggregateFunction = column.Function,
                        DataType = GetExpressionReturnType(column.ArgumentExpression.Expression),
                    };

                var uniqueName = passthruLayout.GetUniqueName(name);

                var recordField = new RecordField { Name = uniqueName, Expression = column.ArgumentExpression.GetExpressionText(), DataType = passthruMapperField.DataType };
                passthruLayout.Fields.Add(recordField);
                passthruMapperField.Name = aggregateLayout.GetUniqueName(passthruMapperField.Name);
                AddFieldToAggregateFields(passthruMapperField);
                _dataflow.AddMap(GetMapForPaths($"{passthruLayout.Name}.{uniqueName}", $"{CurrentAction.Name}.{passthruMapperField.Name}"), null, AutoMapperMatchType.FuzzyMatch).Wait();
            });

            void AddFieldToAggregateFields(AggregateMapperField field)
            {
                aggregateLayout.Fields.Add(field);
            }

            AddAndUpdateCurrentDataset(command.DestinationDataset?.Token);
        }

        /// <summary>
        /// Inserts a new DataQualityRule action for each rule command, holding one active rule. A
        /// field-level rule records its field name; otherwise the field name stays empty.
        /// </summary>
        public override void DataQualityRule(AtlDataQualityRule command)
        {
            var layout = GetLayoutForNewActionTemplate("DataQualityRule");
            if (CurrentAction == null) return;

            var fieldName = string.Empty;

            if (command is AtlDataQualityRuleField ruleField)
            {
                fieldName = ruleField.RuleField.Name.Token;
            }

            var itemData = (DataflowItemDataRules)CurrentAction.ItemData;
            ValidationRule BuildValidationRule()
            {
                var validationRule = new ValidationRule
                {
                    Description = command.ValidationRule.Description?.Value.ToString(),
                    ErrorMessage = command.ValidationRule.ErrorMessage?.Value.ToString(),
                    ExpressionText = command.ValidationRule.RuleExpression.Expression.ToString(),
                    IsActive = true,
                    IsWarning = command.ValidationRule.IsWarning,
                    FieldName = fieldName
                };

                return validationRule;
            }

            var rule = BuildValidationRule();
            itemData.RulesList.Add(rule);
        }

        /// <summary>
        /// Inserts a Route action and maps the whole current action into the route's Input node.
        /// Each rule adds a condition and an output path named after its dataset, and "Default"
        /// always comes first. Each path gets its own passthrough branch, registered as a dataset.
        /// Rules High and Low with default Rest give datasets Rest, High and Low.
        /// </summary>
        public override void Route(AtlRoute command)
        {
            List<string> outboundPath = ["Default"];

            var initialAction = CurrentAction;

            GetLayoutForNewActionTemplate("Route");
            // initialAction is captured before the insert so that CurrentAction can be restored
            // after the branches are built.
            if (CurrentAction == null || initialAction == null) return;

            var routeAction = CurrentAction;
            DataflowItemDataRoute itemData = (DataflowItemDataRoute)CurrentAction.ItemData;

            var inboundMetaFirst = itemData.InboundMeta.Referenced["Input"];
            _dataflow.AddMap(initialAction.Name, $@"{CurrentAction.Name}.{inboundMetaFirst.Name}");

            command.Rules.Nodes.ForEach(rule =>
            {
                var condition = new DataflowRouteCondition
                {
                    Description = rule.Dataset.Token,
                    ExpressionText = rule.Expression.Expression.Expression
                };

                itemData.Conditions.Add(condition);

                outboundPath.Add(rule.Dataset.Token);
            });

            // Called after all conditions are added and before the branches are inserted. Each
            // branch attaches at the route node named by its output path when the route has such a
            // node.
            itemData.ActionModified(null);

            outboundPath.ForEach(item =>
            {
                // Each branch is inserted after the route action itself, not after the previous
                // branch.
                CurrentAction = routeAction;
                var newAction = InsertAndAutoMapAction("Passthru2", item);
                // The "Default" path is registered under the default rule's dataset name. Each
                // rule path uses its own name.
                var name = item == "Default" ? command.DefaultRule.Dataset.Token : item;
                AddDataset(new AtlDataset(name, newAction, null));
            });

            // With the initial action current again, SetCurrentDataset moves to the first rule's
            // dataset. With no rules, FirstOrDefault gives null and the dataset stays unchanged.
            CurrentAction = initialAction; 
            SetCurrentDataset(outboundPath.Skip(1).FirstOrDefault());
        }

        /// <summary>
        /// Stacking maps each row of expressions into its own numbered input of an unconnected
        /// Normalize action, to the output column at the same position. A passthrough inserted
        /// first holds constant values as extra fields. The maps are buffered and added together
        /// when a final passthrough is inserted and the dataset registered.
        /// </summary>
        public override void Stack(AtlStack command)
        {
            CurrentAction = InsertAndAutoMapAction("Passthru2"); // auto-map

            FlowDocumentItemAction normalizeAction = GetNewDisconnectedAction("Normalize");
            DataflowItemDataNormalize itemDataNormalize = (DataflowItemDataNormalize)normalizeAction.ItemData;

            BaseLayout passthruLayout = GetActionLayout(CurrentAction);

            if (CurrentAction == null) return;

            int metaIndex = 0;

            // Every output column of the Normalize layout is created as a String field.
            itemDataNormalize.MappingGroupCount = command.GroupMappings;

            command.Columns.Nodes?.ForEach(outputColumn => itemDataNormalize.Layout.Fields.Add(GetNewField(outputColumn)));

            command.ValueGroups.Nodes.ForEach(value => value.Nodes.ForEach(expressions =>
            {
                // The column position restarts for each row, while metaIndex keeps counting across
                // all groups. The third row overall therefore goes to Input_2.
                int inputColIndex = 0;
                string sourceMetaName = string.Empty;

                foreach (var expr in expressions.Nodes)
                {
                    sourceMetaName = itemDataNormalize.InboundMeta.Referenced[$"Input_{metaIndex}"].Name;

                    string sourcePath;

                    // The check is on the exact type, so only a plain AeConstant becomes a new
                    // passthrough field with a unique "FIELD" name. Any other expression is taken
                    // as a passthrough field named by its expression text.
                    if (expr.Expression.GetType() == typeof(AeConstant))
                    {
                        passthruLayout.Fields.Add(GetNewColumn(expr, passthruLayout.GetUniqueName("Field".ToUpper())));
                        sourcePath = CurrentAction.Name + "." + passthruLayout.Fields.GetNames().Last();
                    }
                    else
                    {
                        sourcePath = CurrentAction.Name + "." + expr.Expression.Expression;
                    }

                    string targetPath = $"{normalizeAction.Name}.{sourceMetaName}." + command.Columns.Nodes?[inputColIndex++].Name.Token;
                    _maps.Add(GetMapForPaths(sourcePath, targetPath));
                }

                metaIndex++;
            }));

            AddMapsAndUpdateLayout(command.DestinationDataset, normalizeAction);
        }

        /// <summary>
        /// The new field computes the expression. Its data type is left at the layout's default.
        /// </summary>
        private static RecordField GetNewColumn(AtlExpression expr, string name)
        {
            return new RecordField { Name = name, Expression = expr.Expression.Expression };
        }

        /// <summary>
        /// Adds the lookup result as a new field. It goes into the current action when that is
        /// already a passthrough; otherwise a new Passthru2 is inserted. Its type is inferred from
        /// the lookup expression and falls back to String.
        /// </summary>
        public void LookUp(AtlColumn destinationColumn, AtlExpression lookUpExpression, AeIdentifier destinationDataset)
        {
            var layout = GetLayoutForNewActionTemplate("Passthru2");

            BaseField GetField()
            {
                var field = layout.CreateField();
                field.Name = destinationColumn.Name.Token;
                field.Expression = lookUpExpression.GetExpressionText();
                field.DataType = GetExpressionReturnType(lookUpExpression.Expression);
                return field;
            }

            BaseField field = GetField();
            layout.Fields.Add(field);

            AddAndUpdateCurrentDataset(destinationDataset?.Token);
        }

        public override void Union(AtlUnion command)
        {
            // The right dataset has just been read. Read into a dataset of its own, it is the current
            // dataset and the left one is the dataset that was current before it; read without one,
            // it is the current action and the current dataset is the left one.
            var rightAction = command.RightDataset.DestinationDataset?.Token == null ? CurrentAction : null;
            var leftDatasetName = rightAction == null ? PreviousDataset?.Name : CurrentDatasetName;
            // Null when the right side was read without a dataset. The field check below then
            // reads the right action directly.
            var rightDatasetName = command.RightDataset.DestinationDataset?.Token;
            var datasetsTextRange = EditorTextRange.CreateRange(CurrentCommandTextRange, command.RightDataset.TextRange);

            // The left side's passthrough becomes current, so the Union inserted next takes the
            // left side as its first input.
            CurrentAction = GetDatasetLastActionWithPassthroughAttached(leftDatasetName);

            GetLayoutForNewActionTemplate("Union");
            if (CurrentAction == null) return;

            var itemData = (DataflowItemDataUnion)CurrentAction.ItemData;

            var unionOutboundAction = rightAction == null
                ? GetDatasetLastActionWithPassthroughAttached(rightDatasetName)
                : AddPassthroughToAction(rightAction);
            // The right input is the second referenced inbound meta of the Union. Without it the
            // command is reported as invalid.
            var referencedRightMeta = itemData.InboundMeta.Referenced.OfType<IMetaObject>().Skip(1).FirstOrDefault();

            if(referencedRightMeta is null)
            {
                throw new AtlException(datasetsTextRange, Messages.InvalidUnionCommand.Text);
            }

            string destinationPath = $"{CurrentAction.Name}.{referencedRightMeta.Name}";
            // Maps the whole right passthrough into the Union's right node. When this creates no
            // map into that node, no fields match by name and the command fails.
            _dataflow.AddMap(unionOutboundAction.Name, destinationPath);

            //Check different cases for Union command; Not all cases may be mapped using SmartMap
            bool AreColumnsMapped()
            {
                return _dataflow.Maps.GetAllIncomingForEndPathStartingWith(destinationPath).Any();
            }

            if (!AreColumnsMapped())
            {
                throw new AtlException(datasetsTextRange, Messages.SameNameFieldsNotFoundInUnion.Text);
            }

            ValidateTypeConversionInUnion();

            // Takes the field names mapped into both the Union's scope inbound path and its right
            // node. Both sides' fields with those names are sorted by name and checked in pairs
            // for a conversion from right type to left type. With common fields Amount and Id,
            // Amount is checked against Amount, then Id against Id.
            void ValidateTypeConversionInUnion()
            {
                IEnumerable<string> GetPaths(string mapsPath)
                {
                    return _dataflow.Maps.GetAllIncomingForEndPathStartingWith(mapsPath)
                        .Select(path => path.End.GetLastNode('.')).ToList();
                }

                var unionFields = GetPaths(itemData.ScopeInboundPath)
                    .Intersect(GetPaths(destinationPath));

                IEnumerable<IMetaElement> GetDatasetFields(string datasetName)
                {
                    return (datasetName == null ? rightAction : GetDatasetLastAction(datasetName))
                        .OutboundMeta.Elements.OfType<IMetaElement>().ToList();
                }

                var leftDatasetField = GetDatasetFields(leftDatasetName)
                        .Where(item => unionFields.Contains(item.Name))
                        .OrderBy(item => item.Name);

                var rightDatasetField = GetDatasetFields(rightDatasetName)
                    .Where(item => unionFields.Contains(item.Name))
                    .OrderBy(item => item.Name);

                void ValidateTypeConversion(IMetaElement leftField, IMetaElement rightfield)
                {
                    if (!ValueConverter.IsConversionAllowed(rightfield.DataType, leftField.DataType))
                        throw new AtlException(datasetsTextRange,
                                string.Format(Messages.DataTypeConversionNotAllowed.Text, rightfield.DataType, leftField.DataType));
                }

                Enumerable.Range(0, unionFields.Count()).ForEach(i => ValidateTypeConversion(leftDatasetField.GetAt(i), rightDatasetField.GetAt(i)));
            }

            // A passthrough after the Union gives the merged fields one action to continue from. A
            // union must name its destination dataset, because the token is read without a null
            // check.
            CurrentAction = InsertAndAutoMapAction("Passthru2"); // auto-map
            AddAndUpdateCurrentDataset(command.DestinationDataset.Token);
        }

        /// <summary>
        /// Shared setup for both unstack commands. Each key column becomes a String layout field
        /// and a key field name, and is mapped from the current action into the PivotAndKeys node.
        /// Explicit output names are appended as String fields. Without them the callers generate
        /// names, so keys always occupy the first layout positions.
        /// </summary>
        private DataflowItemDataDenormalize DeNormalizeBase(AtlUnstackBase command, FlowDocumentItemAction deNormalizeAction)
        {
            var itemDataDenormalize = (DataflowItemDataDenormalize)deNormalizeAction.ItemData;

            foreach (var column in command.Keys.Nodes)
            {
                itemDataDenormalize.Layout.Fields.Add(GetNewField(column));
                itemDataDenormalize.KeyFieldNames.Add(column.Name.Token);

                _maps.Add(GetMapForPaths(CurrentAction.Name + "." + column.Name.Token, $"{deNormalizeAction.Name}.{"PivotAndKeys"}.{column.Name.Token}"));
            }

            if (command.Output.Nodes.Count == 0)
                return itemDataDenormalize;

            var outputDestination = command.Output.Nodes;
            itemDataDenormalize.Layout.Fields.AddRange(outputDestination.Select(output => GetNewField(new AtlColumn(new AeIdentifier(output.Name.Token)))));

            return itemDataDenormalize;
        }

        /// <summary>
        /// Adds the buffered maps, makes the given action current, inserts a passthrough after it
        /// and registers the destination dataset. The buffer is cleared only at the end, so a
        /// failure leaves its maps in place.
        /// </summary>
        private void AddMapsAndUpdateLayout(AeIdentifier dataset, FlowDocumentItemAction action)
        {
            _dataflow.AddMaps(_maps, new FlowDocumentTransaction());
            CurrentAction = action;
            CurrentAction = InsertAndAutoMapAction("Passthru2"); // auto-map

            AddAndUpdateCurrentDataset(dataset?.Token);
            _maps.Clear();
        }

        /// <summary>
        /// Every field created this way is a String, whatever the source column's type.
        /// </summary>
        private static RecordField GetNewField(AtlColumn column)
        {
            return new RecordField { Name = column.Name.Token, DataType = Selmerel.Core.DataType.String };
        }

        /// <summary>
        /// Spreads repeated column values into numbered groups of an unconnected Denormalize
        /// action, with the input sorted. With key Id, column Phone and two groups, the layout
        /// becomes Id, Phone_1, Phone_2, fed by Input_Group1.Phone_1 and Input_Group2.Phone_2.
        /// Explicit output names are instead used in order across the groups.
        /// </summary>
        public override void UnstackSequence(AtlUnstackSequence command)
        {
            var action = GetNewDisconnectedAction("Denormalize");

            if (CurrentAction == null) return;

            var itemDataDenormalize = DeNormalizeBase(command, action);

            var numberOfGroupsFields = Convert.ToInt32(command.GroupCount.Value);
            itemDataDenormalize.NumberOfGroups = numberOfGroupsFields;
            itemDataDenormalize.SortInput = true;
            // Mapping targets start after the key fields, because DeNormalizeBase put the keys
            // first in the layout.
            var columnIndex = command.Keys.Nodes?.Count ?? 0;
            for (var i = 0; i < numberOfGroupsFields; i++)
            {
                if (command.Output.Nodes.Count == 0)
                {
                    int outputColumnIndex = i;
                    itemDataDenormalize.Layout.Fields.AddRange(command.Columns.Nodes?.Select(output => GetNewField(
                        new AtlColumn(
                            new AeIdentifier($@"{output.Name.Token}_{outputColumnIndex + 1}")))));
                }

                var outputColumnList = itemDataDenormalize.Layout.Fields.GetNames();

                var meta = itemDataDenormalize.InboundMeta.Referenced[$@"{$@"{"Input"}_"}{"Group"}{i + 1}"].Name;

                // The Select is lazy, but AddRange enumerates it at once, so columnIndex advances
                // before the next group reads the field names.
                var maps = command.Columns.Nodes?.Select(column =>
                {
                    string sourcePath = CurrentAction.Name + "." + column.Name.Token;
                    string destinationPath = $"{action.Name}.{meta}.{outputColumnList.ElementAt(columnIndex++)}";

                    return GetMapForPaths(sourcePath, destinationPath);
                }) ?? Enumerable.Empty<FlowDocumentItemMap>();

                _maps.AddRange(maps);
            }

            itemDataDenormalize.ActionModified(null);

            AddMapsAndUpdateLayout(command.DestinationDataset, action);
        }

        /// <summary>
        /// Builds one input per pivot value. Generated output names join the value and the column,
        /// so pivot values Q1 and Q2 with column Sales give Q1Sales and Q2Sales. The pivot column
        /// itself is mapped into PivotAndKeys.PivotValue.
        /// </summary>
        public override void UnstackPivot(AtlUnstackPivot command)
        {
            var action = GetNewDisconnectedAction("Denormalize");

            if (CurrentAction == null) return;

            var itemDataDenormalize = DeNormalizeBase(command, action);

            itemDataDenormalize.DenormalizeType = DenormalizeType.PivotValueBased;
            var columnIndex = command.Keys.Nodes?.Count ?? 0;
            var pivots = command.DriverValues.Nodes.ToList();
            itemDataDenormalize.PivotFieldValues.AddRange(pivots.Select(pivot => pivot.Constant.Value.ToString()));

            foreach (var pivot in pivots)
            {
                var driverValueString = pivot.Constant.Value.ToString();
                // The input node is looked up as "Input_" followed by the pivot value's text, so
                // that text must match a node of the Denormalize action.
                var meta = itemDataDenormalize.InboundMeta.Referenced[$@"Input_{driverValueString}"].Name;

                if (command.Output.Nodes.Count == 0)
                {
                    itemDataDenormalize.Layout.Fields.AddRange(command.Columns.Nodes?.Select(output => GetNewField(
                        new AtlColumn(
                            new AeIdentifier($@"{driverValueString}{output.Name.Token}")))));
                }

                var outputColumnList = itemDataDenormalize.Layout.Fields.GetNames();

                var maps = command.Columns.Nodes?.Select(column =>
                {
                    string sourcePath = CurrentAction.Name + "." + column.Name.Token;
                    string destinationPath = $"{action.Name}.{meta}.{outputColumnList.ElementAt(columnIndex++)}";

                    return GetMapForPaths(sourcePath, destinationPath);
                }) ?? Enumerable.Empty<FlowDocumentItemMap>();

                _maps.AddRange(maps);
            }

            _maps.Add(GetMapForPaths(CurrentAction.Name + "." + command.Pivot.Name.Token, $"{action.Name}.{"PivotAndKeys"}.{"PivotValue"}"));

            itemDataDenormalize.ActionModified(null);

            AddMapsAndUpdateLayout(command.DestinationDataset, action);
        }

        /// <summary>
        /// Inserts an Expression action and appends Count new String fields of length 100, each
        /// with its split expression. Both the new-column list and the expression list need at
        /// least Count entries; names are made unique in the layout.
        /// </summary>
        public override void SplitColumn(AtlSplitColumn command)
        {
            CurrentAction = InsertAndAutoMapAction("Expression");
            var layout = GetActionLayout(CurrentAction);

            for (int i = 0; i < command.Count; i++)
            {
                var field = layout.CreateField();
                field.Name = layout.GetUniqueName(command.NewColumns.Nodes?[i].Name.Token);
                field.DataType = Selmerel.Core.DataType.String;
                field.Length = 100;
                field.Expression = command.SplitExpressions.Nodes.GetAt(i).Expression.Expression;
                layout.Fields.Insert(layout.Fields.Count, field);
            }

            AddAndUpdateCurrentDataset(command.DestinationDataset?.Token);
        }

        public override void ConcatenateColumns(AtlConcatenateColumns command)
        {
            var layout = GetLayoutForNewActionTemplate("Expression");

            var field = layout.CreateField();
            field.Name = layout.GetUniqueName(command.DestinationColumn.Name.Token);
            field.DataType = Selmerel.Core.DataType.String;

            // The output length is the sum of the listed source fields' lengths. With no column
            // list it is 0.
            field.Length = command.Columns.Nodes
                ?.Select(item => item.Name.Token)
                .Select(fieldName => layout.Fields[fieldName, true].Length).Sum() ?? 0;

            field.Expression = command.Expression.Expression.Expression;
            layout.Fields.Insert(layout.Fields.Count, field);
        }

        /// <summary>
        /// Inserts a new Expression action and moves one field between the two indices given by the
        /// command.
        /// </summary>
        public override void MoveColumnKey(AtlMoveKeyBase command)
        {
            var layout = GetLayoutForNewActionTemplate("Expression");
            layout.Fields.MoveField(command.SourceIndex, command.DestinationIndex);
        }

        /// <summary>
        /// Inserts an Expression action and edits the named field. Properties the command omits
        /// keep their values. A header also renames the field, and maps ending at the old name are
        /// pointed at the new one first. A given index moves the field last.
        /// </summary>
        public override void ModifyColumn(AtlModifyColumn command)
        {
            CurrentAction = InsertAndAutoMapAction("Expression");

            var layout = GetActionLayout(CurrentAction);

            var columnName = command.Column.Name.Token;

            var field = layout.Fields[columnName, true];

            field.Header = command.Column.Header?.Token ?? field.Header;
            field.DataType = command.Column.DataType?.Type ?? field.DataType;
            field.Expression = command.Column.Expression?.Expression?.Expression ?? field.Expression;

            void RenameField()
            {
                var newName = command.Column.Header?.Token;

                if (string.IsNullOrEmpty(newName)) return;
                
                _dataflow.Maps
                    .Where(item => item.End == $"{CurrentAction.Name}.{columnName}")
                    .ForEach(item => item.End = $"{CurrentAction.Name}.{newName}");

                layout.Fields.Rename(columnName, newName);
            }

            void MoveField()
            {
                if (command.Column.Index == null) return;

                // field.Index is read after the rename, so the move starts from the field's
                // current position.
                layout.Fields.MoveField(field.Index, Convert.ToInt32(command.Column.Index.Value));
            }

            RenameField();

            MoveField();

            base.ModifyColumn(command);
        }

        /// <summary>
        /// Adds a single-value parameter to the parameters action. The type defaults to String and
        /// the value comes from the computed expression. A matching outside value overrides it, and
        /// the last match wins. Only an input declaration sets Direction; otherwise the default is
        /// kept.
        /// </summary>
        public override void SetVariable(AtlVariable command)
        {
            string parameterName = command.Name.Token;
            var dataType = command.DataType?.Type ?? Selmerel.Core.DataType.String;
            var isInput = command.Direction == AtlVariableDirection.Input;
            var itemData = GetVariableActionItemData();
            var parameterInfo = new ParameterInfoSingleValue(parameterName, dataType);

            if (command.ValueExpression != null)
            {
                parameterInfo.SetCurrentValue(command.ValueExpression.ComputedValue);
            }

            if (DynamicParamters.Count > 0)
            {
                foreach (var par in DynamicParamters.Where(par => parameterName == par.Name))
                {
                    parameterInfo.SetCurrentValue(par.CurrentValueStr);
                }
            }

            if (isInput)
            {
                parameterInfo.Direction = ParameterDirection.Input;
            }

            itemData.AddParameter(parameterInfo);
        }

        /// <summary>
        /// Builds an Expression action holding only the listed columns that exist, in listed order,
        /// mapped by name from the current action. The current action must have a layout, or
        /// GetActionLayout throws.
        /// </summary>
        public override void SelectColumns(AtlSelectColumns command)
        {
            var layout = GetActionLayout(CurrentAction);

            var updatedFields = new LayoutFieldList();

            command.Columns.Nodes?
                .Select(item => item.Name.Token)
                .Where(item => layout.Fields.Contains(item))
                .Select(fieldName => layout.Fields[fieldName, true])
                .ForEach(field => updatedFields.Add(field));

            CurrentAction = InsertAndAutoMapSelectedColumns("Expression", updatedFields.ToArray());

            AddAndUpdateCurrentDataset(command.DestinationDataset?.Token);
        }

        /// <summary>
        /// The complement of SelectColumns: copies every field that is not listed, in layout order.
        /// Listed names that do not exist have no effect.
        /// </summary>
        public override void SelectColumnsExcept(AtlSelectColumnsExcept command)
        {
            var selectedFields = new LayoutFieldList();

            var layout = GetActionLayout(CurrentAction);

            var selectedColumns = command.Columns.Nodes?
                .Select(item => item.Name.Token)
                .Where(item => layout.Fields.Contains(item)) ?? Enumerable.Empty<string>();

            layout.Fields.ToArray()
                .Where(field => !selectedColumns.Contains(field.Name))
                .ForEach(item => selectedFields.Add(new RecordField(item)));

            CurrentAction = InsertAndAutoMapSelectedColumns("Expression", selectedFields.ToArray());

            AddAndUpdateCurrentDataset(command.DestinationDataset?.Token);
        }

        /// <summary>
        /// Switches to the named dataset and adds an unconnected Expression action fed with all of
        /// that dataset's fields. Later commands thus branch from the dataset without changing what
        /// already follows its last action.
        /// </summary>
        public override void UseDataset(AtlUseDataset command)
        {
            var datasetName = command.Dataset.Token;

            SetCurrentDataset(datasetName);

            if (CurrentAction == null)
            {
                throw new AtlException(this.CurrentCommandTextRange, 
                    Messages.CurrentActionNotFound.Text);
            }

            // AutoMapFields copies every field of the dataset's last action, because no field list
            // is passed.
            var passThroughAction = GetNewDisconnectedAction("Expression");
            CurrentAction = AutoMapFields(CurrentAction.Name, passThroughAction);
        }

        /// <summary>
        /// Unconnected Passthru2 carrying every field of the given action, mapped by name. Being
        /// Passthru2, it keeps its template-based name.
        /// </summary>
        private FlowDocumentItemAction AddPassthroughToAction(FlowDocumentItemAction action)
        {
            FlowDocumentItemAction passThroughAction = GetNewDisconnectedAction("Passthru2");

            return AutoMapFields(action.Name, passThroughAction);
        }

        /// <summary>
        /// The outgoing dataset is stamped first. Selecting the current dataset again, in any
        /// letter case, changes nothing. An unknown name throws through GetDatasetByName.
        /// PreviousDataset is not changed by a switch.
        /// </summary>
        private void SetCurrentDataset(string datasetName)
        {
            if (datasetName == null) return;

            //No need to worry if there is no currently selected dataset
            if (CurrentDataset == null || CurrentAction == null) return;

            //Update Last Action of currently selected dataset
            UpdateCurrentDatasetLastAction();
            UpdateCurrentActionAndDataset();

            void UpdateCurrentActionAndDataset()
            {
                //This is in case we use the same dataset which is already being used
                if (CurrentDataset.Name.EqualsCi(datasetName))
                    return;

                var dataset = GetDatasetByName(datasetName);
                CurrentDataset = dataset;
                CurrentAction = CurrentDataset.LastAction;                
            }
        }

        /// <summary>
        /// Appends the action, then refreshes meta and applies the command-name rename.
        /// </summary>
        private void AddAction(FlowDocumentItemAction action)
        {
            _dataflow.Actions.Add(action);

            ResetMetaWithActionRename();
        }

        /// <summary>
        /// Recomputes all meta objects so new actions and maps are reflected, then passes the
        /// current command name and the last listed action's name to ObjectRenamed. Passthru2
        /// actions and an empty action list are left alone.
        /// </summary>
        private void ResetMetaWithActionRename()
        {
            _dataflow.ResetMetaObjects();
            RenameLastActionToCurrentCommandName();

            void RenameLastActionToCurrentCommandName()
            {
                var lastActionAdded = _dataflow.Actions.LastOrDefault();

                bool IsActionPassthru() => lastActionAdded.ActionTemplateName == "Passthru2";

                void RenameAction()
                {
                    _dataflow.ObjectRenamed(CurrentCommandName, lastActionAdded.Name);
                }

                if (lastActionAdded == null || IsActionPassthru()) return;

                RenameAction();
            }
        }

        private string GetUniqueActionName(string templateName)
        {
            // A null from the document's unique-name rule becomes an empty string.
            return _dataflow.Actions.GetUniqueName(templateName) ?? "";
        }

        private FlowDocumentItemAction GetNewActionByUniqueTemplateName(string templateName)
        {
            return new FlowDocumentItemAction(templateName, GetUniqueActionName(templateName));
        }

        /// <summary>
        /// A new action is inserted unless both the requested template and the current action are
        /// Passthru2. In that case the current passthrough is reused, so consecutive passthrough
        /// commands share one action.
        /// </summary>
        private void UpdateCurrentAction(string templateName)
        {
            bool isTemplateNamePassthrough = templateName == "Passthru2";

            bool CheckIfPassthrough() => IsCurrentActionPassthrough() & isTemplateNamePassthrough;

            bool IsCurrentActionPassthrough() => CurrentAction is { ActionTemplateName: "Passthru2" };

            CurrentAction = CheckIfPassthrough() ? CurrentAction : InsertAndAutoMapAction(templateName);
        }

        /// <summary>
        /// Defaults to Passthru2, which reuses a current passthrough.
        /// </summary>
        private BaseLayout GetLayoutForNewActionTemplate(string templateName = "Passthru2")
        {
            UpdateCurrentAction(templateName);

            return GetActionLayout(CurrentAction);
        }

        /// <summary>
        /// Adds an unconnected action that receives only the given fields, mapped by name from the
        /// current action. It throws when there is no current action.
        /// </summary>
        private FlowDocumentItemAction InsertAndAutoMapSelectedColumns(string templateName, IEnumerable<BaseField> fields)
        {
            if (CurrentAction == null)
            {
                throw new AtlException(Messages.CurrentActionNotFound.Text);
            }

            var action = GetNewDisconnectedAction(templateName);

            string sourceNodePath = CurrentAction.Name;

            return AutoMapFields(sourceNodePath, action, fields);
        }
        /// <summary>
        /// The action gets a unique template-based name and no maps. AddAction may then rename it
        /// after the command.
        /// </summary>
        private FlowDocumentItemAction GetNewDisconnectedAction(string templateName)
        {
            var action = GetNewActionByUniqueTemplateName(templateName);

            AddAction(action);

            return action;
        }

        /// <summary>
        /// Looks the action up by exact name in the document and throws an AtlException when it is
        /// missing.
        /// </summary>
        private FlowDocumentItemAction GetActionByName(string actionName)
        {
            if (_dataflow.Actions.TryGet(actionName, out var action))
            {
                return action;
            }

            throw new AtlException(string.Format(Messages.ActionNotFound.Text, actionName));
        }

        /// <summary>
        /// Copies fields into the destination layout and maps each one by name, so "Filter.Amount"
        /// feeds "Passthru2.Amount". With no field list, every field of the source is copied, so
        /// sourceNodePath must then be an action name. The destination action is returned for
        /// chaining.
        /// </summary>
        private FlowDocumentItemAction AutoMapFields(string sourceNodePath, FlowDocumentItemAction destinationAction, IEnumerable<BaseField> fields = null)
        {
            fields ??= TakeFirstActionTemplateFields();

            // processing fields collection as cached collection changes when new mapping is added
            fields = fields.ToList();

            var documentLayout = GetActionLayout(destinationAction);
            documentLayout.Fields.AddRange(fields.Select(item => new RecordField(item)));
            // Clears expressions on every field of the destination layout, fields added earlier
            // included, so each field takes its value from the maps.
            documentLayout.Fields.ToArray().ForEach(item => item.Expression = string.Empty);

            IEnumerable<FlowDocumentItemMap> maps = fields.Select(field =>
            {
                string fieldName = field.Name;

                string sourcePath = sourceNodePath + "." + fieldName;
                string targetPath = destinationAction.Name + "." + fieldName;

                return GetMapForPaths(sourcePath, targetPath);
            });

            _dataflow.AddMaps(maps, new FlowDocumentTransaction());

            return destinationAction;

            IEnumerable<BaseField> TakeFirstActionTemplateFields()
            {
                var firstActionItemData = GetActionByName(sourceNodePath);
                var firstActionLayout = GetActionLayout(firstActionItemData);
                return firstActionLayout.Fields.ToArray();
            }
        }

        /// <summary>
        /// Builds a direct field-to-field map between two dotted paths.
        /// </summary>
        private static FlowDocumentItemMap GetMapForPaths(string sourcePath, string destinationPath)
        {
            var fromObjectPath = new ObjectPath(sourcePath);
            var toObjectPath = new ObjectPath(destinationPath);

            return new FlowDocumentItemMap(new DirectFieldMapper(fromObjectPath, toObjectPath));
        }
        /// <summary>
        /// Actions that read a source or hold parameters are appended without any connection. Any
        /// other action is inserted after the current action, attached at the requested node when
        /// the current action has it, else at "Output" when it has a referenced output node, else
        /// at the whole action. A route branch "High" attaches at "Route.High".
        /// </summary>
        private FlowDocumentItemAction InsertAndAutoMapAction(string templateName, string referencedNode = null)
        {
            var outputAction = GetNewActionByUniqueTemplateName(templateName);

            bool CheckIfSourceAction()
            {
                var outputActionItemData = outputAction.ItemData;

                return outputActionItemData is DataflowItemDataSource or DataflowItemDataParameter;
            }

            string targetNodePath = null;

            // If source action being added, then add it to the Destination dataflow model and return that action
            if (CheckIfSourceAction())
            {
                AddAction(outputAction);
                return outputAction;
            }

            // if no action is present then we can not insert an action. Making sure user is notified of this error
            if (CurrentAction == null)
            {
                throw new AtlException(this.CurrentCommandTextRange, Messages.SourceActionNotFound.Text);
            }

            bool CurrentActionHasInboundMeta() => CurrentAction != null && ActionHasInboundMeta(CurrentAction);
            
            bool CurrentActionHasReferencedNodes() => !string.IsNullOrWhiteSpace(referencedNode) && ActionHasReferencedNodes(CurrentAction, referencedNode);

            // pick referenced node name as target node path, if current action has referenced node
            if (CurrentActionHasReferencedNodes())
            {
                targetNodePath = referencedNode;
            }
            // otherwise pick output meta name as target node path, if current action has inbound meta
            else if (CurrentActionHasInboundMeta())
            {
                targetNodePath = "Output";
            }

            var sourcePath =
                $"{CurrentAction.Name}{(!string.IsNullOrWhiteSpace(targetNodePath) ? $".{targetNodePath}" : string.Empty)}";

            _dataflow.InsertAction(outputAction, sourcePath, DropAction.InsertAfter );

            ResetMetaWithActionRename();
            // The action is read back from the document after the rename step, and the call throws
            // when it can no longer be found by name.
            if (_dataflow.Actions.TryGet(outputAction.Name, out var outputIAction))
                return outputIAction;
            
            throw new AtlException(this.CurrentCommandTextRange, Messages.SourceActionCannotBeAdded.Text);
        }

        /// <summary>
        /// Throws an AtlException naming the action when it is null or has no layout, so callers
        /// never get a null layout.
        /// </summary>
        private BaseLayout GetActionLayout(FlowDocumentItemAction action)
        {
            if (action?.ItemData is DataflowItemDataWithLayout dataflowItemDataWithLayout) 
                return dataflowItemDataWithLayout.Layout;
            
            throw new AtlException(string.Format(Messages.LayoutNotSupportedForAction.Text, action?.Name ?? string.Empty));
        }

        /// <summary>
        /// Checks the document's action with the same name, not the instance passed in.
        /// </summary>
        private bool ActionHasInboundMeta(INamed action)
        {
            _dataflow.Actions.TryGet(action.Name, out var localAction);

            return localAction.ItemData.HasReferencedOutputNode();
        }
        
        /// <summary>
        /// True when the document's action with this name has any of the given referenced nodes.
        /// </summary>
        private bool ActionHasReferencedNodes(INamed action, params string[] nodeNames)
        {
            _dataflow.Actions.TryGet(action.Name, out var localAction);

            return localAction.ItemData.HasReferencedNode(nodeNames);
        }

        /// <summary>
        /// Fields of the dataset's last action as recorded, without stamping the current dataset
        /// first. An empty list is returned when the name lookup yields null.
        /// </summary>
        public List<IMetaElement> GetDatasetFields(string datasetName)
        {
            var dataset = DatasetList[datasetName];

            return dataset == null
                ? new List<IMetaElement>()
                : dataset.LastAction.OutboundMeta.Elements.OfType<IMetaElement>().ToList();
        }

        /// <summary>
        /// The dataset-field dictionary is built at once. The name lists are lazy queries over
        /// builder and repository state, so they reflect changes made after this call.
        /// </summary>
        public IAtlIntellisenseContext GetIntellisenseContext()
        {
            return new AtlIntellisenseContext(AtlProjectRepository.Instance.ProjectContext)
            {
                DatasetNames = GetDatasetNames(),
                FieldNames = GetFieldNames(),
                SharedConnections = GetSharedConnectionNames(),
                SharedLookUps = GetSharedLookUpNames(),
                DatasetFields = GetDatasetFields(),
                Variables = GetVariableNames(),
                AllSharedSources = GetAllSharedSources()
            };
        }

        private IEnumerable<string> GetDatasetNames() => DatasetList?.Select(item => item.Name) ?? Enumerable.Empty<string>();

        private IEnumerable<IMetaElement> GetFieldNames() => CurrentLayout?.Fields?.OfType<IMetaElement>() ?? Enumerable.Empty<IMetaElement>();

        private static IEnumerable<string> GetSharedConnectionNames() => AtlProjectRepository.Instance.SharedConnections?.Select(item => item.Name) ?? Enumerable.Empty<string>();

        private static IEnumerable<string> GetSharedLookUpNames() => AtlProjectRepository.Instance.SharedActionsWithLookUp?.Select(item => item.Name) ?? Enumerable.Empty<string>();
        /// <summary>
        /// An empty list is returned when SharedSourcesName is null.
        /// </summary>
        private static IEnumerable<string> GetAllSharedSources() => AtlProjectRepository.Instance.SharedSourcesName?.Select(meta => meta.Name) ?? Enumerable.Empty<string>();

        /// <summary>
        /// Maps each dataset name to a materialized list of its last action's fields. Each lookup
        /// goes through GetDatasetLastAction, so the current dataset is stamped before its fields
        /// are read.
        /// </summary>
        private Dictionary<string, IEnumerable<IMetaElement>> GetDatasetFields()
        {
            var datasetFields = new Dictionary<string, IEnumerable<IMetaElement>>();

            foreach (var datasetName in GetDatasetNames())
            {
                var dataset = GetDatasetLastAction(datasetName);
                var elements = dataset.OutboundMeta.Elements.Cast<IMetaElement>().ToList();
                datasetFields.Add(datasetName, elements);
            }

            return datasetFields;
        }

        /// <summary>
        /// Falls back to String when there is no interpreter or it infers no type.
        /// </summary>
        protected DataType GetExpressionReturnType(AeExpression expression)
        {
            return GetInterpreter()?.GetReturnDataType(expression.Expression) ?? Selmerel.Core.DataType.String;
        }

        /// <summary>
        /// Yields nothing when there is no designer context.
        /// </summary>
        private IEnumerable<IMetaElement> GetVariableNames()
        {
            return ContextVariableElements.Select(item => item);
        }
    }
}
