/*
 * Holds the settings for an operation that reads a data model (.mdl) file and a database
 * connection: the model path, view name, entity list and table list. While the user edits,
 * OnParameterValueChanged, SetItemSource and SetPropertyEnabled resolve DbInfo, fill the choice
 * lists and enable or disable fields. Verify checks the settings and fills DbInfo from a named
 * shared connection, from an active deployment, or from the model's own settings. Initialize then
 * loads the model at run time, settles the view name and stops the run when no entity is selected.
 * DataModel and DbInfo are shared state written by several of these paths, and GetEntities and the
 * ordered lookups only return entries once DataModel is loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Derived classes can override RequiresDataModelFilePath and RequiresDatabaseConnectionName to
    /// turn off the path and connection checks in Verify and Initialize.
    /// </summary>
    public abstract class DataModelOperationsContextBase : OperationContext
    {
        /// <summary>
        /// The filepath to the datamodel.
        /// </summary>
        protected FilePath _dataModelFilePath = new FilePath();
        
        public virtual FilePath DataModelFilePath
        {
            get => _dataModelFilePath;
            // Assigning goes through SetDataModelPath, so pointing at a different file drops the
            // loaded DataModel.
            set => SetDataModelPath(value);
        }
        
        public virtual string DatabaseConnectionName { get; set; } = string.Empty;

        public virtual string DataModelViewName { get; set; } = string.Empty;
        
        /// <summary>
        /// Names separated by ',' or ';' (ItemSeparators), parsed by GetEntities and Initialize; an
        /// empty value means every entity of the selected view.
        /// </summary>
        public virtual string EntityNames { get; set; } = string.Empty;

        /// <summary>
        /// Same separators as EntityNames; an empty value makes GetTableInfos ask the database
        /// through DbInfo instead.
        /// </summary>
        public virtual string TableNames { get; set; } = string.Empty;

        protected virtual bool RequiresDataModelFilePath => true;

        protected virtual bool RequiresDatabaseConnectionName => true;

        public bool IsDataModelDocumentOpened { get; set; }

        private IFlowRuntimeContext _flowContext;

        /// <summary>
        /// DataModel is not serialized, so after deserialization it is null and Initialize reloads
        /// it from DataModelFilePath.
        /// </summary>
        [XmlIgnore]
        public DataModelDocument DataModel { get; set; }

        /// <summary>
        /// Fills DataModel from the path and reconciles DataModelViewName with the loaded model. A
        /// blank path returns at once and leaves both DataModel and the view name as they were. A
        /// load that yields null clears the view name.
        /// </summary>
        protected void LoadDataModel(IFlowRuntimeContext context)
        {
            var path = DataModelFilePath?.UncPath;
            if (string.IsNullOrWhiteSpace(path))
            {
                return;
            }

            var viewName = DataModelViewName;

            // Calls the base overload, which throws InvalidOperationException for a path that is
            // not an .mdl file.
            DataModel = LoadDataModel(path, context);

            if (DataModel != null)
            {
                var availableViews = DataModel.GetAllViews()
                    .Select(v => v.ViewName)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase);

                // The view lookup ignores case, so "sales" selects a model view named "Sales" and
                // takes the model's spelling.
                if (!string.IsNullOrWhiteSpace(viewName) && availableViews.TryGetValue(viewName, out var modelViewName))
                {
                    // keep user's selected view
                    DataModelViewName = modelViewName;
                    return;
                }

                // no view selected or selected view not found, use datamodel default view
                DataModelViewName = DataModel.ViewName ?? string.Empty;
                return;
            }

            // clear selected view
            DataModelViewName = string.Empty;
        }

        /// <summary>
        /// Example: with "a.mdl" loaded, setting "b.mdl" clears DataModel; setting "a.mdl" again
        /// keeps it; going from an empty path to "a.mdl" also keeps it.
        /// </summary>
        protected void SetDataModelPath(FilePath value)
        {
            // The comparison uses Path, not UncPath, so two spellings of the same file count as a
            // change.
            var previousPath = _dataModelFilePath?.Path;
            _dataModelFilePath = value;
            // The model is cleared when the path is null or empty, or when it replaces another
            // file's path, so the next load reads the new file. A first path keeps a model that
            // the caller set.
            if (value is null || string.IsNullOrEmpty(value.Path) || (!string.IsNullOrEmpty(previousPath) && value.Path != previousPath))
            {
                DataModel = null;
            };
        }

        /// <summary>
        /// Written by OnParameterValueChanged, Verify and Initialize; GetTableInfos and
        /// GetTableNames read it to query the database.
        /// </summary>
        public DatabaseInfo DbInfo { get; set; }

        /// <summary>
        /// Only a change to DatabaseConnectionName has an effect. A blank or non-string value
        /// clears DbInfo. A name the editor cannot resolve (GetDbInfo returns null) leaves the
        /// previous DbInfo in place.
        /// </summary>
        public virtual void OnParameterValueChanged(IPropertyEditorHelper editor, ParameterPropertyInfo parameter, object newValue, object oldValue)
        {
            if (parameter.Name == nameof(DatabaseConnectionName))
            {
                if (newValue is not string value || string.IsNullOrWhiteSpace(value))
                {
                    DbInfo = null;
                    return;
                }

                var dbInfo = editor.GetDbInfo(value);

                if (dbInfo == null)
                {
                    return;
                }

                DbInfo = dbInfo;
            }
        }

        /// <summary>
        /// Does nothing unless the editor also implements IPropertyEditorHelper. TableNames is
        /// filled from the live database. The view and entity lists come from the model file. The
        /// entity list depends on the current DataModelViewName, so a different view gives a
        /// different list.
        /// </summary>
        public virtual void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
        {
            if (editor is not IPropertyEditorHelper)
            {
                return;
            }

            if (parameter.Name == nameof(TableNames))
            {
                // An empty list when DbInfo is null, because GetTableInfosFromSource falls back to
                // an empty array.
                editor.SetItemSource<string>(() => TableNames, GetTableNames());
            }

            switch (parameter.Name)
            {
                case nameof(DataModelViewName):
                    {
                        var items = GetViewNamesFromDataModel();
                        editor.SetItemSource<string>(() => DataModelViewName, items);
                        break;
                    }
                case nameof(EntityNames):
                    {
                        var items = GetEntityNamesFromDataModel(DataModelViewName);
                        editor.SetItemSource<string>(() => EntityNames, items);
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads the model file afresh with no runtime context on every call and does not store it
        /// in DataModel. A path that is not .mdl throws from the base LoadDataModel.
        /// </summary>
        private IEnumerable<string> GetViewNamesFromDataModel()
        {
            if (string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath))
            {
                return Enumerable.Empty<string>();
            }

            var dataModel = LoadDataModel(DataModelFilePath.UncPath, null);

            if (dataModel == null)
            {
                return Enumerable.Empty<string>();
            }

            var views = dataModel.GetAllViews().Select(view => view.ViewName).ToArray();
            return views;
        }

        /// <summary>
        /// Entity names are sorted in ordinal-free default string order and wrapped as selectable
        /// items, so the picker shows them alphabetically rather than in model order.
        /// </summary>
        private IEnumerable<SimpleSelectableItem> GetEntityNamesFromDataModel(string viewName)
        {
            if (string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath))
            {
                return Enumerable.Empty<SimpleSelectableItem>();
            }

            var dataModel = LoadDataModel(DataModelFilePath.UncPath, null);

            if (dataModel == null)
            {
                return Enumerable.Empty<SimpleSelectableItem>();
            }

            var table = dataModel.GetEntitiesForView(viewName).Select(entity => entity.Name)
                .OrderBy(name => name).Select(name => new SimpleSelectableItem(name)).ToArray();
            return table;
        }

        private bool IsDataModelChanged()
        {
            // Compares the model's Name with the stored Path; with no model loaded and a path set,
            // the result is true.
            var result = DataModel?.Name != DataModelFilePath?.Path;
            return result;
        }
        /// <summary>
        /// True only for the view and entity parameters, the two that are read from the model.
        /// </summary>
        private bool IsEditingPropertyDataModel(ParameterPropertyInfo parameter)
        {
            return parameter.Name
                is nameof(DataModelViewName)
                or nameof(EntityNames);
        }

        private IEnumerable<TableSelectionItem> GetTableNames()
        {
            var tables = GetTableInfosFromSource().Select(tableInfo => new TableSelectionItem(tableInfo));
            return tables;
        }

        /// <summary>
        /// The view and entity fields are enabled only once a model path is set. The path itself is
        /// locked while IsDataModelDocumentOpened is true.
        /// </summary>
        public virtual void SetPropertyEnabled(IParameterEnableStateSetter editor)
        {
            var isDataModelProvided = !string.IsNullOrEmpty(DataModelFilePath?.Path);
            
            editor.SetEnabled<string>(() => DataModelViewName, isDataModelProvided);
            editor.SetEnabled<string>(() => EntityNames, isDataModelProvided);
            editor.SetEnabled<FilePath>(() => DataModelFilePath, !IsDataModelDocumentOpened);
        }

        public virtual void SetPropertyVisible(IParameterVisibilityStateSetter editor)
        {
        }

        /// <summary>
        /// Either a non-blank path or an already loaded model counts as a provided source.
        /// </summary>
        protected bool SourceModelProvided => !string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath) || DataModel != null;
        
        private bool SourceDbInfoProvided => DbInfo != null || !string.IsNullOrWhiteSpace(DatabaseConnectionName);
        
        /// <summary>
        /// First resolves DbInfo, then checks the model path. A connection name is looked up in
        /// verifier.DbConnections and overwrites DbInfo. Without a name and without DbInfo, the
        /// model must supply the connection. A missing required path can add both "Source Data
        /// model path must be specified." and "Data model is not specified.".
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (RequiresDatabaseConnectionName)
            {
                // The whole condition reduces to a non-blank DatabaseConnectionName, because a
                // name alone makes SourceDbInfoProvided true.
                if (SourceDbInfoProvided && !string.IsNullOrWhiteSpace(DatabaseConnectionName))
                {
                    // This branch is only reached with a name set; an existing DbInfo without a
                    // name is kept as resolved.
                    if (string.IsNullOrWhiteSpace(DatabaseConnectionName))
                    {
                        verifier.AddError(name, "Source Database is not specified.");
                        return;
                    }

                    if (!verifier.DbConnections.TryGetValue(DatabaseConnectionName, out var connection))
                    {
                        verifier.AddError(name, "Source shared Connection '{0}' is not accessible or does not exist.", DatabaseConnectionName);
                    }
                    else
                    {
                        DbInfo = connection.DbInfo;
                    }
                }
                else if (DbInfo == null)
                {
                    // Reached only when there is no connection name and no DbInfo. The model route
                    // is tried only when DataModel is already loaded and the verifier has a host;
                    // otherwise no error is added here.
                    if (RequiresDataModelFilePath && string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath))
                    {
                        verifier.AddError(name, "Source Data model path must be specified.");
                    }
                    else
                    {
                        // Try to get DbInfo from data model
                        if (DataModel != null && verifier.Host != null)
                        {
                            // The deployment lookup inside TryGetDbInfoFromDeploymentOrModel goes
                            // through ModelDeploymentSupport, so the host is set first.
                            ModelDeploymentSupport.SetHost(verifier.Host);
                            // DbInfo is null on this path, so the "existing DbInfo" shortcut in
                            // the callee never applies here.
                            if (!TryGetDbInfoFromDeploymentOrModel(DataModel, DbInfo, out var resolvedDbInfo, out var dbInfoErrorMessage))
                            {
                                if (!string.IsNullOrEmpty(dbInfoErrorMessage))
                                {
                                    verifier.AddError(name, dbInfoErrorMessage);
                                }
                                else
                                {
                                    verifier.AddError(name, "Source Database is not specified.");
                                }
                            }
                            else
                            {
                                DbInfo = resolvedDbInfo;
                            }
                        }
                    }
                }
            }

            if (RequiresDataModelFilePath && string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath))
            {
                verifier.AddError(name, "Data model is not specified.");
            }

            // Runs whether or not the path is required. For example, an optional path "x.csv"
            // still adds the file type error.
            if (!string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath) && DataModelFilePath?.UncPath.GetFileType() != FileType.Mdl)
            {
                verifier.AddError(name, "Invalid file type. Expected .mdl file.");
            }
        }

        /// <summary>
        /// Loads the model if needed, checks that it exists and has the chosen view, resolves
        /// DbInfo from the connection name, then checks the entity list. The TransferExceptions
        /// stop the run, while the traces only record problems.
        /// </summary>
        public override void Initialize(IFlowRuntimeContext context)
        {
            base.Initialize(context);

            // Loads only when no model was set beforehand, and records the model file in the
            // trace.
            if (!string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath) && DataModel == null)
            {
                LoadDataModel(context);
                context.AddFilePathTrace(DataModelFilePath.UncPath, "Data Model");
            }

            // Returning here also skips the view check and the connection lookup.
            if (DataModel == null && RequiresDataModelFilePath)
            {
                context.AddTrace("Data model is not specified.", TraceSeverity.Error);
                return;
            }

            // "Main" is treated as the default view. Clearing it makes GetEntities take every
            // entity, and TryGetDbInfoFromDeployment maps an empty view back to "Main".
            if (DataModelViewName == "Main")
            {
                DataModelViewName = string.Empty;
            }

            if ((DataModel is not null) && !string.IsNullOrWhiteSpace(DataModelViewName))
            {
                var dmViewNames = DataModel.GetAllViews().Select(view => view.ViewName).ToArray();
                
                // This check is case-sensitive. The name already has the model's spelling only if
                // LoadDataModel ran above.
                if (!dmViewNames.Contains(DataModelViewName))
                {
                    throw new TransferException($"Data model view {DataModelViewName} does not exist.");
                }
            }

            // Looks up the connection only when DbInfo is still unresolved, for example when
            // Verify has not filled it.
            if (!string.IsNullOrWhiteSpace(DatabaseConnectionName) && DbInfo == null)
            {
                DbInfo = context.GetDbInfo(DatabaseConnectionName);
            }

            // we're using DataModel in this if statement only for validation
            // so even if DataModel is null at this point, it doesn't mean existing one hasn't been
            // set as DataModelSettings property in a derived class.
            if (DataModel == null)
            {
                return;
            }

            // GetEntities keeps only listed names that exist in the model, so the Except below
            // yields the listed names the model lacks. Example: with EntityNames "A; B" and a
            // model containing only A, B gets a warning.
            var entityNames = GetEntities().ToArray();

            if (!string.IsNullOrWhiteSpace(EntityNames))
            {
                var itemsNotInEntities = EntityNames.Split(ItemSeparators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Except(entityNames)
                    .ToArray();
                
                foreach (var item in itemsNotInEntities)
                {
                    context.AddTrace($"Entity '{item}' will be skipped because it is not present in the Data Model.", TraceSeverity.Warning);
                }
            }

            // An empty view, or a list that names only unknown entities, gives zero entities and
            // stops the run.
            if (entityNames.Length == 0 && DataModel != null)
            {
                throw new TransferException("No entities are specified or specified entities do not exist in the data model.");
            }
        }

        /// <summary>
        /// Maps each entity to its table's action name and asks the model for its insert or delete
        /// order. It keeps the ordered table infos whose action name belongs to a requested entity.
        /// Entities without a table info drop out, and with no model the result is empty. A
        /// repeated entity name makes ToDictionary throw ArgumentException.
        /// </summary>
        public IEnumerable<TableInfo> GetTableInfosByOrder(IEnumerable<string> entityNames, bool isInsertOrder = true)
        {
            var entityNameToActionNameMap = entityNames
                .Select(entityName => new { EntityName = entityName, ActionName = DataModel?.GetTableInfo(entityName)?.ActionName })
                .Where(mapping => mapping.ActionName != null)
                .ToDictionary(mapping => mapping.EntityName, mapping => mapping.ActionName);

            IEnumerable<TableInfo> actionNames;
           
            if (isInsertOrder)
            {
                actionNames = DataModel?.GetTableInfosByInsertOrder(entityNames) ?? Enumerable.Empty<TableInfo>();
            }
            else
            {
                actionNames = DataModel?.GetTableInfosByDeleteOrder(entityNames) ?? Enumerable.Empty<TableInfo>();
            }

            var actionNamesSet = new HashSet<string>(entityNameToActionNameMap.Values);

            var tableInfoResult = actionNames.Where(tableInfo => actionNamesSet.Contains(tableInfo.ActionName)).ToArray();

            return tableInfoResult;
        }

        /// <summary>
        /// Returns the requested entity names in the model's insert or delete order. For example,
        /// if the model's insert order puts Customer's table before Order's, the input [Order,
        /// Customer] comes back as [Customer, Order]. A repeated entity name throws from
        /// ToDictionary as in GetTableInfosByOrder.
        /// </summary>
        public virtual IEnumerable<string> GetEntitiesByOrder(IEnumerable<string> entityNames, bool isInsertOrder = true)
        {
            var entityNameToActionNameMap = entityNames
                .Select(entityName => new
                {
                    EntityName = entityName,
                    ActionName = DataModel?.GetTableInfo(entityName)?.ActionName
                })
                .Where(mapping => mapping.ActionName != null)
                .ToDictionary(mapping => mapping.EntityName, mapping => mapping.ActionName);

            var actionNames = isInsertOrder
                ? DataModel?.GetTableInfosByInsertOrder(entityNames)?.Select(tableInfo => tableInfo.ActionName)?.ToArray() ?? Array.Empty<string>()
                : DataModel?.GetTableInfosByDeleteOrder(entityNames)?.Select(tableInfo => tableInfo.ActionName)?.ToArray() ?? Array.Empty<string>();

            var tableInfoResult = actionNames
                .Select(actionName => entityNameToActionNameMap.FirstOrDefault(mapping => mapping.Value == actionName).Key)
                .Where(entityName => entityName != null)
                .ToArray();

            return tableInfoResult;
        }

        /// <summary>
        /// An explicit EntityNames list takes precedence. Otherwise, with no view, every entity
        /// action in the model is returned, and with a view, only that view's entities. With no
        /// model loaded every branch gives an empty result.
        /// </summary>
        public IEnumerable<string> GetEntities()
        {
            IEnumerable<string> entities;
            
            if (!string.IsNullOrWhiteSpace(EntityNames))
            {
                // A listed name is kept only if the model's ActionNames contains it; a null model
                // gives false through GetValueOrDefault. Order and repeats from the list are kept.
                entities = EntityNames.Split(ItemSeparators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Where(entityName => (DataModel?.ActionNames?.Contains(entityName)).GetValueOrDefault())
                    .ToArray();
            }
            else if (string.IsNullOrWhiteSpace(DataModelViewName))
            {
                entities = DataModel?.Actions?.Where(item => item.TemplateType == FlowActionTemplateType.DataModelEntity).Select(item => item.Name.ToString()).ToArray() ?? [];
            }
            else
            {
                entities = DataModel?.Actions?
                    .Where(item => item.TemplateType == FlowActionTemplateType.DataModelEntity)
                    .Where(item =>
                    {
                        // The view is looked up once per action. An unknown view name keeps every
                        // entity instead of none.
                        var view = DataModel.GetView(DataModelViewName);

                        if (view == null)
                        {
                            return true;
                        }

                        return view.ActionNames.Contains(item.Name);
                    })
                    .Select(item => item.Name)
                    .ToArray() ?? [];
            }

            return entities;
        }

        /// <summary>
        /// Information about the tables to be used based on the Database Configuration.
        /// </summary>
        public IEnumerable<TableInfo> GetTableInfos()
        {
            if (!string.IsNullOrWhiteSpace(TableNames))
            {
                // Each entry is turned into a TableInfo from its full name without touching the
                // database.
                return TableNames.Split(ItemSeparators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                    .Select(item => TableInfo.CreateFromFullName(item))
                    .ToArray();
            }

            return GetTableInfosFromSource();
        }

        private IEnumerable<TableInfo> GetTableInfosFromSource()
        {
            // Without DbInfo the result is an empty array rather than null.
            var tableInfos = (DbInfo?.GetProvider().GetTables(DbInfo))?.ToArray() ?? Array.Empty<TableInfo>();
            return tableInfos;
        }

        /// <summary>
        /// Attempts to get database connection info from deployment configuration.
        /// </summary>
        protected bool TryGetDbInfoFromDeployment(DataModelDocument dataModel, out DatabaseInfo dbInfo, out string errorMessage)
        {
            dbInfo = null;
            errorMessage = null;
            
            try
            {
                var allDeployments = ModelDeploymentSupport.GetDeployments().Result;
                var viewName = string.IsNullOrEmpty(DataModelViewName) ? "Main" : DataModelViewName;

                var matchingDeployments = allDeployments
                    .Where(d => d.IsActive && d.VirtualDataModelName == dataModel.UniqueId.ToString() && d.ViewName == viewName)
                    .ToList();

                if (matchingDeployments.Count == 0)
                {
                    return false;
                }

                if (matchingDeployments.Count > 1)
                {
                    errorMessage = $"There are multiple deployments for the given data model '{dataModel.Name}'. " +
                                           "Kindly specify which one you want to use using shared connection";
                    return false;
                }

                var selectedDeployment = matchingDeployments.First();
                if (selectedDeployment is not null)
                {
                    dbInfo = new DatabaseInfo()
                    {
                        DataProvider = DataProviderType.Adm,
                        Database = selectedDeployment.Name,
                        Server = selectedDeployment.ServerName ?? ""
                    };
                    
                    dbInfo.AccessToken = Selmerel.Core.Server.ServiceTokenGenerator.GenerateToken();
                    return true;
                }
            }
            catch
            {
                // Ignore deployment errors
            }
            
            return false;
        }

        /// <summary>
        /// Attempts to resolve shared connection from data model.
        /// </summary>
        protected bool TryResolveSharedConnection(DataModelDocument dataModel, out DatabaseInfo resolvedDbInfo)
        {
            resolvedDbInfo = null;
            
            if ((dataModel.DbInfo?.UseSharedConnection == true) && 
                !string.IsNullOrEmpty(dataModel.DbInfo.SharedConnectionName))
            {
                try
                {
                    var context = dataModel.GetDesignerContext();
                    if (context?.DocumentContext?.DbConnections != null &&
                        context.DocumentContext.DbConnections.ContainsKey(dataModel.DbInfo.SharedConnectionName))
                    {
                        var sharedConnection = context.DocumentContext.DbConnections[dataModel.DbInfo.SharedConnectionName];
                        
                        if (sharedConnection?.DbInfo != null)
                        {
                            resolvedDbInfo = new DatabaseInfo(sharedConnection.DbInfo)
                            {
                                FriendlyName = dataModel.DbInfo.SharedConnectionName,
                                SharedConnectionName = dataModel.DbInfo.SharedConnectionName,
                                UseSharedConnection = true,
                                TableInfo = dataModel.DbInfo.TableInfo,     // Preserve TableInfo for mapping
                                CreateNewTable = dataModel.DbInfo.CreateNewTable // Preserve CreateNewTable flag
                            };
                            return true;
                        }
                    }
                }
                catch
                {
                    // Ignore shared connection resolution errors
                }
            }
            return false;
        }

        /// <summary>
        /// Attempts to get DbInfo for verification purposes by checking deployment configuration first,
        /// then falling back to model settings (with shared connection resolution).
        /// </summary>
        /// <param name="dataModel">The loaded data model document</param>
        /// <param name="existingDbInfo">The existing dbInfo provided by the user, or null if not set</param>
        /// <param name="dbInfo">The resolved DbInfo if successful</param>
        /// <param name="errorMessage">Error message if deployment detection encountered an error</param>
        /// <returns>True if DbInfo was found, false otherwise</returns>
        protected bool TryGetDbInfoFromDeploymentOrModel(DataModelDocument dataModel, 
            DatabaseInfo existingDbInfo, out DatabaseInfo dbInfo, out string errorMessage)
        {
            dbInfo = existingDbInfo;
            errorMessage = null;
            
            // Priority 1: User explicitly set DbInfo - no need to check other sources
            if (dbInfo != null)
            {
                return true;
            }
            
            // Priority 2: Try to get DbInfo from deployment configuration
            if (TryGetDbInfoFromDeployment(dataModel, out var deploymentDbInfo, out errorMessage))
            {
                dbInfo = deploymentDbInfo;
                return true;
            }
            
            // Check if deployment detection encountered an error
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return false;
            }
            
            // Priority 3: Try to get DbInfo from model settings with shared connection resolution
            if (dataModel.DbInfo != null)
            {
                if (TryResolveSharedConnection(dataModel, out var sharedConnectionDbInfo))
                {
                    dbInfo = sharedConnectionDbInfo;
                    return true;
                }
                else
                {
                    // Fallback to standard DbInfo processing
                    dbInfo = dataModel.DbInfo;
                    return true;
                }
            }
            // Reached only when no deployment matched and the model has no DbInfo of its own.
            return false;
        }
    }
}
