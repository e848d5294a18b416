/*
 * Holds a data model diagram made of entity tables as actions, the relationships between them and
 * named views, and adds data-model rules on top of the generic flow document base. Queries find
 * entities by name through Actions and Relationships. Most edits open a FlowDocumentTransaction,
 * hand it to a DataModelModifier, DataModelModifierDimensional or DataModelEntityMerger, and
 * finish with that helper's NotifyObservers call. The document's DbInfo is pushed onto entity
 * tables when actions are added and again by SetActionDbInfos. Paste runs ProcessPasteInfo to
 * re-id, rename and filter copied items, applies the result, and then RepairModel rebuilds ids,
 * foreign key flags, index pointers and view entries and drops dangling or circular relationships.
 * Verification adds warnings and errors to a DataModel2DocumentVerifier in one of two modes,
 * covering either the whole model or the selected view.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using Selmerel.Core;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Selmerel.DataModel;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.DataVault;
using Selmerel.Transfer.Workflow;
using static Selmerel.Localization.Localizable;
using Index = Selmerel.Core.Index;
using Selmerel.Transfer.Verification;

namespace Selmerel.Transfer
{
    /// <summary>
    /// DataModelDocument is the class used to store database entities
    /// </summary>
    [DebuggerTypeProxy(typeof(DataModelDocumentDebugView))]
    [Serializable]
    public partial class DataModelDocument : DataModelDocumentBase, IDataModelView
    {
        /// <summary>
        /// CurrentField, CurrentRelationship and CurrentActionId are XmlIgnore, so they hold
        /// editing selection state only and are left out when the document is written to XML.
        /// </summary>
        [XmlIgnore]
        public DbLayoutField CurrentField;

        [XmlIgnore]
        public FlowDocumentItemRelationship CurrentRelationship;

        /// <summary>
        /// The current action is kept as its UniqueId, and CurrentAction resolves it against
        /// Actions on every read, so the property yields null once that action is gone.
        /// </summary>
        [XmlIgnore]
        public Guid CurrentActionId;

        public DataModelMapList DataModelMaps = new DataModelMapList();

        /// <summary>
        /// DimensionalModelSettings supplies the IndexOptions that BuildItemDataForEntityTable uses
        /// when it generates indexes for date and time dimensions.
        /// </summary>
        public DimensionalModelSettings DimensionalModelSettings = new DimensionalModelSettings();

        /// <summary>
        /// Gets or sets the domains.
        /// </summary>
        /// <value>The domains.</value>
        public DomainList Domains { get; set; } = new DomainList();

        /// <summary>
        /// The document reports this name through ViewName as its own IDataModelView identity. View
        /// lookups elsewhere compare against Strings.Main instead.
        /// </summary>
        private const string _MAIN = "Main";

        private const FlowActionTemplateType DataModelTemplateTypes = FlowActionTemplateType.DataModelEntity;

        public const string TableName = "DataModel";

        [XmlIgnore]
        public FlowDocumentItemAction CurrentAction
        {
            // Returns null when no action carries CurrentActionId, which includes the case where
            // Guid.Empty was stored.
            get => Actions.TryGet(CurrentActionId, out FlowDocumentItemAction action) ? action : null;
            // Assigning null stores Guid.Empty, which clears the selection.
            set => CurrentActionId = value?.UniqueId ?? Guid.Empty;
        }

        [XmlIgnore]
        public string ViewName => _MAIN;

        /// <summary>
        /// A view filters actions by membership in its ActionNames, so for the document itself this
        /// names every action.
        /// </summary>
        public IEnumerable<string> ActionNames => Actions.Select(action => action.Name);

        /// <summary>
        /// A SelectedView that is null or equal to Strings.Main selects the document itself. Any
        /// other name is matched against Views by Name and yields null when no view has it, which
        /// GetActionsForCurrentView then treats as an empty view.
        /// </summary>
        [XmlIgnore]
        public IDataModelView CurrentView =>
            SelectedView == null || string.Equals(Strings.Main, SelectedView) ? this : Views.Cast<IDataModelView>()
                .FirstOrDefault(view => view.Name == SelectedView);

        public IEnumerable<IDataModelView> GetAllViews()
        {
            // The document itself comes first, so callers always see the main view before the
            // named views.
            var result = new List<IDataModelView> { this };
            result.AddRange(Views.Select(v => (IDataModelView)v));

            return result;
        }

        public IDataModelView GetView(string viewName)
        {
            // The main view name maps to the document itself, which is not stored in Views.
            if (string.Equals(viewName, Strings.Main))
                return this;

            // Unlike CurrentView, an unknown name throws here instead of giving null.
            if (!Views.TryGet(viewName, out FlowDiagramView view))
                throw new InvalidOperationException($"View {viewName} not found.");

            return view;
        }

        public IEnumerable<FlowDocumentItemAction> GetActionsForCurrentView()
        {
            // The document is itself a DataModelDocumentBase, so the main view returns every
            // action without filtering.
            if (CurrentView is DataModelDocumentBase dataModelDocumentBase)
                return dataModelDocumentBase.Actions;

            // For a named view, only actions whose names the view lists are kept. The ?? false
            // turns a null CurrentView into an empty result.
            return Actions.Where(action => CurrentView?.ActionNames.Contains(action.Name) ?? false);
        }

        public IEnumerable<DataModelItemDataEntityTable> GetEntitiesForView(string viewName)
        {
            // Null, empty or the main view name all mean the whole model. Any other name must
            // exist, or GetView throws.
            if (string.Equals(viewName, Strings.Main) || string.IsNullOrEmpty(viewName))
                return EntityTables;

            var view = GetView(viewName);

            // Actions whose item data is not an entity table are dropped by OfType.
            return Actions
                .Where(action => view.ActionNames.Contains(action.Name))
                .Select(action => action.ItemData)
                .OfType<DataModelItemDataEntityTable>();
        }

        public override FlowActionRole[] SourceRolesAllowed => new[] { FlowActionRole.Normal };

        /// <summary>
        /// Entity and annotation templates are allowed here. IsTemplateAllowedInDesigner also
        /// accepts DataModelBuiltInEntity, and paste filters with that wider check.
        /// </summary>
        protected override FlowActionTemplateType[] AllowedTemplateTypes =>
            new[] { FlowActionTemplateType.DataModelEntity, FlowActionTemplateType.Annotation };

        public override FileType[] AcceptsFileTypes => Array.Empty<FileType>();

        public virtual bool IsTreeDataAllowed => false;

        /// <summary>
        /// Every action whose item data is an entity table. The sequence is evaluated lazily on
        /// each enumeration, so it always reflects the current Actions.
        /// </summary>
        private IEnumerable<DataModelItemDataEntityTable> EntityTables =>
            Actions
                .Select(item => item.ItemData)
                .OfType<DataModelItemDataEntityTable>();

        /// <summary>
        /// Builds the template list from a new DataflowDocument on every access and keeps only the
        /// templates that pass IsTemplateSupported.
        /// </summary>
        public IEnumerable<IDataflowActionTemplate> TransformationTemplates =>
            FlowTemplateLoader.Instance.GetTasks(new DataflowDocument())
                .OfType<IDataflowActionTemplate>()
                .Where(IsTemplateSupported);

        /// <summary>
        /// ProcessPasteInfo uses this check to drop pasted actions whose template is not one of
        /// these three types.
        /// </summary>
        public override bool IsTemplateAllowedInDesigner(IFlowActionTemplate template) =>
            template.TemplateType is FlowActionTemplateType.DataModelEntity
                or FlowActionTemplateType.DataModelBuiltInEntity
                or FlowActionTemplateType.Annotation;

        /// <summary>
        /// This method checks if any action in the data model is an IUserDimension, FactEntity, DateDimension, or
        /// TimeDimension.
        /// </summary>
        /// <returns>
        /// A boolean value indicating whether the current object represents a dimensional model or not.
        /// </returns>
        public override bool IsDimensionalModel()
        {
            return Actions.Any(act => act.IsUserDimension() || act.IsFactEntity() || act.IsDateDimension() || act.IsTimeDimension());
        }

        /// <summary>
        /// Checks whether the element is primary key.
        /// </summary>
        public override bool IsPrimaryKey(string action, string element)
        {
            // GetDbField yields null when the element is not in the layout, so an unknown element
            // reports false instead of throwing.
            var dbField = GetDbField(action, element);

            var isPrimaryKey = dbField != null && dbField.IsPrimaryKey;

            return isPrimaryKey;
        }

        /// <summary>
        /// Checks whether the element is unique key.
        /// </summary>
        public override bool IsUniqueKey(string action, string element)
        {
            // Unlike the primary and foreign key checks, uniqueness comes from the table's indexes
            // and not from a flag on the field.
            var itemData = GetItemData(action);
            var isUniqueField = IsUniqueColumn(itemData, element);
                            
            return isUniqueField;
        }

        /// <summary>
        /// Checks whether the element is foreign key.
        /// </summary>
        public override bool IsForeignKey(string action, string element)
        {
            // As with IsPrimaryKey, a missing element reports false through the null from
            // GetDbField.
            var dbField = GetDbField(action, element);

            var isForeignKey = dbField != null && dbField.IsForeignKey;

            return isForeignKey;
        }

        /// <summary>
        /// Returns all the actions/entities that are on the parent side 
        /// of any relationship defined for the given entityName.
        /// </summary>
        public IEnumerable<DataModelItemDataEntityTable> GetParentEntities(string entityName, bool recursive = false)
        {
            // The starting entity is added to the set first. It is therefore part of the returned
            // tables, and a self-referencing relationship adds nothing.
            var entities = new HashSet<string>();

            // An unknown entity name yields an empty result.
            if (!Actions.TryGet(entityName, out FlowDocumentItemAction action) || !entities.Add(entityName))
                return Array.Empty<DataModelItemDataEntityTable>();

            // Collects the relationships in which the entity is the child; their parent names are
            // the candidates.
            var result = Relationships.GetAllForChildAction(entityName);

            result.Select(rel => rel.ParentActionName).ForEach(name =>
            {
                // A parent already collected, including the entity itself, is skipped so it is not
                // expanded twice within this call.
                if (!entities.Add(name))
                    return;

                // With recursive set, the parents of each new parent are merged in, and each
                // nested call starts its own set. Example: with A the parent of B and B the parent
                // of C, a recursive query for C returns C, B and A, while a non-recursive one
                // returns C and B.
                if (recursive)
                    entities.UnionWith(GetParentEntities(name, true).Select(parent => parent.Name));
            });

            // Names are mapped back to their actions, and only entity tables are returned.
            return entities.Select(entity => Actions[entity].ItemData).OfType<DataModelItemDataEntityTable>();
        }

        /// <summary>
        /// Returns the relationships in which the given entity is the child,
        /// or the parent when searchChild is false.
        /// </summary>
        public IEnumerable<FlowDocumentItemRelationship> GetConnectedRelationships(DataModelItemDataEntityTable entity, bool searchChild = true)
        {
            // The entity is matched by name against the item data in Actions. A table that is not
            // in this document returns no relationships.
            var entityName = Actions.Select(a => a.ItemData).FirstOrDefault(i => i.Name == entity.Name)?.Name;
            if (entityName == null)
                return Array.Empty<FlowDocumentItemRelationship>();

            // searchChild true returns the relationships where the entity is the child; false
            // returns those where it is the parent.
            var relationships = searchChild
                ? Relationships.GetAllForChildAction(entityName)
                : Relationships.GetAllForParentAction(entityName);

            return relationships;
        }

        public bool IsEntityTypeAllowed(DataModelEntityType entityType)
        {
            // Every defined entity type except Unknown is allowed. A value outside the enum throws
            // ArgumentOutOfRangeException.
            return entityType switch
            {
                DataModelEntityType.Unknown => false,
                DataModelEntityType.General => true,
                DataModelEntityType.Fact => true,
                DataModelEntityType.EffectivitySatellite => true,
                DataModelEntityType.Dimension => true,
                DataModelEntityType.PointInTime => true,
                DataModelEntityType.Bridge => true,
                DataModelEntityType.Reference => true,
                DataModelEntityType.Aggregate => true,
                DataModelEntityType.DateDimension => true,
                DataModelEntityType.TimeDimension => true,
                DataModelEntityType.Note => true,
                DataModelEntityType.DvHub => true,
                DataModelEntityType.DvLink => true,
                DataModelEntityType.DvSatellite => true,
                _ => throw new ArgumentOutOfRangeException(nameof(entityType), entityType, null)
            };
        }

        #region DM Specific Methods

        public static FlowDocument Load(string filePath, IArchive archive, IFileContext context)
        {
            try
            {
                // The archive goes through an as cast, so an archive that is not an
                // IProjectContext reaches the persister as null.
                var dataModelDocumentPersister = new DataModelDocumentPersister(archive as IProjectContext);
                var document = dataModelDocumentPersister.LoadXmlFromFile(filePath, context);

                // Relationships whose parent or child does not exist are dropped right after
                // loading, so the returned document holds no dangling relationships.
                document.Relationships.RemoveAll(item => !document.DoParentAndChildObjectsExist(item));

                return document;
            }
            catch (CPException ex)
            {
                // A CPException from loading is rethrown as a TransferException with the original
                // as its inner exception. Other exceptions pass through unchanged.
                throw new TransferException(ex.Message, ex);
            }
        }

        public override void AddAction(FlowDocumentItemAction action, string currentView, bool checkIfAllowed)
        {
            // Entity tables get the document's DbInfo and a TableInfo named after the action
            // before the base class adds them. The transaction overload further down does the
            // same.
            BuildItemDataForEntityTable(action);
            base.AddAction(action, currentView, checkIfAllowed);
        }

        public override IObjectPersister CreatePersister(IProjectContext repository = null)
        {
            return new DataModelDocumentPersister(repository);
        }

        public string FindInnerMostAction(string[] actionNames)
        {
            // Returns the first name that is the parent in a non-self relationship whose child
            // lies outside the given set. Example: for [A, B], with A the parent of B and B the
            // parent of C, A is skipped because B is in the set, and B is returned because C is
            // not. Returns null when no name qualifies.
            return actionNames.FirstOrDefault(actionName => Relationships.Any(rel =>  rel.ParentActionName != rel.ChildActionName && 
                                                                                       rel.ParentActionName == actionName && 
                                                                                       !actionNames.Contains(rel.ChildActionName)));
        }

        public bool CanMerge(string toMerge, string targetActionName)
        {
            // Merging needs exactly one relationship from toMerge to the target, no other
            // relationship with toMerge as parent, and neither side an aggregate wizard. Example:
            // if toMerge is also the parent of a third entity, the second count is 2 and the merge
            // is refused.
            return Relationships.Count(rel => rel.ParentActionName == toMerge && rel.ChildActionName == targetActionName) == 1
                   && Relationships.GetAllForParentAction(toMerge).Count() == 1
                   && !(Actions[toMerge].ItemData is DataModelItemAggregateWizard)
                   && !(Actions[targetActionName].ItemData is DataModelItemAggregateWizard);
        }

        public DbLayoutField GetSurrogateKey(string actionName)
        {
            // Returns the first field whose ScdFieldType is SurrogateKey, or null.
            // CanAddSurrogateKey relies on that null.
            return GetFields(actionName).FirstOrDefault(field => field.ScdFieldType is ScdFieldType.SurrogateKey);
        }

        public bool HasScd2Fields(string actionName)
        {
            return GetFields(actionName).Any(field => field.ScdFieldType is ScdFieldType.Scd2);
        }

        public bool CanAddSurrogateKey(IEnumerable<string> actionNames)
        {
            // All over the names means an empty list returns true. Each named entity must lack a
            // surrogate key and be an entity table of type Fact, Dimension, DvHub, DvLink or
            // DvSatellite that is not a date or time dimension.
            return actionNames.All(actionName =>
            {
                var canAdd = GetSurrogateKey(actionName) == null;

                if (canAdd)
                {
                    var itemData = Actions[actionName].ItemData;

                    canAdd = itemData is DataModelItemDataEntityTable
                             {
                                 EntityType: DataModelEntityType.Fact or DataModelEntityType.Dimension or DataModelEntityType.DvHub or DataModelEntityType.DvLink or DataModelEntityType.DvSatellite
                             } 
                             && itemData is not IDateTimeDimension;
                }

                return canAdd;
            });
        }

        /// <summary>
        /// Checks if date-dimension relationship can be created
        /// </summary>
        public bool CanCreateDateDimRelationship(string actionName, IEnumerable<string> elementNames)
        {
            // Every element must pass the single-element check, and an empty list returns true.
            return elementNames.All(elementName => CanCreateDateDimRelationship(actionName, elementName));
        }

        /// <summary>
        /// Checks if time-dimension relationship can be created
        /// </summary>
        public bool CanCreateTimeDimRelationship(string actionName, IEnumerable<string> elementNames)
        {
            // Same all-elements rule as the date variant, applied to the time dimension check.
            return elementNames.All(elementName => CanCreateTimeDimRelationship(actionName, elementName));
        }

        public bool CanCreateDateDimRelationship(string actionName, string elementName)
        {
            // The element is cast to DbLayoutFieldBase to read its per-field dimension flag.
            var element = GetElement(actionName, elementName);
            var dbLayoutField = (DbLayoutFieldBase)element;

            var dataTypes = new List<DataType>{DataType.Date, DataType.DateTimeWithOffset, DataType.Integer};
            // The field must be Date, DateTimeWithOffset or Integer. On a Fact entity any such
            // field qualifies; on other entities only fields flagged IsCreateableDateDim qualify.
            // Example: an Integer field on a General entity without the flag returns false.
            return dataTypes.Contains(element.DataType) && (GetItemData(actionName).EntityType == DataModelEntityType.Fact || dbLayoutField.IsCreateableDateDim);
        }

        public bool CanCreateTimeDimRelationship(string actionName, string elementName)
        {
            var element = GetElement(actionName, elementName);
            var dbLayoutField = (DbLayoutFieldBase)element;

            var dataTypes = new List<DataType> { DataType.Date, DataType.DateTimeWithOffset, DataType.Integer};
            // Same type rule as the date variant, but the per-field flag checked is
            // IsCreateableTimeDim.
            return dataTypes.Contains(element.DataType) && (GetItemData(actionName).EntityType == DataModelEntityType.Fact || dbLayoutField.IsCreateableTimeDim);
        }

        public void CreateBuiltInDimRelationship(string actionName, List<string> elementNames, string viewname, DimensionType dimensionType, string txnDescription)
        {
            // The modifier works inside this transaction, and NotifyObservers is called once after
            // the relationships are created.
            var txn = new FlowDocumentTransaction(txnDescription);

            var modifier = new DataModelModifierDimensional(this, txn);

            modifier.CreateBuiltInDimRelationship(actionName, elementNames, viewname, dimensionType);

            modifier.NotifyObservers();
        }

        public void CreateDateDimRelationship(string actionName, List<string>elementNames, string viewname, string txnDescription)
        {
            // The date and time variants differ only in the DimensionType passed here.
            CreateBuiltInDimRelationship(actionName, elementNames, viewname, DimensionType.Date, txnDescription);
        }

        public void CreateTimeDimRelationship(string actionName, List<string> elementNames, string viewname, string txnDescription)
        {
            CreateBuiltInDimRelationship(actionName, elementNames, viewname, DimensionType.Time, txnDescription);
        }

        /// <summary>
        /// Extract allows you to select one or more columns and extract those
        /// columns to a new entity. It also removes the selected column from the 
        /// existing actionName
        /// </summary>
        public void ExtractElements(IEnumerable<string> elementNames, string newActionName, string actionName, string txnDescription, bool isDeleteFkRelationship)
        {
            var txn = new FlowDocumentTransaction(txnDescription);

            var modifier = new DataModelModifierDimensional(this, txn);

            // isDeleteFkRelationship is forwarded unchanged to the dimensional modifier.
            modifier.ExtractElements(elementNames, newActionName, actionName, isDeleteFkRelationship);

            modifier.NotifyObservers();
        }

        /// <summary>
        /// Extracts elements to new entity 
        /// </summary>
        public void ExtractElements(IEnumerable<string> elementNames, string newActionName, string actionName, bool isDeleteFkRelationship)
        {
            // Uses the localized ExtractElements text as the transaction description.
            ExtractElements(elementNames, newActionName, actionName, Strings.ExtractElements, isDeleteFkRelationship);
        }

        #endregion

        #region Copy/Paste Methods

        public override void AddAction(FlowDocumentItemAction action, FlowDocumentTransaction transaction)
        {
            // Additions made through a transaction get the same entity preparation as the
            // view-based overload.
            BuildItemDataForEntityTable(action);
            base.AddAction(action, transaction);
        }

        private void BuildItemDataForEntityTable(FlowDocumentItemAction action)
        {
            // Only entity tables are prepared; other item data passes through untouched.
            if (action.ItemData is not DataModelItemDataEntityTable table)
                return;

            // The table receives the document's DbInfo object itself, and its TableInfo name
            // follows the action name. Database is null when the document has no DbInfo.
            table.DbInfo = DbInfo;

            table.TableInfo ??= new TableInfo();
            table.TableInfo.Name = action.Name;
            table.TableInfo.Database = DbInfo?.Database;

            // Layout and indexes are built only for date and time dimensions. Other entity tables
            // keep their existing layout.
            if (table is not IDateTimeDimension)
                return;

            table.BuildLayout(null);

            // Index generation follows BuildLayout because it builds indexes over all fields of
            // the layout just created, using DimensionalModelSettings.IndexOptions.
            var indexGenerator = new DataModelIndexGenerator(this, DimensionalModelSettings.IndexOptions);
            indexGenerator.BuildTableIndexesForAllFields(action.Name, table);
        }

        public IEnumerable<DbLayoutField> GetPrimaryKeys(string actionName)
        {
            return GetDbLayout(actionName).DbFields.Where(item => item.IsPrimaryKey);
        }

        public DbLayout GetDbLayout(string actionName)
        {
            // The item data's Layout is cast to DbLayout; GetPrimaryKeys and GetDbField read
            // fields through this cast.
            return (DbLayout)GetItemData(actionName).Layout;
        }

        protected override DatabaseInfo GetDataModelDbInfo()
        {
            return DbInfo;
        }

        private static bool IsUniqueColumn(IFlowItemData itemData, string field)
        {
            // Item data that is not an entity table has no indexes to check, so the field counts
            // as not unique.
            if (itemData is not DataModelItemDataEntityTable dataModelItemDataTable)
                return false;

            // A field counts as unique when any unique index or unique constraint lists it by name
            // as a key column or among its include columns. Example: a unique index on Code with
            // Name as an include column makes both Code and Name report true.
            return dataModelItemDataTable.Indexes
                .Where(o => o.IsUnique || o.IsUniqueConstraint)
                .Select(index => index.Columns.Any(o => o.Name == field) || index.IncludeColumns.Contains(field))
                .Any(isUnique => isUnique);
        }

        private DbLayoutField GetDbField(string entityName, string element)
        {
            // Fields is checked before indexing, so a missing element returns null. A field that
            // is not a DbLayoutField also yields null through the as cast.
            return GetDbLayout(entityName).Fields.Contains(element)
                ? GetDbLayout(entityName).Fields[element, false] as DbLayoutField
                : null;
        }

        private bool IsDimension(DataModelItemDataEntityTable table)
        {
            // Only Dimension entities whose DimensionType is General count, so a Dimension with
            // any other DimensionType is excluded from VerifyUserDimensions.
            return table is { EntityType: DataModelEntityType.Dimension, DimensionType: DimensionType.General };
        }

        private bool IsRawVaultEntity(DataModelItemDataEntityTable table)
        {
            // Membership is decided by the set returned from GetRawVaultEntityTypes.
            return DataModelItemDataEntityTable.GetRawVaultEntityTypes().Contains(table.EntityType);
        }

        private bool IsFact(DataModelItemDataEntityTable table)
        {
            return table.EntityType == DataModelEntityType.Fact;
        }

        private bool IsAggregate(DataModelItemDataEntityTable table)
        {
            return table.EntityType == DataModelEntityType.Aggregate;
        }

        private bool IsHubOrLink(DataModelItemDataEntityTable table)
        {
            // Hubs and links are the starting points for business vault verification in
            // VerifyHubsLinks.
            return table.EntityType is DataModelEntityType.DvHub or DataModelEntityType.DvLink;
        }

        internal static bool IsGeneralEntity(DataModelItemDataEntityTable table)
        {
            // Returns false for a null table instead of throwing.
            return table != null && table.EntityType == DataModelEntityType.General;
        }

        public override void SetActionDbInfos(bool changeProvider = false)
        {
            // Runs once per entity table. An empty model never reaches the body, so DbInfo stays
            // null in that case.
            EntityTables.ForEach(itemData =>
            {
                // The document DbInfo is created lazily on the first table, so every table below
                // receives a non-null value.
                DbInfo ??= new DatabaseInfo();

                // With changeProvider, a table whose provider needs conversion to the document's
                // provider is converted first. A table without DbInfo is compared as an empty
                // DatabaseInfo. Example: SqlServer to Oledb skips conversion, per
                // IsConversionRequired.
                if (changeProvider && IsConversionRequired(itemData.DbInfo ?? new DatabaseInfo(), DbInfo))
                    itemData.ChangeDbProvider(DbInfo.DataProvider);

                // Each table gets a new DatabaseInfo constructed from the document's, unlike
                // BuildItemDataForEntityTable, which assigns the document object itself.
                itemData.DbInfo = new DatabaseInfo(DbInfo);

                itemData.TableInfo ??= new TableInfo();
                // Table and index database names are set to the document's database, so both point
                // at the same database.
                itemData.TableInfo.Database = DbInfo.Database;

                itemData.Indexes.ForEach(index => { index.TableDatabase = DbInfo.Database; });
            });
        }

        public override FlowDocumentItemAction GetActionForTable(TableInfo info)
        {
            // A null TableInfo is rejected before any search.
            if (info == null)
                throw new InvalidOperationException("TableInfo is null");

            // Only entity actions that have a TableInfo are compared, using TableInfo.Equals.
            // Returns null when none matches.
            var action = Actions
                .Where(item => item.IsEntity && GetItemData(item.Name).TableInfo != null)
                .FirstOrDefault(item => GetItemData(item.Name).TableInfo.Equals(info));

            return action;
        }

        public override int GetPrimaryKeyCount(string actionName)
        {
            return GetFields(actionName, item => item.IsPrimaryKey).Count();
        }

        public override IEnumerable<DbLayoutField> GetFields(string actionName, Func<DbLayoutField, bool> filter = null)
        {
            // Every layout field is cast to DbLayoutField, and the optional filter is applied
            // after the cast.
            if (filter != null)
                return GetItemData(actionName).Layout.Fields.Cast<DbLayoutField>().Where(filter);

            var fields = GetItemData(actionName).Layout.Fields.Cast<DbLayoutField>();

            return fields;
        }

        public override IEnumerable<IMetaElement> GetPrimaryKeyFields(string actionName)
        {
            return GetFields(actionName, item => item.IsPrimaryKey);
        }

        private static bool IsTemplateSupported(IDataflowActionTemplate template) =>
            template.TemplateType == FlowActionTemplateType.SingleTransformation
            && template.Name != "Function";

        public bool CanAddRowIdentifier(IEnumerable<string> actionNames)
        {
            // An empty list returns true. Each entity must be a Dimension that is not a date or
            // time dimension and has none of the effective date, expiration date or active flag
            // fields yet.
            return actionNames.All(actionName =>
            {
                var canAdd = GetRowIdentifier(actionName) == null;

                if (canAdd)
                {
                    canAdd = Actions[actionName].ItemData is DataModelItemDataEntityTable table
                             && table.EntityType is DataModelEntityType.Dimension
                             && table is not IDateTimeDimension;
                }

                return canAdd;
            });
        }

        public DbLayoutField GetRowIdentifier(string actionName)
        {
            // Any one of the three row-identifier field types counts, so a single present field
            // blocks adding more through CanAddRowIdentifier.
            return GetFields(actionName).FirstOrDefault(field => field.ScdFieldType is ScdFieldType.EffectiveDate or ScdFieldType.ExpirationDate or ScdFieldType.WhetherActive);
        }
        
        public bool CanAddCDCAuditField(IEnumerable<string> actionNames)
        {
            // Only Fact entity tables without a CDC audit field qualify. An empty list returns
            // true.
            return actionNames.All(actionName =>
            {
                var canAdd = GetCDCAuditField(actionName) == null;

                if (canAdd)
                {
                    canAdd = Actions[actionName].ItemData is DataModelItemDataEntityTable table
                             && table.EntityType is DataModelEntityType.Fact;
                }

                return canAdd;
            });
        }
        
        public DbLayoutField GetCDCAuditField(string actionName)
        {
            return GetFields(actionName).FirstOrDefault(field => field.DataModelRole is DataModelFieldRole.CdcAudit);
        }

        public void MergeTransactions(int transactions= 2)
        {
            // Collapses the top transactions on the undo stack, two by default, into one.
            UndoManager.MergeTopTransactions(transactions);
        }

        /// <summary>
        /// Traverses entities in a data model doc topologically and returns the table infos in the right insert order.
        /// </summary>
        /// <param name="tableInfos">database tables to use. if null, full model will be used.</param>
        /// <returns>list of table infos</returns>
        public static IEnumerable<TableInfo> GetTableInfosByInsertOrder(DatabaseInfo dbInfo, IEnumerable<TableInfo> tableInfos)
        {
            // A new model is reverse engineered from the database before the dependency graph
            // orders it. The ordering therefore reflects the database, not this document.
            var model = BuildDataModel(dbInfo, tableInfos);
            var graph = new DataModelDependencyGraph<string>(model);

            // Graph items are entity names, mapped back to TableInfo through the built model.
            return graph.OrderByInsertDependency().Select(item => model.GetTableInfo(item));
        }

        public static DataModelDocument BuildDataModel(DatabaseInfo dbInfo, IEnumerable<TableInfo> tableInfos = null, bool useCache = true)
        {
            // The new document receives dbInfo first, so the model and the synchronizer use the
            // same connection settings.
            var newModel = new DataModelDocument
            {
                DbInfo = dbInfo
            };

            // The context is set to ReverseEngineer with the empty model as its DataModel.
            var dmOperationsContext = new DataModelOperationsContext
            {
                Action = DataModelAction.ReverseEngineer,
                DbInfo = dbInfo,
                DataModel = newModel,
            };

            var synchronizer = new DataModelSynchronizer(dmOperationsContext, new FlowDocumentTransaction())
            {
                DbInfo = dbInfo
            };

            // StartTask is invoked directly here, not through the background task manager used by
            // SynchronizeWithDatabase. newModel is returned after it.
            synchronizer.StartTask();

            return newModel;
        }

        /// <summary>
        /// A new DataModelDescriptor over this document is created for every call.
        /// </summary>
        public string GetSchemaTableDescriptions(string tableFilter = null) => new DataModelDescriptor(this).GetTableDescriptions(tableFilter);

        public string GetStarSchemaDescription(string factTable) => new DataModelDescriptor(this).GetStarSchemaDescriptions(factTable);

        /// <summary>
        /// Traverses entities in a data model doc topologically and returns the table infos in the right delete order.
        /// </summary>
        /// <param name="tableInfos">database tables to use. if null, full model will be used.</param>
        /// <returns>list of table infos</returns>
        public static IEnumerable<TableInfo> GetTableInfosByDeleteOrder(IEnumerable<TableInfo> tableInfos, DatabaseInfo dbInfo)
        {
            // Delete order is the insert order reversed. This overload takes its two arguments in
            // the opposite order from the insert overload.
            return GetTableInfosByInsertOrder(dbInfo, tableInfos).Reverse();
        }

        /// <summary>
        /// Traverses entities in a data model doc topologically and returns the table infos in the right insert order.
        /// </summary>
        /// <param name="entities">selected entities to use. if null, full model will be used.</param>
        /// <returns>list of table infos</returns>
        public IEnumerable<TableInfo> GetTableInfosByInsertOrder(IEnumerable<string> entities)
        {
            // The graph is built over this document and limited to the given entities.
            var graph = new DataModelDependencyGraph<string>(this, entities);
            // GetTableInfo throws for a name with no matching action.
            return graph.OrderByInsertDependency().Select(GetTableInfo);
        }

        public IEnumerable<TableInfo> GetTableInfosByDeleteOrder(IEnumerable<string> entities) => GetTableInfosByInsertOrder(entities).Reverse();

        /// <summary>
        /// Returns list of related fields when a relationship is created using the given field to referenced layout specified
        /// </summary>
        public List<DbLayoutFieldBase> GetRelatedFields(DbLayoutField field, string layoutName)
        {
            var relatedFields = new List<DbLayoutFieldBase>();

            return relatedFields;
        }

        public override IDocumentDescriptor GetDescriptor() => new DataModelDescriptor(this);
        #endregion
        
        #region Modify Methods
        
        public void ModifyRelationship(FlowDocumentItemRelationship after, ForeignKeyCollisionInfo collisionInfo = null)
        {
            // The relationship change runs in its own transaction with a localized description,
            // and collisionInfo is passed through to the modifier.
            var txn = new FlowDocumentTransaction { Description = Strings.ModifyRelationship };
            var modifier = new DataModelModifier(this, txn);
                
            modifier.Modify(after, collisionInfo);
            modifier.NotifyObservers();
        }
        
        public void Modify(IEnumerable<FlowDocumentItemBase> items, string txnDescription)
        {
            // All items are handled in one transaction named by txnDescription.
            var txn = new FlowDocumentTransaction { Description = txnDescription };
            var modifier = new DataModelModifier(this, txn);

            modifier.Modify(items);
            modifier.NotifyObservers();
        }

        public override void AddRelationship(FlowDocumentTransaction txn, FlowDocumentItemRelationship relationship, ForeignKeyCollisionInfo collisionInfo = null)
        {
            // These overrides take the caller's transaction, so several edits can share it. Each
            // one still notifies observers right after its own change.
            var modifier = new DataModelModifier(this, txn);
            modifier.AddRelationship(relationship, collisionInfo);
            modifier.NotifyObservers();
        }

        public override void RemoveRelationship(FlowDocumentTransaction txn, FlowDocumentItemRelationship relationship, bool deleteForeignKeys = true)
        {
            var modifier = new DataModelModifier(this, txn);
            // deleteForeignKeys, true by default, is forwarded to the modifier.
            modifier.Remove(relationship, deleteForeignKeys);
            modifier.NotifyObservers();
        }

        public override void RemoveAction(FlowDocumentTransaction txn, FlowDocumentItemAction action)
        {
            var modifier = new DataModelModifier(this, txn);
            modifier.Remove(action);
            modifier.NotifyObservers();
        }

        public void ChangeDbInfo(DatabaseInfo newDbInfo, string description = null)
        {
            var txnDescription = description ?? Strings.ChangeDatabaseconnection;
            var txn = new FlowDocumentTransaction(txnDescription);
            // The previous DbInfo is cloned before it is replaced, so the transaction can record
            // the before state. When there was no previous DbInfo, the before state is a clone of
            // a new DatabaseInfo.
            var dbInfo = DbInfo != null
                ? DbInfo.CloneWithXmlSerialization(false)
                : new DatabaseInfo().CloneWithXmlSerialization(false);

            // The assignment must come before SetActionDbInfos, which reads DbInfo. Passing true
            // converts each table to the new provider where IsConversionRequired says so.
            DbInfo = newDbInfo;

            SetActionDbInfos(true);

            var propertyChange = new PropertyChange
            {
                ActionType = TransactionActionType.ChangeDbInfo,
                DbInfoBefore = dbInfo,
                DbInfo = newDbInfo
            };
            
            // The change is recorded as a ChangeDbInfo property change holding both states. It is
            // published through the document's own NotifyObservers, not through a modifier.
            txn.Items.AddPropertyChange(propertyChange, TransactionActionType.ChangeDbInfo);

            NotifyObservers(txn);
        }

        public void ChangeDbProvider(DataProviderType dataProviderType)
        {
            // Only the provider is set on the replacement DatabaseInfo; ChangeDbInfo then applies
            // it like any other connection change.
            var dbInfoNext = new DatabaseInfo{ DataProvider = dataProviderType};
            ChangeDbInfo(dbInfoNext, Strings.ChangeDatabaseProvider);
        }
        
        public override void Update(FlowDocumentItemAction actionAfter)
        {
            // The single-action update uses the dimensional modifier. The array overload below
            // uses DataModelModifier with one transaction for all actions.
            var txn = new FlowDocumentTransaction { Description = string.Format(Strings.ModifyP0, actionAfter.Name) };
            var modifier = new DataModelModifierDimensional(this, txn);

            modifier.Update(actionAfter);
            modifier.NotifyObservers();
        }

        public override void Update(FlowDocumentItemAction[] actions)
        {
            var txn = new FlowDocumentTransaction { Description = string.Format(Strings.ModifyP0, Strings.Entities1) };
            var modifier = new DataModelModifier(this, txn);

            foreach (var action in actions)
            {
                modifier.Update(action);
            }

            modifier.NotifyObservers();
        }

        private DataModelItemDataEntityTable GetItemData(string name, Guid id)
        {
            var action = GetAction(name, id);
            return GetItemData(action);
        }

        private FlowDocumentItemAction GetAction(string name, Guid id)
        {
            // The name lookup runs first. If it fails, or finds an action with a different
            // UniqueId, Actions is searched by id, and the name match is kept only when no action
            // has that id. Example: an action renamed after the caller read its name is still
            // found by id.
            Actions.TryGet(name, out FlowDocumentItemAction action);

            if (action is null || action.UniqueId != id)
                action = Actions.FirstOrDefault(item => item.UniqueId == id) ?? action;

            return action;
        }

        public override void ObjectRenamed(string newName, string oldName, string currentView)
        {
            // The description is built from the literal text " renamed to ", not from a localized
            // string.
            var txn = new FlowDocumentTransaction { Description = oldName + " renamed to " + newName };
            var modifier = new DataModelModifier(this, txn);

            modifier.ObjectRenamed(newName, oldName, currentView);
            modifier.NotifyObservers();
        }

        public override void RemoveItems(FlowDocumentTransaction fromView)
        {
            // The values in the given transaction are exactly what is removed, together with their
            // foreign keys, in one new transaction.
            var description = string.Format(Strings.DeleteP0, fromView.BuildText());
            Remove(fromView.Items.Select(item => item.Value).ToArray(), description, removeForeignKeys: true);
        }

        public void CreateMiniDimensionOrMiniDimensionWithOutrigger(IEnumerable<FlowDocumentItemBase> items, bool isDeleteRelationship, string txnDescription)
        {
            // This modifier is built from the description string, not from a transaction created
            // here.
            var modifierDimensional = new DataModelModifierDimensional(this, txnDescription);
            modifierDimensional.CreateMiniDimensionOrMiniDimensionWithOutrigger(items, isDeleteRelationship);
            modifierDimensional.NotifyObservers();
        }

        public void Remove(IEnumerable<FlowDocumentItemBase> items, string txnDescription, bool removeForeignKeys)
        {
            var txn = new FlowDocumentTransaction { Description = txnDescription };
            var modifier = new DataModelModifier(this, txn);

            modifier.Remove(items, removeForeignKeys);
            modifier.NotifyObservers();
        }

        public void RemoveAllRelationships()
        {
            var txn = new FlowDocumentTransaction { Description = Strings.RemoveAllRelationships };
            var modifier = new DataModelModifier(this, txn);

            modifier.RemoveAllRelationships(false);
            modifier.NotifyObservers();
        }

        public void ResetAllPrimaryKeys()
        {
            var txn = new FlowDocumentTransaction { Description = Strings.ResetAllPrimaryKeys };
            var modifier = new DataModelModifier(this, txn);

            modifier.ResetAllPrimaryKeys();
            modifier.NotifyObservers();
        }

        public bool IsConversionRequired(DatabaseInfo sourceDbInfo, DatabaseInfo destDbInfo)
        {
            // Conversion is skipped only between Oledb and SqlServer, in either direction. Every
            // other pair returns true, including the same provider on both sides; for example,
            // PostgreSql to PostgreSql returns true.
            switch (sourceDbInfo.DataProvider)
            {
                //SQL Server <=> MSAccess conversion is not required
                case DataProviderType.Oledb when destDbInfo.DataProvider == DataProviderType.SqlServer:
                    return false;

                case DataProviderType.SqlServer when destDbInfo.DataProvider == DataProviderType.Oledb:
                    return false;
            }

            return true;
        }

        public void AddSurrogateKey(string[] actionNames)
        {
            var txn = new FlowDocumentTransaction(Strings.AddSurrogateKey);
            var modifier = new DataModelModifierDimensional(this, txn);

            modifier.AddSurrogateKey(actionNames);

            modifier.NotifyObservers();
        }

        public void AddRowIdentifier(string[] actionNames, List<string> fieldNames, List<ScdFieldType> selectedScdFieldTypes)
        {
            // selectedScdFieldTypes must not be empty, because its first entry names the
            // transaction and indexing an empty list throws.
            var txn = new FlowDocumentTransaction(string.Format(Strings.AddP0, EnumProcessor.GetDescription(typeof(DwFieldType), selectedScdFieldTypes[0])));
            var modifier = new DataModelModifierDimensional(this, txn);

            modifier.AddRowIdentifiers(actionNames, fieldNames, selectedScdFieldTypes);

            modifier.NotifyObservers();
        }

        public void ChangeSchema(string[] actionNames, string schemaName)
        {
            var txn = new FlowDocumentTransaction(Strings.ChangeSchema);
            var modifier = new DataModelModifier(this, txn);

            modifier.ChangeSchema(actionNames, schemaName);

            modifier.NotifyObservers();
        }

        public void ChangeFieldProperties(string[] actionNames, LayoutFieldPropertyChange layoutFieldPropertyChange)
        {
            var txn = new FlowDocumentTransaction(Strings.ChangeFieldProperties);
            var modifier = new DataModelModifier(this, txn);

            modifier.ChangeFieldProperties(actionNames, layoutFieldPropertyChange);

            modifier.NotifyObservers();
        }

        public override void RenameElement(string actionName, string newName, string oldName)
        {
            var txn = new FlowDocumentTransaction { Description = string.Format(Strings.RenameP0ToP1, oldName, newName) };
            var modifier = new DataModelModifier(this, txn);

            modifier.RenameElement(actionName, newName, oldName);
            modifier.NotifyObservers();
        }

        public override void RemoveElements(IEnumerable<string> objectPaths)
        {
            var txn = new FlowDocumentTransaction { Description = Strings.RemoveElements };
            var modifier = new DataModelModifier(this, txn);

            modifier.RemoveElements(objectPaths);
            modifier.NotifyObservers();
        }

        public override void RemoveElement(string objectPath)
        {
            var txn = new FlowDocumentTransaction { Description = string.Format(Strings.RemoveElementP0, objectPath) };
            var modifier = new DataModelModifier(this, txn);

            modifier.RemoveElement(objectPath);
            modifier.NotifyObservers();
        }

        public void TogglePrimaryKey(string actionName, IEnumerable<string> elementNames)
        {
            // The element names are joined with commas into the description. Example: toggling Id
            // and Code in Customer fills the message with "Id, Code" and "Customer".
            var txnDescription = string.Format(Strings.PrimaryKeyFieldP0ToggledInP1, string.Join(", ", elementNames), actionName);
            var txn = new FlowDocumentTransaction {Description = txnDescription };
            var modifier = new DataModelModifier(this, txn);

            modifier.TogglePrimaryKey(actionName, elementNames);
            modifier.NotifyObservers();
        }
        
        public void AddSelfReferenceRelation(FlowDocumentItemRelationship after)
        {
            // A relationship with no element pairs is ignored, and no transaction is created.
            if (after.Elements.Count == 0)
                return;
             
            var txn = new FlowDocumentTransaction(Strings.ModifyRelationship);
            var modifier = new DataModelModifier(this, txn);
                
            modifier.AddRelationship(after); 
            modifier.NotifyObservers();
        }

        public void Merge(string toMerge, string targetActionName)
        {
            var txn = new FlowDocumentTransaction { Description = Strings.MergeEntities };
            // Merging is done by DataModelEntityMerger, not the general modifier. The overload
            // below also passes a prefix and a field selection.
            var modifier = new DataModelEntityMerger(this, txn);

            modifier.Merge(toMerge, targetActionName);
            modifier.NotifyObservers();
        }

        public void Merge(string toMerge, string targetActionName, string newPrefix, IEnumerable<string> selectedFields)
        {
            var txn = new FlowDocumentTransaction { Description = Strings.MergeEntities };
            var modifier = new DataModelEntityMerger(this, txn);

            modifier.Merge(toMerge, targetActionName, newPrefix, selectedFields);
            modifier.NotifyObservers();
        }

        public void CopyElements(string sourceAction, string[] elements, string targetAction, string dropElement)
        {
            var txn = new FlowDocumentTransaction { Description = Strings.CopyElements };
            var modifier = new DataModelModifier(this, txn);

            modifier.CopyElements(sourceAction, elements, targetAction, dropElement);
            
            modifier.NotifyObservers();
        }

        public void AddElementToMultipleActions(string[] actionNames, DbLayoutField element)
        {
            var txn = new FlowDocumentTransaction { Description = Strings.AddElement };
            var modifier = new DataModelModifier(this, txn);

            modifier.AddElementToMultipleActions(actionNames, element);
            modifier.NotifyObservers();
        }

        public void ChangeEntityType(string actionName, DataModelEntityType entityType)
        {
            var txn = new FlowDocumentTransaction { Description = string.Format(Strings.ChangeEntityTypeForP0, actionName) };
            var modifier = new DataModelModifier(this, txn);
            
            // The transaction is named here, and the work is delegated to the overload that takes
            // a modifier.
            ChangeEntityType(modifier, actionName, entityType);
        }

        public void ChangeEntityType(DataModelModifier modifier, string actionName, DataModelEntityType entityType)
        {
            // The action is cloned, so the modifier receives an after state while Actions still
            // holds the before state.
            var actionAfter = Actions[actionName].Clone();
            var table = (DataModelItemDataEntityTable)actionAfter.ItemData;
            
            table.EntityType = entityType;
            // DimensionType follows the entity type: General for a Dimension, None for everything
            // else. Example: switching a Dimension to Fact sets its dimension type to None.
            table.DimensionType = entityType == DataModelEntityType.Dimension ? DimensionType.General : DimensionType.None;

            modifier.Update(actionAfter);
            // NotifyObservers runs here, so a caller that passes its own modifier also gets
            // notifications right after this change.
            modifier.NotifyObservers();
        }

        public void SynchronizeWithDatabase(IEnumerable<TableInfo> selectedTables, double x = 0, double y = 0,
            EventHandler<ProgressEventArgs> progress = null)
        {
            // The group and task name identify the background task. The synchronization runs
            // outside this method, which returns as soon as the task is started.
            const string taskGroup = nameof(DataModelSynchronizer);
            var taskName = Strings.ReverseEngineer;

            var txn = new FlowDocumentTransaction(Strings.ReverseEngineer);

            // The selected tables are turned into a list, and the point (x, y) is stored in the
            // context.
            var context = new DataModelSynchronizerContext(this, txn, selectedTables.ToList())
            {
                Point = (x, y)
            };

            var task = new BackgroundTask(taskGroup, taskName, context);
            // The completion handler is attached before the task starts, so the task cannot
            // complete before it is attached.
            task.Completed += ReverseEngineeringCompleted;
            
            JaldaLinContext.Client.BackgroundTaskManager.StartTask(task);
        }

        private void ReverseEngineeringCompleted(object sender, BackgroundTaskEventArgs args)
        {
            // A task without result XML leaves the document unchanged.
            if (args.Task?.ResultXml == null)
                return;

            // The context is rebuilt from the result XML, and its Document is set to this instance
            // before observers are notified with the transaction it carries.
            var context = args.Task.ResultXml.XmlToClassObject<DataModelSynchronizerContext>();
            context.Document = this;

            var modifier = new DataModelModifier(context.Document, context.Txn);
            modifier.NotifyObservers();
        }

        protected override FlowDocumentTransaction Paste(string currentView, FlowDocumentTransaction transaction)
        {
            // ProcessPasteInfo returns null when nothing can be pasted. In that case neither
            // ApplyChanges nor RepairModel runs, and null is returned.
            var dmTransaction = ProcessPasteInfo(transaction, currentView);

            if (dmTransaction != null)
            {
                ApplyChanges(dmTransaction);
                // RepairModel runs after the changes are applied because it works on the
                // document's own actions and relationships, which now include the pasted items.
                RepairModel();
            }

            return dmTransaction;
        }

        public FlowDocumentTransaction ProcessPasteInfo(FlowDocumentTransaction transaction, string currentView)
        {
            // Every item gets new ids first, and references are updated in a second pass over the
            // same items, so the second pass runs only once all ids are assigned.
            var idAssigner = new NewIdAssigner();
            var items = transaction.Items;

            items.Select(item => item.Value).ForEach(idAssigner.AssignNewIds);
            items.Select(item => item.Value).ForEach(idAssigner.UpdateIdReferences);

            // nameDictionary holds the names already taken, seeded with this document's action
            // names. namesChanged maps an original pasted name to its new one.
            var nameDictionary = new Dictionary<string, string>();

            var namesChanged = new Dictionary<string, string>();

            Actions.Select(item => item.Name).ForEach(name => nameDictionary[name] = name);

            var actionsToPaste = new Dictionary<string, FlowDocumentItemAction>();

            var relationshipsToPaste = new List<FlowDocumentItemRelationship>();
            // Each pasted node is shifted 20 units along both axes.
            var offset = 20;

            void PrepareEntityForPaste(FlowDocumentItemAction pastedAction)
            {
                if (pastedAction.ItemData is not DataModelItemDataEntityTable table)
                    return;

                // Pasted tables are converted to this document's provider, and foreign key flags
                // that no relationship backs are cleared. Conversion is skipped when the document
                // has no DbInfo.
                if (DbInfo != null)
                    table.ChangeDbProvider(DbInfo.DataProvider);
                UnsetForeignKeyFlagsForElementsNotInAnyRelationship(table);
            }

            foreach (var action in transaction.Items.Select(item => item.Value).OfType<FlowDocumentItemAction>())
            {
                // A pasted date dimension, and likewise a time dimension below, is skipped when
                // the document already contains one.
                if (action.ItemData is DataModelItemDataDateDimension && Actions.Any(existingAction => existingAction.ItemData is DataModelItemDataDateDimension))
                    continue;

                if (action.ItemData is DataModelItemDataTimeDimension && Actions.Any(existingAction => existingAction.ItemData is DataModelItemDataTimeDimension))
                    continue;

                // Actions whose template the designer would not accept are dropped.
                if (!IsTemplateAllowedInDesigner(action.ActionTemplate))
                    continue;

                action.NodeBounds.AddToX(offset);
                action.NodeBounds.AddToY(offset);

                // On a name clash, GetUniqueName proposes names until one is free. The new name is
                // recorded, so later pasted actions and the relationship handlers see it. Example:
                // pasting Customer into a model that has Customer yields a free name, and
                // namesChanged maps Customer to it.
                if (nameDictionary.ContainsKey(action.Name))
                {
                    var newName = action.Name.GetUniqueName(proposed => !nameDictionary.ContainsKey(proposed));

                    if (newName != action.Name)
                    {
                        namesChanged[action.Name] = newName;
                        nameDictionary[newName] = newName;
                        action.Name = newName;
                    }
                }

                // This runs before relationships are processed. The clearing checks this
                // document's relationships, which do not yet include the pasted ones, and
                // HandleOtherRelationships sets the flag again on fields a pasted relationship
                // uses.
                PrepareEntityForPaste(action);

                // Pasted actions are keyed by their final name, which the relationship handlers
                // use to find both ends.
                actionsToPaste[action.Name] = action;
            }

            void AddActionToProcessedTransaction(FlowDocumentTransaction txn, FlowDocumentItemAction pastedAction)
            {
                txn.Items.Add(pastedAction, TransactionActionType.Add);

                // With a current view, an AddToView item is added as well, carrying a clone of the
                // node bounds, the action name and its new id.
                if (!string.IsNullOrEmpty(currentView))
                {
                    var actionViewInfo = new ActionViewInfo 
                        { Name = pastedAction.Name, BoundsInfo = pastedAction.NodeBounds.CloneWithXmlSerialization(false), ActionId = pastedAction.UniqueId };

                    txn.Items.Add(
                        new TransactionItem
                        {
                            ViewName = currentView,
                            Value = actionViewInfo,
                            ActionType = TransactionActionType.AddToView
                        });
                }
            }

            void HandleExistingRelationships(FlowDocumentItemRelationship relationship)
            {
                // Relationship ends are renamed through namesChanged first, so the lookups in
                // actionsToPaste use final names.
                relationship.ParentActionName = namesChanged.TryGetValue(relationship.ParentActionName, out var parent)
                    ? parent
                    : relationship.ParentActionName;

                relationship.ChildActionName = namesChanged.TryGetValue(relationship.ChildActionName, out var child)
                    ? child
                    : relationship.ChildActionName;

                // A relationship is kept only when both its ends are being pasted. One that points
                // at an action left out of the paste is dropped.
                if (!actionsToPaste.ContainsKey(relationship.ParentActionName) ||
                    !actionsToPaste.ContainsKey(relationship.ChildActionName))
                {
                    return;
                }

                // Ids come from the pasted actions, which already carry their new ids.
                relationship.ParentId = actionsToPaste[relationship.ParentActionName].UniqueId;
                relationship.ChildId = actionsToPaste[relationship.ChildActionName].UniqueId;

                relationshipsToPaste.Add(relationship);
            }

            void HandleOtherRelationships(FlowDocumentItemRelationship relationship)
            {
                // Existing relationships are handled by HandleExistingRelationships, which does
                // not touch fields.
                if (relationship.RelationshipType == RelationshipType.Existing)
                    return;

                relationship.ParentActionName = namesChanged.TryGetValue(relationship.ParentActionName, out var parent)
                    ? parent
                    : relationship.ParentActionName;

                relationship.ChildActionName = namesChanged.TryGetValue(relationship.ChildActionName, out var child)
                    ? child
                    : relationship.ChildActionName;

                if (!actionsToPaste.ContainsKey(relationship.ParentActionName) ||
                    !actionsToPaste.ContainsKey(relationship.ChildActionName))
                {
                    return;
                }

                relationship.ParentId = actionsToPaste[relationship.ParentActionName].UniqueId;
                relationship.ChildId = actionsToPaste[relationship.ChildActionName].UniqueId;

                var (parentAction, childAction) = (actionsToPaste[relationship.ParentActionName],
                    actionsToPaste[relationship.ChildActionName]);

                var (parent2, child2) = ((DataModelItemDataEntityTable)parentAction.ItemData, (DataModelItemDataEntityTable)childAction.ItemData);

                // Each element pair is wired to the pasted fields: the element ids point at both
                // fields, and the child field becomes a foreign key tied to this relationship and
                // to the parent field. If either field is missing, the handler returns and the
                // relationship is not pasted.
                foreach (var element in relationship.Elements)
                {
                    if (!child2.DbLayout.Fields.TryGet(element.ChildElement, out BaseField childField))
                        return;

                    if (!parent2.DbLayout.Fields.TryGet(element.ParentElement, out BaseField parentField))
                        return;

                    var (primary, foreign) = ((DbLayoutField)parentField, (DbLayoutField)childField);
                    
                    element.ChildElementId = childField.UniqueId;
                    element.ParentElementId = primary.UniqueId;
                    foreign.RelationshipId = relationship.UniqueId;
                    foreign.PrimaryKeyFieldId = primary.UniqueId;
                    foreign.IsForeignKey = true;
                }

                relationshipsToPaste.Add(relationship);
            }

            // All relationships other than Existing ones are processed first, then the Existing
            // ones. Both sets come from the same transaction items.
            var relationships = transaction.Items.Select(item => item.Value).OfType<FlowDocumentItemRelationship>();

            foreach (var other in relationships)
            {
                HandleOtherRelationships(other);
            }

            var existing = transaction.Items.Select(item => item.Value).OfType<FlowDocumentItemRelationship>()
                .Where(rel => rel.RelationshipType == RelationshipType.Existing);

            foreach (var existingRelationship in existing)
            {
                HandleExistingRelationships(existingRelationship);
            }
           
            // Nothing is pasted when every action was filtered out; relationships are never pasted
            // on their own.
            if (actionsToPaste.Count == 0)
                return null;

            var processed = new FlowDocumentTransaction(Strings.Paste);

            foreach (var atp in actionsToPaste.Values)
                AddActionToProcessedTransaction(processed, atp);

            // DistinctBy removes existing relationships with identical descriptions before they
            // become dictionary keys. Keys compare case-insensitively under the current culture.
            var relationshipsByDescription = Relationships.DistinctBy(item => item.ToString()).ToDictionary(item => item.ToString(), 
                    item => item, StringComparer.CurrentCultureIgnoreCase);

            // A pasted relationship whose ToString text matches an existing one, ignoring case, is
            // dropped so the paste does not duplicate it.
            relationshipsToPaste.RemoveAll(item => relationshipsByDescription.ContainsKey(item.ToString()));

            foreach (var rtp in relationshipsToPaste)
                processed.Items.Add(rtp, TransactionActionType.Add);

            return processed;
        }

        public void RepairModel()
        {
            // Dangling relationships are removed first, so later steps can look up both ends by
            // name.
            Relationships.RemoveAll(item => !DoParentAndChildObjectsExist(item));

            // For each relationship that is not Existing, the child fields named in its elements
            // become foreign keys. The relationship is mandatory when any of them disallows nulls.
            // Example: child fields A (nullable) and B (not nullable) give IsMandatory true; if
            // both are nullable it becomes false.
            Relationships.ToArray().ForEach(rel =>
            {
                if (rel.RelationshipType != RelationshipType.Existing)
                {
                    var childAction = Actions[rel.ChildActionName];
                    var mandatory = false;

                    // Elements with a blank child name are skipped. Names missing from the child
                    // layout yield null and are passed over below.
                    var foreignKeys = rel.Elements.Where(item => !string.IsNullOrWhiteSpace(item.ChildElement))
                        .Select(element => GetDbField(childAction.Name, element.ChildElement));

                    foreach (var foreignKey in foreignKeys)
                    {
                        if (foreignKey == null)
                            continue;

                        foreignKey.IsForeignKey = true;

                        if (!foreignKey.AllowsNull)
                            mandatory = true;
                    }

                    rel.IsMandatory = mandatory;
                }
            });

            // Tables then receive the document's database settings, without provider conversion.
            SetActionDbInfos();

            // Foreign key flags on fields that no relationship references are cleared. This runs
            // after the previous step has set the flags for fields that relationships do use.
            UnsetForeignKeyFlagsForElementsNotInAnyRelationship();

            Relationships.ForEach(relationship =>
            {
                if (string.IsNullOrEmpty(relationship.ConstraintName))
                {
                    // Cheating to store the constraint name.
                    relationship.ConstraintName = relationship.ParentAlias;
                }

                // UpdateRelationshipIds fills only ids that are still Guid.Empty, so relationships
                // that already carry ids keep them.
                UpdateRelationshipIds(relationship);
            });

            // Indexes are pointed at their owning action. An index column keeps a non-empty
            // ElementId; otherwise it is resolved by its Name and stays empty if the layout has no
            // such field.
            Actions.ForEach(action =>
            {
                if (action.ItemData is DataModelItemDataEntityTable itemEntityTable)
                {
                    // Update the index pointers
                    foreach (var index in itemEntityTable.Indexes)
                    {
                        // Update the index layout pointer
                        index.EntityId = action.UniqueId;

                        // Update the column pointers
                        foreach (var column in index.Columns)
                        {
                            if (column.ElementId != Guid.Empty)
                                continue;

                            if (itemEntityTable.Layout.Fields.TryGet(column.Name, out BaseField baseField))
                                column.ElementId = baseField.UniqueId;
                        }
                    }
                }

                // Foreign key fields that name a referenced table receive its primary key id here.
                if (action.ItemData is DataModelItemDataEntityTable table)
                {
                    // Ref Id Resolution if needed 
                    table.DbLayout.DbFields.ForEach(ResolveFieldReferences);
                }
            });
            
            // View entries are matched by name and id. A match takes the action's current name and
            // id. Entries without an action are removed after the pass, so view.Actions is not
            // changed while it is being enumerated.
            Views.ForEach(view =>
            {
                var toRemoveFromView = new NamedObjectList<ActionViewInfo>();

                view.Actions.ForEach(info =>
                {
                    if (Actions.TryGet(info.Name, info.ActionId, out FlowDocumentItemAction action))
                    {
                        info.Name = action.Name;
                        info.ActionId = action.UniqueId;
                    }
                    else
                    {
                        toRemoveFromView.Add(info);
                    }
                });

                toRemoveFromView.ForEach(view.Remove);
            });

            // Circular relationships are removed one at a time, with a fresh scan after each
            // removal, until FindCheckCircular returns null.
            void RemoveCircularRelationships()
            {
                FlowDocumentItemRelationship relationship;
                do
                {
                    relationship = FindCheckCircular(Relationships);
                    if (relationship != null)
                        Relationships.Remove(relationship);
                } while (relationship != null);
            }

            // This runs last, after ids and flags have been repaired for every relationship,
            // including any it then removes.
            RemoveCircularRelationships();
        }

        /// <summary>
        /// A foreign key field that names its referenced table but has no primary key reference
        /// yet is pointed at that table's primary key field; fields already resolved are kept.
        /// </summary>
        private void ResolveFieldReferences(DbLayoutField field)
        {
            if (!field.IsForeignKey
                || string.IsNullOrWhiteSpace(field.ReferencedTable)
                || field.PrimaryKeyFieldId != Guid.Empty
                || !Actions.TryGet(field.ReferencedTable, out FlowDocumentItemAction parentAction)
                || parentAction.ItemData is not DataModelItemDataEntityTable parentTable)
            {
                return;
            }

            // Only the first primary key field of the referenced table is used as the reference.
            var primaryKey = parentTable.DbLayout.PrimaryKeyFields.FirstOrDefault();
            if (primaryKey != null)
            {
                field.PrimaryKeyFieldId = primaryKey.UniqueId;
            }
        }

        private void UpdateRelationshipIds(FlowDocumentItemRelationship relationship)
        {
            // The parent side runs only when the parent name is set, ParentId is still empty and
            // the parent action exists. Its element fields are resolved by name.
            if (!string.IsNullOrWhiteSpace(relationship.ParentActionName)
                && relationship.ParentId == Guid.Empty
                && Actions.TryGet(relationship.ParentActionName, out FlowDocumentItemAction parentAction))
            {
                relationship.ParentId = parentAction.UniqueId;

                var layout = ((DataModelItemDataEntityTable)parentAction.ItemData).DbLayout;
                var relFields = relationship.Elements
                    .Where(item => !string.IsNullOrWhiteSpace(item.ParentElement)
                                   && item.ParentElementId == Guid.Empty);

                foreach (var parentElement in relFields)
                {
                    if (layout.Fields.TryGet(parentElement.ParentElement, out BaseField baseField))
                    {
                        parentElement.ParentElementId = baseField.UniqueId;
                        var field = (DbLayoutField)baseField;
                        // Any parent field that a relationship element names is marked as a
                        // primary key, whatever its previous flag.
                        field.IsPrimaryKey = true;
                    }
                }
            }

            // The child side is resolved after the parent, so PrimaryKeyFieldId below can copy a
            // ParentElementId filled above.
            if (relationship.ChildId == Guid.Empty
                && Actions.TryGet(relationship.ChildActionName, out FlowDocumentItemAction childAction))
            {
                relationship.ChildId = childAction.UniqueId;

                var layout2 = ((DataModelItemDataEntityTable)childAction.ItemData).DbLayout;
                var relFields2 = relationship.Elements.Where(item => item.ChildElementId == Guid.Empty);

                foreach (var childElement in relFields2)
                {
                    // Elements whose child name is blank or not in the child layout are skipped
                    // and keep an empty ChildElementId.
                    if (string.IsNullOrWhiteSpace(childElement.ChildElement)
                        || !layout2.Fields.TryGet(childElement.ChildElement, out BaseField baseField))
                    {
                        continue;
                    }

                    childElement.ChildElementId = baseField.UniqueId;
                    var field = (DbLayoutField)baseField;
                    field.RelationshipId = relationship.UniqueId;
                    field.PrimaryKeyFieldId = childElement.ParentElementId;
                    field.IsForeignKey = true;
                }
            }
        }

        private void UnsetForeignKeyFlagsForElementsNotInAnyRelationship()
        {
            // Applies the per-table overload to every entity table in the model.
            foreach (var table in EntityTables)
                UnsetForeignKeyFlagsForElementsNotInAnyRelationship(table);
        }

        private void UnsetForeignKeyFlagsForElementsNotInAnyRelationship(DataModelItemDataEntityTable itemData)
        {
            // The table takes the document's DbInfo when there is one; otherwise it keeps its own.
            itemData.DbInfo = DbInfo ?? itemData.DbInfo;

            // Each flagged foreign key for which Relationships.GetForForeignKey finds nothing, for
            // this table and field name, loses the flag.
            itemData.DbFields
                .Where(item => item.IsForeignKey)
                .Where(field => IsForeignKeyWithoutARelationship(itemData, field))
                .ForEach(field => { field.IsForeignKey = false; });
        }

        private bool IsForeignKeyWithoutARelationship(DataModelItemDataEntityTable itemData, DbLayoutField field)
        {
            return field.IsForeignKey && Relationships.GetForForeignKey(itemData.Name, field.Name) == null;
        }

        public bool RepairIndex(DataModelItemDataEntityTable itemData, Selmerel.Core.Index index)
        {
            // A primary key constraint cannot be repaired for a table without primary key fields,
            // so false is returned and the index is left unchanged.
            if (index.IsPrimaryKeyConstraint && !itemData.DbLayout.PrimaryKeyFields.Any())
                return false;

            // Table name and schema come from the table's TableInfo. The index Schema comes from
            // the document's DbInfo and is null without one.
            index.TableName = itemData.TableInfo.Name;
            index.TableSchema = itemData.TableInfo.Schema;
            index.Schema = DbInfo?.Schema;

            if (!index.IsPrimaryKeyConstraint)
            {
                // For an ordinary index, each column is re-bound to its field. All stops at the
                // first column not found, so columns after it are not refreshed and false is
                // returned.
                var allFound = index.Columns.All(Fixup);

                return allFound;
            }

            // A primary key constraint is rebuilt from the current primary key fields, in layout
            // order, reusing old columns matched by element id or column name.
            var oldColumns = index.Columns.ToArray();
            
            index.Columns.Clear();

            var colIndex = 0;
            
            foreach (var pk in itemData.DbLayout.PrimaryKeyFields)
            {
                // A new column takes the running position as its Sequence; a reused column keeps
                // its old Sequence.
                var column = oldColumns.FirstOrDefault(item => item.ElementId == pk.UniqueId || item.ColumnName == pk.ColumnName)
                             ?? new IndexColumn
                             {
                                 ElementId = pk.UniqueId,
                                 ElementName = pk.Name,
                                 Name = pk.ColumnName,
                                 Sequence = colIndex,
                             };
                
                // refresh column name in case it changed.
                column.ElementName = pk.Name;
                column.Name = pk.ColumnName;
                // IsDescending is taken from the old column with the same element name; otherwise
                // the column keeps its own value.
                column.IsDescending = oldColumns.FirstOrDefault(item => item.ElementName == column.ElementName)?.IsDescending ?? column.IsDescending;
                index.Columns.Add(column);

                colIndex++;
            }

            return true;

            bool Fixup(IndexColumn column)
            {
                // The field is looked up by element name (or column name when that is null)
                // together with the stored element id. When no DbLayoutField is found, the column
                // stays unchanged and false is returned.
                if (!(itemData.DbLayout.GetField(column.ElementName ?? column.Name, column.ElementId) is DbLayoutField field))
                    return false;

                column.ElementId = field.UniqueId;
                column.ElementName = field.Name;
                column.Name = field.ColumnName;

                return true;
            }
        }

        private static bool DbProviderSupportsDimensionalModeling(DataModel2DocumentVerifier verifier)
        {
            // Returns true, and Verify then adds a warning, only in ReadAndWriteDeployment mode
            // for a dimensional model whose DbInfo is missing or invalid or whose provider does
            // not support forward engineering.
            if (verifier.VerificationMode == DataModelVerifictionMode.ReadAndWriteDeployment)
            {
                if (verifier.DataModel.IsDimensionalModel())
                {
                    return  (verifier.DataModel?.DbInfo == null) || 
                            !verifier.DataModel.DbInfo.IsValid() || 
                            !verifier.DataModel.DbInfo.GetProvider().SupportsForwardEngineering;
                }
            }
            return false;
        }

        private static bool DbProviderSupportsForwardEngineering(DataModel2DocumentVerifier verifier)
        {
            // Returns true only in ForwardEngineering mode when DbInfo is missing or not set, or
            // when its provider does not support forward engineering. Verify then adds a warning.
            if (verifier.VerificationMode is DataModelVerifictionMode.ForwardEngineering)
            {
                return (verifier.DataModel?.DbInfo == null) ||
                       verifier.DataModel.DbInfo.IsNotSet ||
                       !verifier.DataModel.DbInfo.GetProvider().SupportsForwardEngineering;

            }
            return false;
        }

        public void Verify(DataModel2DocumentVerifier verifier)
        {
            // Document-level messages are keyed by the document name without its extension.
            var name = FilePath.GetFileNameWithoutExtension(Name);

            // An empty model produces no messages at all, not even from the relationship checks.
            if (Actions.Count < 1)
                return;

            // A missing database name is a warning, not an error, in every mode.
            if (string.IsNullOrWhiteSpace(verifier.DataModel?.DbInfo?.Database))
            {
                verifier.AddMessage(name, Localizable.Messages.DatabaseConnectionIsNotProvided.Text, MessageType.Warning);
            }
            
            if (DbProviderSupportsDimensionalModeling(verifier))
            {
                verifier.AddMessage(name, Localizable.Messages.TheSelectedDataProviderIsNotSupportedForDimensionModeling.Text, MessageType.Warning);
            }

            if (DbProviderSupportsForwardEngineering(verifier))
            {
                verifier.AddMessage(name, Localizable.Messages.TheSelectedDataProviderIsNotSupportedForForwardEngineer.Text, MessageType.Warning);
            }

            // Checks common to every mode run before the mode-specific ones, and
            // VerifyRelationships runs last.
            VerifyTableInfoUsedOnlyOnce(verifier, name);

            // verified is shared across all hubs and links, so a bridge or effectivity satellite
            // reachable from several of them is verified only once.
            var verified = new List<DataModelItemDataEntityTable>();

            var traverser = new DataModelTraverser<DataModelItemDataEntityTable>(this);

            switch(verifier.VerificationMode)
            {
                // Most checks in this mode are limited to the verifier's View through
                // GetEntitiesForView.
                case DataModelVerifictionMode.ReadAndWriteDeployment:

                    VerifyDateTimeDimensions(verifier);
                    VerifyUserDimensions(verifier);
                    VerifyFacts(verifier);
                    VerifyAggregates(verifier);
                    VerifyCdcAuditFields(verifier);
                    VerifyConnectedDimensions(verifier);
                    VerifyDataVaultEntities(verifier, traverser, verified);
                    VerifyParentEntitiesExist(verifier);

                    break;

                // Most forward engineering checks scan the whole model regardless of view; only
                // the raw vault check follows the view.
                case DataModelVerifictionMode.ForwardEngineering:

                    VerifyEntityFields(verifier);
                    VerifyIndexNamesWithinEntities(verifier);
                    VerifyPostgreSqlNames(verifier);
                    VerifyDatabaseSchemas(verifier);
                    VerifyDataVaultSupport(verifier);
                    VerifyAggregatesSupport(verifier);
                    VerifyRawVaultEntitiesForForwardEngineering(verifier);

                    break;
            }

            VerifyRelationships(verifier, name);
        }

        private void VerifyTableInfoUsedOnlyOnce(DataModel2DocumentVerifier verifier, string docName)
        {
            // Entity tables with a TableInfo are grouped by FullName, and each group of two or
            // more yields one error listing the entity names. Example: A and B mapped to the same
            // full table name produce one error that names the table and "A, B".
            foreach (var group in EntityTables.Where(item => item.TableInfo!=null).GroupBy(item => item.TableInfo.FullName).Select(group => group.ToList()).ToList())
            {
                if (group.Count > 1)
                {
                    var affectedItems = new StringBuilder();
                    // The delimiter starts empty and becomes ", " after the first name, so the
                    // list has no leading comma.
                    var delimiter = "";
                    group.ForEach(item =>
                    { affectedItems.Append(delimiter); affectedItems.Append(item.Name); delimiter = ", "; });

                    verifier.AddError(docName, string.Format(Localizable.Messages.TwoOrMoreEntitiesCannotHavetheSameTableInfoP0EntitiesAffectedP1.Text, group.FirstOrDefault()?.TableInfo, affectedItems));
                }
            }
        }

        private void VerifyRelationships(DataModel2DocumentVerifier verifier, string docName)
        {
            var relationshipsVerifier = new RelationshipsVerifier(this);
            relationshipsVerifier.Verify(verifier, docName);
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Base verification always runs. The data model checks run only when a context type is
            // supplied.
            base.Verify(context, contextIndex, contextType);

            if (contextType == null)
                return;

            // The verifier is built over this document with the mode derived from the context type
            // and the name of the current view, so view-scoped checks follow the diagram
            // selection.
            var verifier = new DataModel2DocumentVerifier(new FlowDocumentContext(this, null, null, null))
            {
                VerificationMode = VerificationModeExtensionMethods.GetVerificationMode((ContextType)contextType),
                View = CurrentView?.ViewName
            };

            verifier.Verify(null);

            // Messages from all items are flattened, ordered by descending MessageType value, and
            // then cloned into the context.
            var messages = verifier.Messages.Values
                .SelectMany(item => item)
                .OrderByDescending(item => (int)item.MessageType);

            foreach (var message in messages)
            {
                context.Messages.Add(message.CloneWithXmlSerialization(false));
            }
        }

        private void VerifyDateTimeDimensions(DataModel2DocumentVerifier verifier)
        {
            // Each date or time dimension in the view gets its own DateTimeDimensionVerifier.
            foreach (var table in GetEntitiesForView(verifier.View).Where(IsDateTimeDimension))
            {
                var layoutVerifier = new DateTimeDimensionVerifier(verifier, table, DbInfo);
                layoutVerifier.Verify();
            }
        }

        /// <summary>
        /// The built-in date and time dimensions are the entity tables that verify their seed rows.
        /// </summary>
        private static bool IsDateTimeDimension(DataModelItemDataEntityTable table) => table is IDateTimeDimension;

        private void VerifyFacts(DataModel2DocumentVerifier verifier)
        {
            foreach (var table in GetEntitiesForView(verifier.View).Where(IsFact))
            {
                var layoutVerifier = new FactVerifier(verifier, table.Name, DbInfo, table.Layout);
                layoutVerifier.Verify();
            }
        }

        private void VerifyAggregates(DataModel2DocumentVerifier verifier)
        {
            foreach (var table in GetEntitiesForView(verifier.View).Where(IsAggregate))
            {
                // Aggregate entities are cast to DataModelItemAggregateWizard for their verifier.
                var layoutVerifier = new AggregateVerifier(verifier, (DataModelItemAggregateWizard)table, DbInfo);
                layoutVerifier.Verify();
            }
        }

        private void VerifyUserDimensions(DataModel2DocumentVerifier verifier)
        {
            // Only Dimensions whose DimensionType is General are checked here, per IsDimension.
            foreach (var table in GetEntitiesForView(verifier.View).Where(IsDimension))
            {
                var layoutVerifier = new DimensionVerifier(verifier, table.Name, DbInfo, table.Layout);
                layoutVerifier.Verify();
            }
        }

        private void VerifyCdcAuditFields(DataModel2DocumentVerifier verifier)
        {
            // Only General entities in the view are checked for CDC audit fields.
            foreach (var table in GetEntitiesForView(verifier.View).Where(IsGeneralEntity))
            {
                VerifyCdcAuditField(table, verifier);
            }
        }

        private void VerifyCdcAuditField(DataModelItemDataEntityTable table, DataModel2DocumentVerifier verifier)
        {
            var cdcAuditFields = table.Layout.Fields.Cast<DbLayoutField>().Where(field => field.DataModelRole == DataModelFieldRole.CdcAudit);

            // One CDC audit field is accepted. Two or more add a single error for the table.
            if (cdcAuditFields.Count() > 1)
            {
                verifier.AddError(table.Name, $"General entity '{table.Name}' has more than one CDC audit field. Only one CDC audit field is allowed.");
            }
        }

        private void VerifyDatabaseSchemas(DataModel2DocumentVerifier verifier)
        {
            // Schemas are checked on every entity table, not only those in the view.
            foreach (var table in EntityTables)
            {
                // A null TableInfo also counts as a missing schema.
                if (string.IsNullOrEmpty(table.TableInfo?.Schema))
                {
                    verifier.AddError(table.Name, Localizable.Messages.PleaseProvideSchemaName.Text);
                }

                if (table.DbInfo?.DataProvider == DataProviderType.SqlServer)
                {
                    // For SQL Server tables, the schema is lower-cased before it is compared with
                    // Strings.Public.
                    if (table.TableInfo?.Schema?.ToLower() == Strings.Public)
                    {
                        verifier.AddError(table.Name, Localizable.Messages.SchemaNameCanNotBePublicForSQLServer.Text);
                    }
                }
            }
        }

        private void VerifyEntityFields(DataModel2DocumentVerifier verifier)
        {
            // No entity can be empty.
            foreach (var itemData in Entities.Select(item => item.ItemData))
            {
                var itemDataEntityTable = (DataModelItemDataEntityTable)itemData;
                // An entity with no layout fields gets an error that names it.
                if (itemDataEntityTable.Layout.Fields.Count == 0)
                {
                    verifier.AddError(itemDataEntityTable.Name, string.Format(Localizable.Messages.EntityP0MustContainAtLeastOneField.Text, itemDataEntityTable.Name));
                }
            }
        }

        private void VerifyDataVaultEntities(DataModel2DocumentVerifier verifier, DataModelTraverser<DataModelItemDataEntityTable> traverser, List<DataModelItemDataEntityTable> verified)
        {
            // Provider support is checked first, then the raw vault entities, then the business
            // vault tables reachable from hubs and links.
            VerifyDataVaultSupport(verifier);
            VerifyRawVaultEntities(verifier);
            VerifyHubsLinks(verifier, traverser, verified);
        }

        private void VerifyRawVaultEntities(DataModel2DocumentVerifier verifier)
        {
            var rawVaultVerifier = new RawVaultVerifier(verifier, this);
            foreach (var table in GetEntitiesForView(verifier.View).Where(IsRawVaultEntity))
            {
                rawVaultVerifier.Verify(table);
            }
        }

        private void VerifyRawVaultEntitiesForForwardEngineering(DataModel2DocumentVerifier verifier)
        {
            var rawVaultVerifier = new RawVaultVerifier(verifier, this);
            // Selects the same tables as VerifyRawVaultEntities but applies the forward
            // engineering rules of RawVaultVerifier.
            foreach (var table in GetEntitiesForView(verifier.View).Where(IsRawVaultEntity))
            {
                rawVaultVerifier.VerifyForForwardEngineering(table);
            }
        }

        void VerifyParentEntitiesExist(DataModel2DocumentVerifier verifier)
        {
            // The view's entities are listed once and reused for the membership test.
            var entities = GetEntitiesForView(verifier.View).ToList();

            foreach (var entity in entities)
            {
                // Hubs and dimensions are exempt from the parent check.
                if (entity.EntityType is DataModelEntityType.DvHub or DataModelEntityType.Dimension)
                    continue;

                // GetParentEntities includes the entity itself, which is always in the list. A
                // warning is added when any direct parent lies outside the view.
                var parents = GetParentEntities(entity.Name);
                var hasParents = parents.All(parent => entities.Select(e => e.Name).Contains(parent.Name));

                if (!hasParents)
                {
                    verifier.AddWarning(entity.Name, Localizable.Messages.EntityP0MustHaveParent.Text, entity.Name);
                }
            }
        }

        void VerifyDataVaultSupport(DataModel2DocumentVerifier verifier)
        {
            // Scans every action in the model, regardless of view, for point-in-time, bridge, hub,
            // link or satellite tables.
            bool loadsDataVaultEntities()
            {
                return Actions.Where(action => action.ItemData is DataModelItemDataEntityTable)
                    .Select(action => action.ItemData).Cast<DataModelItemDataEntityTable>()
                    .Any(item => item.EntityType is
                        DataModelEntityType.PointInTime or DataModelEntityType.Bridge or DataModelEntityType.DvHub
                        or DataModelEntityType.DvLink or DataModelEntityType.DvSatellite);
            }

            if (loadsDataVaultEntities())
            {
                var dbProvider = DataProvider;

                // These entity types are accepted only on the SqlServer, PostgreSql and Oledb
                // providers. Any other provider gets an error keyed by the provider description.
                if (dbProvider is not (DataProviderType.SqlServer or DataProviderType.PostgreSql or DataProviderType.Oledb))
                {
                    verifier.AddError(EnumProcessor.GetDescription(DataProvider),
                        Localizable.Messages.DataVaultIsNotSupportedOnP0InThisVersion.Text, DataProvider);
                }
            }
        }

        private void VerifyAggregatesSupport(DataModel2DocumentVerifier verifier)
        {
            // Aggregates use the same provider list as data vault support, and the error is keyed
            // by an empty item name.
            var supportedProviders = new[] { DataProviderType.SqlServer, DataProviderType.PostgreSql, DataProviderType.Oledb };
            var hasAggregates = EntityTables.Any(item => item.EntityType == DataModelEntityType.Aggregate);

            if (hasAggregates && !supportedProviders.Contains(DataProvider))
            {
                verifier.AddError("", string.Format(Localizable.Messages.AggregatesNotSupportedOnP0InThisVersion.Text, DataProvider.ToString()));
            }
        }

        private void VerifyIndexNamesWithinEntities(DataModel2DocumentVerifier verifier)
        {
            // Duplicates are counted per entity: an index name used twice inside one entity is
            // reported, while the same name on two different entities is not.
            var duplicates = EntityTables.SelectMany(entityItem => entityItem.Indexes
                .GroupBy(index => index.Name)
                .Select(group => new { IndexName = group.Key, Count = group.Count() })
                .Where(x => x.Count > 1));

            foreach (var line in duplicates)
            {
                // The error lists every entity that has an index of that name, including entities
                // where it appears only once. Example: if A has two IX1 indexes and B has one, a
                // single error for IX1 names A and B.
                var affectedItems = string.Join(", ",
                    Entities.Where(o => ((DataModelItemDataEntityTable)o.ItemData).Indexes.Any(i => i.Name == line.IndexName))
                    .Select(s => s.Name)
                    .ToList());

                verifier.AddError(affectedItems, string.Format(Localizable.Messages.MultipleIndexNameIssue.Text, line.IndexName));
            }
        }

        private void VerifyPostgreSqlNames(DataModel2DocumentVerifier verifier)
        {
            // These PostgreSQL rules apply only when the document provider is PostgreSql.
            if (DbInfo?.DataProvider != DataProviderType.PostgreSql)
                return;

            // Tables are grouped by schema, so index names are compared across all entities of one
            // schema.
            EntityTables.Where(o => o.TableInfo != null).GroupBy(o => o.TableInfo.Schema)
                .ForEach(grp =>
                {
                    var schema = grp.Key;

                    // Collect the indexes of this schema whose names are used more than once.
                    var indices = grp.SelectMany(g => g.Indexes)
                        .GroupBy(x => x.Name)
                        .Where(idx => idx.Count() > 1)
                        .Select(x => x.FirstOrDefault())
                        .OfType<Index>()
                        .ToList();

                    if (indices.Any())
                    {
                        // Foreach index with duplicate names, create an error for each entity containing the index.
                        indices.ForEach(idx =>
                        {
                            // For each duplicated name, every entity whose index list contains
                            // that group's first index gets its own error, giving the schema and
                            // the index name.
                            var affectedItems = Entities.Where(e =>
                                    ((DataModelItemDataEntityTable)e.ItemData).Indexes.Contains(idx))
                                .Select(e => e.Name).ToList();

                            affectedItems.ForEach(e =>
                            {
                                verifier.AddError(e, Localizable.Messages.PosgreDuplicateIndexNameIssue.Text, schema, idx.Name);
                            });
                        });
                    }
                });

            EntityTables.ForEach(entity =>
            {
                // 63 is PostgreSQL's default maximum identifier length. A longer entity name gets
                // an error carrying the actual length.
                if (entity.Name.Length > 63)
                {
                    verifier.AddError(entity.Name, Localizable.Messages.PosgreEntityNameLengthError.Text, entity.Name.Length);
                }
            });
        }

        private void VerifyHubsLinks(DataModel2DocumentVerifier verifier, DataModelTraverser<DataModelItemDataEntityTable> traverser, List<DataModelItemDataEntityTable> verified)
        {
            // Each hub or link in the view starts a search for the business vault tables connected
            // to it.
            foreach (var entity in GetEntitiesForView(verifier.View).Where(IsHubOrLink))
            {
                VerifyBusinessVaultEntities(entity, verifier, traverser, verified);
            }
        }

        private void VerifyBusinessVaultEntities(DataModelItemDataEntityTable entity, DataModel2DocumentVerifier verifier, DataModelTraverser<DataModelItemDataEntityTable> traverser, List<DataModelItemDataEntityTable> verified)
        {
            PointInTime(traverser, verifier, entity);
            Bridges(traverser, verifier, entity, verified);
            Effectivity(traverser, verifier, entity, verified);

            void PointInTime(DataModelTraverser<DataModelItemDataEntityTable> traverser, DataModel2DocumentVerifier verifier, DataModelItemDataEntityTable entity)
            {
                // Only the first point-in-time table connected to the entity is verified.
                var pitTable = traverser.GetBusinessVaultEntity(entity, DataModelEntityType.PointInTime).FirstOrDefault();

                if (pitTable == null)
                    return;

                var pointInTimeVerifier = new PointInTimeVerifier(verifier, this, pitTable);
                pointInTimeVerifier.Verify();
            }
            
            void Bridges(DataModelTraverser<DataModelItemDataEntityTable> traverser, DataModel2DocumentVerifier verifier, DataModelItemDataEntityTable entity, List<DataModelItemDataEntityTable> verified)
            {
                var bridgeTables = traverser.GetBusinessVaultEntity(entity, DataModelEntityType.Bridge);

                foreach (var bridgeTable in bridgeTables)
                {
                    // Bridges already verified through another hub or link are skipped;
                    // effectivity satellites below follow the same rule.
                    if (verified.Contains(bridgeTable)) 
                        continue;

                    var bridgeVerifier = new BridgeVerifier(verifier, this, bridgeTable);
                    bridgeVerifier.Verify();

                    verified.Add(bridgeTable);
                }
            }

            void Effectivity(DataModelTraverser<DataModelItemDataEntityTable> traverser, DataModel2DocumentVerifier verifier, DataModelItemDataEntityTable entity, List<DataModelItemDataEntityTable> verified)
            {
                var effectivityTables = traverser.GetBusinessVaultEntity(entity, DataModelEntityType.EffectivitySatellite);

                foreach (var effectivityTable in effectivityTables)
                {
                    if (verified.Contains(effectivityTable))
                        continue;

                    var effectivityVerifier = new EffectivitySatelliteVerifier(verifier, this, effectivityTable);
                    effectivityVerifier.Verify();

                    verified.Add(effectivityTable);
                }
            }
        }

        private void VerifyConnectedDimensions(DataModel2DocumentVerifier verifier)
        {
            // Without a Fact in the view there is nothing to check.
            if (GetEntitiesForView(verifier.View).All(entity => entity.EntityType != DataModelEntityType.Fact))
                return;

            var facts = GetEntitiesForView(verifier.View).Where(table => table.EntityType == DataModelEntityType.Fact);

            foreach (var fact in facts)
            {
                // Every parent entity of a fact, as returned by GetConnectedDimensions, must also
                // be in the view, or a warning naming it is added.
                var dimensions = GetConnectedDimensions(fact);
                dimensions.ForEach(VerifyHasDimension);
            }

            void VerifyHasDimension(DataModelItemDataEntityTable table)
            {
                if (!GetEntitiesForView(verifier.View).Contains(table))
                {
                    verifier.AddWarning(table.Name, Localizable.Messages.TableP0isNotPresentInTheSelectedView.Text, table.Name);
                }
            }
        }

        public IEnumerable<DataModelItemDataEntityTable> GetConnectedDimensions(DataModelItemDataEntityTable factTable)
        {
            // Parents come from relationships where the fact is the child, with no filter on
            // entity type, so any parent entity table is returned.
            var parents = Relationships
                .Where(rel => rel.ChildActionName == factTable.Name)
                .Select(rel => rel.ParentActionName)
                .Distinct()
                .ToList();

            var dimensionNames = EntityTables
                .Select(table => table.Name)
                .Where(name => parents.Contains(name));

            var entities = EntityTables.Where(entity => dimensionNames.Contains(entity.Name));

            return entities;
        }

        /// <summary>
        /// Children are distinct by name, and only entity tables are returned.
        /// </summary>
        public IEnumerable<DataModelItemDataEntityTable> GetChildEntityTables(DataModelItemDataEntityTable parent) =>
            Relationships.Where(rel => rel.ParentActionName == parent.Name)
                .Select(rel => rel.ChildActionName).Distinct()
                .Select(childName => Actions[childName].ItemData)
                .OfType<DataModelItemDataEntityTable>();

        public bool ContainsEntityWithSameDBInfo(string name, TableInfo info)
        {
            foreach (var action in Actions)
            {
                // The entity named name is excluded, so an entity never matches its own table.
                if (action.Name == name)
                    continue;

                if (action.ItemData is not IHasDbLayout entityTable)
                    continue;

                // When info has a schema, both name and schema must match. Without one, the table
                // name alone decides. Example: info dbo.Customer matches only an entity on
                // dbo.Customer, while Customer with no schema matches Customer in any schema.
                if (info.Schema != null)
                {
                    if (entityTable.TableInfo.Name != info.Name || entityTable.TableInfo.Schema != info.Schema)
                        continue;

                    return true;
                }

                if (entityTable.TableInfo.Name == info.Name)
                    return true;
            }

            return false;
        }

        public override TableInfo GetTableInfo(string actionName)
        {
            // An unknown entity name throws with a localized message.
            if (!Actions.TryGet(actionName, out var action))
                throw new InvalidOperationException(string.Format(Localizable.Messages.EntityDoesNotExist.Text, actionName));

            // The TableInfo goes through CloneObject, and a null result throws with a message
            // naming the entity.
            var tableInfo = ((DataModelItemDataEntityTable)action.ItemData).TableInfo.CloneObject();

            return tableInfo ?? throw new InvalidOperationException($"For entity {actionName} table info is not provided.");
        }

        #endregion
    }
}
