using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.IDE;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.TransferFlowUI;
using Selmerel.TransferFlowUI.AI.MCP.DataModel;
using Selmerel.TransferFlowUI.AI.MCP.FlowDiagram.Flow;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using DataModelDesigner.Interfaces;

namespace Selmerel.TransferControls;

/// <summary>
/// Interaction logic for DataModelMappingControl.xaml
/// </summary>
public partial class DataModelMappingControl : BaseUserControlWPF
{
    /// <summary>
    /// Builds the mapping editor. The constructor order matters: the file filters are set before
    /// any path can be bound, and the grid columns exist before RefreshView can fill rows into
    /// them.
    /// </summary>
    public DataModelMappingControl()
    {
        InitializeComponent();

        // Configure file selection controls BEFORE data binding
        txtSourceDataModelPath.FileTypes = [FileType.Mdl];
        txtTargetDataModelPath.FileTypes = [FileType.Mdl];

        // The timers must exist before the handlers are wired, because the path-change handlers
        // call Stop and Start on them straight away.
        InitializeDebounceTimers();
        InitializeEventHandlers();
        InitializeGrid();
        PopulateUseCaseComboBox();
    }

    private void InitializeDebounceTimers()
    {
        _sourcePathDebounceTimer = new DispatcherTimer();
        _sourcePathDebounceTimer.Interval = TimeSpan.FromMilliseconds(500);
        // Only the last path typed within 500 ms gets processed. Each keystroke restarts the
        // timer, so typing "C:\a.mdl" loads the model once, not once per character.
        _sourcePathDebounceTimer.Tick += (s, e) =>
        {
            // The timer is stopped before processing so the change is handled a single time and
            // the timer does not fire again every 500 ms.
            _sourcePathDebounceTimer.Stop();
            ProcessSourcePathChange();
        };

        _targetPathDebounceTimer = new DispatcherTimer();
        _targetPathDebounceTimer.Interval = TimeSpan.FromMilliseconds(500);
        _targetPathDebounceTimer.Tick += (s, e) =>
        {
            _targetPathDebounceTimer.Stop();
            ProcessTargetPathChange();
        };
    }

    /// <summary>
    /// Populate the use case dropdown with enum descriptions.
    /// </summary>
    private void PopulateUseCaseComboBox()
    {
        cboUseCase.Items.Clear();
        // The combo holds description strings, not enum values. CboUseCase_SelectionChanged maps a
        // description back to its enum, so two values that share a description would always
        // resolve to the first of them.
        foreach (MappingUseCase useCase in Enum.GetValues(typeof(MappingUseCase)))
        {
            cboUseCase.Items.Add(EnumProcessor.GetDescription(useCase));
        }
    }

    private void InitializeGrid()
    {
        BuildGrid();
    }

    private void InitializeEventHandlers()
    {
        // Set up event handlers
        cboUseCase.SelectionChanged += CboUseCase_SelectionChanged;
        txtSourceSystemKey.TextChanged += TxtSourceSystemKey_TextChanged;
        cboSourceEntity.SelectionChanged += CboSourceEntity_SelectionChanged;
		// TextChanged catches entity names the user types into the editable combo that are not in
		// its list. SelectionChanged only fires for items that are in the list.
		cboSourceEntity.TextChanged += CboSourceEntity_TextChanged;

        txtSourceDataModelPath.FilePathChanged += TxtSourceDataModelPath_TextChanged;
        txtTargetDataModelPath.FilePathChanged += TxtTargetDataModelPath_TextChanged;

        // Button event handlers
        btnExportToCsv.Click += BtnExportToCsv_Click;
        btnRefreshMappings.Click += BtnRefreshMappings_Click;
        btnGenerateMappings.Click += BtnGenerateMappings_Click;
        btnGenerateSelectedEntityMappings.Click += BtnGenerateSelectedEntityMappings_Click;
        btnRefreshSelectedEntityMappings.Click += BtnRefreshSelectedEntityMappings_Click;
        btnValidateMappings.Click += BtnValidateMappings_Click;
        btnGenerateFlows.Click += BtnGenerateFlows_Click;

        // Tree event handlers
        treeTargetModel.SelectedItemChanged += TreeTargetModel_SelectedItemChanged;
        treeTargetModel.ElementsAdding += Tree_ElementsAdding;

        // Grid event handlers
        gridEntityMappings.SelectionChanged += GridEntityMappings_SelectionChanged;
        gridEntityMappings.LoadingRow += GridEntityMappings_LoadingRow;
        gridLookupFieldMappings.CellEditEnding += GridLookupFieldMappings_CellEditEnding;

        // Hide field mapping details initially
        grpFieldMappingDetails.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Determines if a SystemColumn mapping is system-generated based on whether the target column
    /// is an actual dimension field (SCD or Fact). Actual dimension fields shown in dimension tables
    /// are treated as regular fields that can be mapped. System-generated fields (tracking columns, keys) cannot be changed.
    /// </summary>
    /// <param name="mapping">The entity mapping to check.</param>
    /// <returns>True if the mapping is system-generated and should be protected from editing; otherwise, false.</returns>
    private bool IsSystemGeneratedMapping(EntityMapping mapping)
    {
        // If not a SystemColumn mapping, it's always user-mappable
        if (mapping.MappingType != MappingType.SystemColumn.ToString())
        {
            return false;
        }
        
        // For SystemColumn mappings, check if the target field is handleable, if it is return false (not system-generated)
        return !IsSystemColumnFieldMappable(mapping);
    }

    /// <summary>
    /// Is the system column field for SCD and Fact specific
    /// </summary>
    private bool IsSystemColumnFieldMappable(EntityMapping mapping)
    {
        if (mapping == null || string.IsNullOrEmpty(mapping.TargetColumn) || _targetMdl == null || _currentMappingGroup == null)
        {
            return false;
        }

        // The lookup is by the current group's target entity, not by the mapping itself. The
        // answer is therefore only meaningful for mappings that belong to _currentMappingGroup.
        var targetEntity = _targetMdl.Actions
            .FirstOrDefault(a => a.IsEntity && a.Name == _currentMappingGroup.TargetEntity);

        if (targetEntity?.ItemData is not DataModelItemDataEntityTable entityTable)
        {
            return false;
        }

        var isFactTable = entityTable.EntityType == DataModelEntityType.Fact;

        var targetField = entityTable.Layout.Fields
            .Cast<DbLayoutField>()
            .FirstOrDefault(f => f.Name == mapping.TargetColumn);

        if (targetField == null)
        {
            return false;
        }

        // Check if it's an actual dimension field (SCD or Fact)
        // These should NOT be protected - they're actual database fields that can be mapped/changed
        return !ShouldExcludeFromDirectMapping(targetField, isFactTable);
    }

    /// <summary>
    /// Determines whether a field should be excluded from direct mapping checks
    /// Only excludes true system fields that can't be user-handlable (tracking columns, primary keys, foreign keys)
    /// SCD and Fact fields are actual dimension fields and should be handlable
    /// </summary>
    private bool ShouldExcludeFromDirectMapping(DbLayoutField targetField, bool isFactTable)
    {
        // Always exclude true system-generated fields (Tracking, PrimaryKey, ForeignKey)
        if (targetField.DataModelRole == DataModelFieldRole.Tracking
            || targetField.ScdFieldType == ScdFieldType.PrimaryKey
            || targetField.ScdFieldType == ScdFieldType.NaturalKey
            || targetField.ScdFieldType == ScdFieldType.ForeignKey
            || targetField.ScdFieldType == ScdFieldType.ParentForeignKey)
        {
            return true;
        }

        // For fact table measures: always exclude
        if (isFactTable && targetField.FactFieldType == FactFieldType.Measure)
        {
            return true;
        }

        // For fact tables and the migration use case, exclude System-Generated fields
        if (isFactTable || Document?.UseCase == MappingUseCase.Migration)
        {
            return targetField.IsSystemGenerated;
        }

        // SCD fields and Fact measure fields are actual dimension fields and should be handleable
        // They should NOT be excluded from validation/protection checks
        return false;
    }

    /// <summary>
    /// RefreshView loads both models from the document and selects the first entity. _isLoading is
    /// true for the whole duration, which makes EntityNode_Expanded ignore expansions triggered
    /// during the load.
    /// </summary>
    protected override void RefreshView()
    {
        if (Document == null)
        {
            return;
        }
        _isLoading = true;
        try
        {
            cboUseCase.SelectedItem = EnumProcessor.GetDescription(Document.UseCase);

            if (!string.IsNullOrEmpty(Document.SourceDataModelPath))
            {
                // Setting FilePath raises FilePathChanged. That only starts the debounce timer, so
                // the models are loaded synchronously below and the later timer tick finds the
                // path unchanged.
                txtSourceDataModelPath.FilePath = new FilePath(Document.SourceDataModelPath, true);
                if (FilePath.FileExists(Document.SourceDataModelPath))
                {
                    LoadSourceMdl();
                }
            }

            if (!string.IsNullOrEmpty(Document.TargetDataModelPath))
            {
                txtTargetDataModelPath.FilePath = new FilePath(Document.TargetDataModelPath, true);
                if (FilePath.FileExists(Document.TargetDataModelPath))
                {
                    // populateEntityMapping is false so that opening a document keeps its saved
                    // mapping groups as they are; the target model is not merged in until a
                    // refresh.
                    LoadTargetMdl(populateEntityMapping: false, populateTree: true);
                }
            }

            // A path that is set but produced no model means the load was skipped, either because
            // the file is missing or because it does not have the .mdl extension.
            if ((!string.IsNullOrEmpty(Document.SourceDataModelPath) && _sourceMdl == null) ||
                (!string.IsNullOrEmpty(Document.TargetDataModelPath) && _targetMdl == null))
            {
                InfoBoxWPF.ShowWarning("Source or Target Model does not exist. Please update the Model Paths..");
            }

            txtSourceSystemKey.Text = Document.SourceSystemKey;
            UpdateSourceSystemKeyVisibility(Document.UseCase);

            // Select the first entity node in the target model tree if available
            if (_targetMdl?.Actions?.Any() == true)
            {
                // Selecting a node raises TreeTargetModel_SelectedItemChanged, which binds that
                // entity's mapping group to the grid.
                var firstEntityNode = treeTargetModel.Items.OfType<TransferFlowUI.EntityNode>().FirstOrDefault();
                if (firstEntityNode != null)
                {
                    firstEntityNode.IsSelected = true;
                }
            }
        }
        finally
        {
            _isLoading = false;
        }
    }

    private void UpdateSourceSystemKeyVisibility(MappingUseCase useCase)
    {
        bool isMigration = useCase == MappingUseCase.Migration;
        lblSourceSystemKey.Visibility = isMigration ? Visibility.Visible : Visibility.Collapsed;
        txtSourceSystemKey.Visibility = isMigration ? Visibility.Visible : Visibility.Collapsed;
    }

    private bool IsMdlFile(string path)
    {
        return FilePath.GetExtensionWithoutDot(path).Equals(FileType.Mdl.ToString(), StringComparison.OrdinalIgnoreCase);
    }

    private void LoadSourceMdl()
    {
        if (string.IsNullOrEmpty(Document?.SourceDataModelPath) || !IsMdlFile(Document.SourceDataModelPath))
        {
            return;
        }

        // Cached for the source entity list, the lookup grid and the interpreters. Files without
        // an .mdl extension leave the previous model in place.
        _sourceMdl = (DataModelDocument)FlowDocument.Load(Document.SourceDataModelPath, FileType.Mdl, null, null);
        PopulateSourceEntityComboBox();
    }

    private void LoadTargetMdl(bool populateEntityMapping = true, bool populateTree = true)
    {
        if (string.IsNullOrEmpty(Document?.TargetDataModelPath) || !IsMdlFile(Document.TargetDataModelPath))
        {
            return;
        }

        _targetMdl = (DataModelDocument)FlowDocument.Load(Document.TargetDataModelPath, FileType.Mdl, null, null);
        if (populateEntityMapping)
        {
            PopulateEntityMappingGroups();
        }

        if (populateTree)
        {
            PopulateTree();
        }
    }

    /// <summary>
    /// Rebuilds the group list in target-model order and merges it with the existing groups. Groups
    /// whose entity no longer exists in the target are dropped, and date dimensions never get a
    /// group. Existing mappings are kept. Only target fields that are missing get a new Direct
    /// mapping.
    /// </summary>
    private void PopulateEntityMappingGroups()
    {
        if (Document == null || _targetMdl?.Actions == null)
        {
            return;
        }

        // If two groups share a target entity, the later one wins and the duplicate is dropped
        // when the list is rebuilt.
        var existingGroups = new Dictionary<string, EntityMappingGroup>();
        foreach (var group in Document.EntityMappingGroups)
        {
            existingGroups[group.TargetEntity] = group;
        }
        Document.EntityMappingGroups.Clear();

        foreach (var entity in _targetMdl.Entities.Where(e => e.ItemData is not DataModelItemDataDateDimension))
        {
            if (existingGroups.TryGetValue(entity.Name, out var existingGroup))
            {
                // Merge: Add any new fields from target model
                var existingFields = existingGroup.EntityMappings.Select(m => m.TargetColumn).ToHashSet(StringComparer.OrdinalIgnoreCase);
                var newMappings = BuildDefaultMappings(entity.OutboundMeta)
                    .Where(m => !existingFields.Contains(m.TargetColumn));

                foreach (var mapping in newMappings)
                {
                    existingGroup.EntityMappings.Add(mapping);
                }
                Document.EntityMappingGroups.Add(existingGroup);
            }
            else
            {
                // New entity: create fresh mapping group
                var mapping = new EntityMappingGroup
                {
                    TargetEntity = entity.Name,
                    EntityMappings = BuildDefaultMappings(entity.OutboundMeta)
                };
                Document.EntityMappingGroups.Add(mapping);
            }
        }
    }

    /// <summary>
    /// One Direct mapping with no source per element of the entity's output meta. A null meta gives
    /// an empty collection rather than null.
    /// </summary>
    private ObservableCollection<EntityMapping> BuildDefaultMappings(IMetaObject meta)
    {
        var mappings = new ObservableCollection<EntityMapping>();
        if (meta == null)
        {
            return mappings;
        }

        foreach (IMetaElement element in meta.Elements)
        {
            var mapping = new EntityMapping
            {
                MappingType = MappingType.Direct.ToString(),
                TargetColumn = element.Name
            };
            mappings.Add(mapping);
        }
        return mappings;
    }

    private void PopulateSourceEntityComboBox()
    {
        cboSourceEntity.Items.Clear();
        foreach (var entity in _sourceMdl.Entities)
        {
            cboSourceEntity.Items.Add(entity.Name);
        }
    }

    private void PopulateTree()
    {
        // Set before CurrentDataModelDocument, presumably so the tree is built without system
        // dimensions from the start.
        treeTargetModel.SkipSystemDimensions = true;
        treeTargetModel.CurrentDataModelDocument = _targetMdl;

        // Auto-select first entity node after tree is populated
        if (_targetMdl?.Actions?.Any() == true)
        {
            var firstEntityNode = treeTargetModel.Items.OfType<TransferFlowUI.EntityNode>().FirstOrDefault();
            if (firstEntityNode != null)
            {
                firstEntityNode.IsSelected = true;
            }
        }
    }

    /// <summary>
    /// Builds a fresh interpreter that declares the given source entity's layout under its output
    /// meta name. This lets direct and expression editing resolve that entity's fields. The
    /// interpreter is also kept in _currentInterpreter for ExpressionMap_ExpressionChanged. A null
    /// action returns null.
    /// </summary>
    private NetInterpreter GetNetInterpreter(FlowDocumentItemAction action)
    {
        if (action == null)
        {
            return null;
        }

        var interpreter = new NetInterpreter(false);

        var layout = new FileBasedDataModelLayout()
        {
            BaseObjectName = action.Name,
            DataModel = _sourceMdl,
            DataModelSource = DataModelSource.UseSpecified
        };

        interpreter.Declare(action.OutboundMeta.Name, layout.SourceMeta, true);
        _currentInterpreter = interpreter;
        return interpreter;
    }

	/// <summary>
	/// Updates existing entity mapping groups from MCP without recreating them
	/// </summary>
	/// <param name="newMappingGroups">The mapping groups from MCP</param>
	public void UpdateEntityMappingGroups(ObservableCollection<EntityMappingGroup> newMappingGroups)
    {
        if (Document == null || newMappingGroups == null)
        {
            return;
        }

        // Store current selection to restore after update
        var currentTargetEntity = _currentMappingGroup?.TargetEntity;

        // Process each new mapping group
        foreach (var newGroup in newMappingGroups)
        {
            var existingGroup = Document.EntityMappingGroups
                .FirstOrDefault(g => g.TargetEntity == newGroup.TargetEntity);

            if (existingGroup == null)
            {
                // New entity mapping group - add it
                Document.EntityMappingGroups.Add(newGroup);
            }
            else
            {
                // Update existing group
                // Update source entity if provided
                if (!string.IsNullOrEmpty(newGroup.SourceEntity))
                {
                    existingGroup.SourceEntity = newGroup.SourceEntity;
                }

                // Update field mappings
                foreach (var newMapping in newGroup.EntityMappings)
                {
                    var existingMapping = existingGroup.EntityMappings
                        .FirstOrDefault(m => m.TargetColumn == newMapping.TargetColumn);

                    if (existingMapping != null)
                    {
                        // Update existing mapping by replacing it in the collection
                        // This ensures the DataGrid picks up the change
                        var index = existingGroup.EntityMappings.IndexOf(existingMapping);
                        // The mapping is replaced through the indexer rather than by copying its
                        // properties. This raises a Replace change on the ObservableCollection, so
                        // the bound row is rebuilt.
                        existingGroup.EntityMappings[index] = newMapping;
                    }
                    else
                    {
                        // Add new mapping
                        existingGroup.EntityMappings.Add(newMapping);
                    }
                }
            }
        }

        // Restore current mapping group reference
        if (currentTargetEntity != null)
        {
            _currentMappingGroup = Document.EntityMappingGroups
                .FirstOrDefault(g => g.TargetEntity == currentTargetEntity);

            if (_currentMappingGroup != null)
            {
                // Update the source entity combo box without triggering changed event
                _isSettingSourceEntityProgrammatically = true;
                cboSourceEntity.SelectedItem = _currentMappingGroup.SourceEntity;
                _isSettingSourceEntityProgrammatically = false;
            }
        }

        // Refresh current entity group binding if target entity node is selected

        var selectedItem = treeTargetModel.SelectedItem;

        // The tree selection takes precedence over the entity remembered above, so the grid always
        // shows the entity the user sees selected.
        if (selectedItem is TransferFlowUI.EntityNode selectedNode)
        {
            _currentMappingGroup = Document.EntityMappingGroups
                .FirstOrDefault(g => g.TargetEntity == selectedNode.HeaderText);

            if (_currentMappingGroup != null)
            {
                _isSettingSourceEntityProgrammatically = true;
                cboSourceEntity.SelectedItem = _currentMappingGroup.SourceEntity;
                _isSettingSourceEntityProgrammatically = false;
            }
        }

        // Refresh current mapping group grid & previous selections
        FillGrid();
    }

    /// <summary>
    /// Updates a specific field mapping with expression type
    /// </summary>
    /// <param name="targetEntity">Target entity name</param>
    /// <param name="targetField">Target field name</param>
    /// <param name="sourceColumns">Source columns for the mapping</param>
    /// <param name="expression">Expression for the mapping</param>
    /// <returns>True if successful, false if field mapping not found</returns>
    public bool UpdateFieldMappingExpression(string targetEntity, string targetField, string[] sourceColumns, string expression)
    {
        if (Document?.EntityMappingGroups == null)
        {
            return false;
        }

        var mappingGroup = Document.EntityMappingGroups.FirstOrDefault(g => g.TargetEntity == targetEntity);
        if (mappingGroup == null)
        {
            return false;
        }

        var fieldMapping = mappingGroup.EntityMappings.FirstOrDefault(m => m.TargetColumn == targetField);
        if (fieldMapping == null)
        {
            return false;
        }

        fieldMapping.MappingType = MappingType.Expression.ToString();
        fieldMapping.Expression = expression;
        fieldMapping.SourceColumn = sourceColumns;

        // Refresh UI if this is the current mapping group
        if (_currentMappingGroup?.TargetEntity == targetEntity)
        {
            FillGrid();
        }

        return true;
    }

    /// <summary>
    /// Updates a specific field mapping with lookup type
    /// </summary>
    /// <param name="targetEntity">Target entity name</param>
    /// <param name="targetField">Target field name</param>
    /// <param name="lookup">Lookup definition with its input mappings</param>
    /// <returns>True if successful, false if field mapping not found</returns>
    public bool UpdateFieldMappingLookup(string targetEntity, string targetField, MapLookupArray lookup)
    {
        if (Document?.EntityMappingGroups == null)
        {
            return false;
        }

        var mappingGroup = Document.EntityMappingGroups.FirstOrDefault(g => g.TargetEntity == targetEntity);
        if (mappingGroup == null)
        {
            return false;
        }

        var fieldMapping = mappingGroup.EntityMappings.FirstOrDefault(m => m.TargetColumn == targetField);
        if (fieldMapping == null)
        {
            return false;
        }

        // The lookup is stored as MapLookup and its input fields become SourceColumn. For example,
        // inputs CustId and Region give SourceColumn ["CustId","Region"]. No inputs give an empty
        // array rather than null.
        fieldMapping.MappingType = MappingType.Lookup.ToString();
        fieldMapping.Lookup = (MapLookup)lookup;
        fieldMapping.SourceColumn = lookup.InputMappings?.Select(m => m.SourceInputField).ToArray() ?? Array.Empty<string>();

        // Refresh UI if this is the current mapping group
        if (_currentMappingGroup?.TargetEntity == targetEntity)
        {
            FillGrid();
            var currentlySelectedMapping = _currentMappingGroup.EntityMappings.Where(m => m.TargetColumn == targetField).FirstOrDefault();
            // FillGrid does not change the grid selection, so the lookup panel is redrawn
            // explicitly with the updated lookup.
            ShowLookupMappingControls(currentlySelectedMapping);
        }

        return true;
    }

    /// <summary>
    /// Method to refresh mapping document with new source and target models
    /// - Retains target entities and fields
    /// - Removes source entities, fields & maps that don't exist any longer
    /// - Removes target entities that no longer exist
    /// - Add new target fields with default mappings for existing target entities
    /// - Add new target entities
    /// - Reset source field if that field no longer exists 
    /// </summary>
    public bool RefreshMappings(bool suppressVerification = false)
    {
        if (Document == null || string.IsNullOrEmpty(Document.TargetDataModelPath))
        {
            return false;
        }
        // Both models are reloaded from disk rather than reusing _sourceMdl and _targetMdl, so
        // changes saved in the model designer are picked up.
        var latestTargetModel = (DataModelDocument)FlowDocument.Load(Document.TargetDataModelPath, FileType.Mdl, null, null);
        if (latestTargetModel?.Entities == null)
        {
            return false;
        }

        DataModelDocument latestSourceModel = null;
        if (!string.IsNullOrEmpty(Document.SourceDataModelPath) && FilePath.FileExists(Document.SourceDataModelPath))
        {
            latestSourceModel = (DataModelDocument)FlowDocument.Load(Document.SourceDataModelPath, FileType.Mdl, null, null);
        }

        // Target sync runs first so that the source check below only sees groups and fields that
        // still exist in the target.
        SyncWithTargetModel(latestTargetModel);

        if (latestSourceModel != null)
        {
            SyncWithSourceModel(latestSourceModel);
        }

		// Update current grid for the selected item in the tree
		var selectedItem = treeTargetModel.SelectedItem;

        if (selectedItem is TransferFlowUI.EntityNode selectedNode)
        {
            _currentMappingGroup = Document.EntityMappingGroups
                .FirstOrDefault(g => g.TargetEntity == selectedNode.HeaderText);
            FillGrid();
            _isSettingSourceEntityProgrammatically = true;
            cboSourceEntity.SelectedItem = _currentMappingGroup?.SourceEntity;
            _isSettingSourceEntityProgrammatically = false;
        }

        // _targetMdl is replaced only after the sync. Until this point, IsSystemGeneratedMapping
        // inside the source sync still reads the previous target model.
        _targetMdl = latestTargetModel;
        PopulateTree();

        // Automatically run validation after refresh to show errors and set document status (unless suppressed)
        if (!suppressVerification)
        {
            // Verification is suppressed when generation follows a refresh, so it runs once, after
            // MCP has updated the mappings.
            RunVerificationAndProcessResults();
        }

        return true;
    }

	/// <summary>
	/// Refreshes mappings for a specific target entity
	/// </summary>
	/// <param name="targetEntityName">Name of the target entity to refresh</param>
	/// <returns>True if successful, false otherwise</returns>
	public bool RefreshEntityMappings(string targetEntityName)
    {
        if (Document == null || string.IsNullOrEmpty(Document.TargetDataModelPath) || string.IsNullOrEmpty(targetEntityName))
        {
            return false;
        }

        var latestTargetModel = (DataModelDocument)FlowDocument.Load(Document.TargetDataModelPath, FileType.Mdl, null, null);
        if (latestTargetModel?.Entities == null)
        {
            return false;
        }

        DataModelDocument latestSourceModel = null;
        if (!string.IsNullOrEmpty(Document.SourceDataModelPath) && FilePath.FileExists(Document.SourceDataModelPath))
        {
            latestSourceModel = (DataModelDocument)FlowDocument.Load(Document.SourceDataModelPath, FileType.Mdl, null, null);
        }

        // Entities are matched ignoring case here, but groups are matched case-sensitively in
        // SyncSingleEntityWithTargetModel and below. A name that differs only in case would add a
        // new group.
        var targetEntity = latestTargetModel.Entities.FirstOrDefault(e =>
            string.Equals(e.Name, targetEntityName, StringComparison.OrdinalIgnoreCase) &&
            !(e.ItemData is DataModelItemDataDateDimension));

        if (targetEntity == null)
        {
            return false;
        }

        // Sync only the specific entity
        SyncSingleEntityWithTargetModel(targetEntity);

        if (latestSourceModel != null)
        {
            SyncSingleEntityWithSourceModel(targetEntityName, latestSourceModel);
        }

        var selectedItem = treeTargetModel.SelectedItem;
        if (selectedItem is TransferFlowUI.EntityNode selectedNode && string.Equals(selectedNode.HeaderText, targetEntityName, StringComparison.OrdinalIgnoreCase))
        {
            _currentMappingGroup = Document.EntityMappingGroups
                .FirstOrDefault(g => g.TargetEntity == targetEntityName);
            FillGrid();
            _isSettingSourceEntityProgrammatically = true;
            cboSourceEntity.SelectedItem = _currentMappingGroup?.SourceEntity;
            _isSettingSourceEntityProgrammatically = false;
        }

        return true;
    }

    /// <summary>
    /// Syncs target model: removes deleted entities, adds new entities/fields
    /// </summary>
    private void SyncWithTargetModel(DataModelDocument latestTargetModel)
    {
        // Remove mapping groups for entities that no longer exist
        var mappingGroupsToRemove = Document.EntityMappingGroups
            .Where(g => !latestTargetModel.Entities.Any(e => e.Name == g.TargetEntity))
            .ToList();

        foreach (var mappingGroup in mappingGroupsToRemove)
        {
            Document.EntityMappingGroups.Remove(mappingGroup);
        }

        // Process each target entity in the latest model
        foreach (var entity in latestTargetModel.Entities.Where(e => e.ItemData is not DataModelItemDataDateDimension))
        {
            var existingMappingGroup = Document.EntityMappingGroups.FirstOrDefault(g => g.TargetEntity == entity.Name);

            if (existingMappingGroup == null)
            {
                // New entity - add with default mappings
                Document.EntityMappingGroups.Add(new EntityMappingGroup
                {
                    TargetEntity = entity.Name,
                    EntityMappings = BuildDefaultMappings(entity.OutboundMeta)
                });
            }
            else
            {
                // Process existing entity: remove stale fields, add new fields
                if (entity.OutboundMeta?.Elements is not null)
                {
                    for (int i = 0; i < entity.OutboundMeta.Elements.Count; i++)
                    {
                        var element = entity.OutboundMeta.Elements[i];
                        if (!existingMappingGroup.EntityMappings.Any(m => m.TargetColumn == element.Name))
                        {
                            existingMappingGroup.EntityMappings.Add(new EntityMapping
                            {
                                MappingType = MappingType.Direct.ToString(),
                                TargetColumn = element.Name
                            });
                        }
                    }
                }

                // Remove stale fields (fields that no longer exist in target model)
                var fieldsToRemove = existingMappingGroup.EntityMappings
                    .Where(m => entity.OutboundMeta?.Elements.Contains(m.TargetColumn) == false)
                    .ToList();

                foreach (var field in fieldsToRemove)
                {
                    existingMappingGroup.EntityMappings.Remove(field);
                }
            }
        }
    }

    /// <summary>
    /// Syncs source model: resets mappings for deleted source entities/fields
    /// </summary>
    private void SyncWithSourceModel(DataModelDocument latestSourceModel)
    {
        var previousMappingGroup = _currentMappingGroup;
        foreach (var mappingGroup in Document.EntityMappingGroups)
        {
            // IsSystemGeneratedMapping judges against _currentMappingGroup, so it points at the group being checked.
            _currentMappingGroup = mappingGroup;
            if (string.IsNullOrEmpty(mappingGroup.SourceEntity))
            {
                continue; // Skip if no source entity assigned to this target group
            }

            var sourceEntityExists = latestSourceModel.Entities.FirstOrDefault(e =>
                string.Equals(e.Name, mappingGroup.SourceEntity, StringComparison.OrdinalIgnoreCase));

            if (sourceEntityExists == null)
            {
                // Reset mappings to Direct type ONLY for entity fields that have user mappings
                foreach (var entityMapping in mappingGroup.EntityMappings)
                {
                    if (!IsSystemGeneratedMapping(entityMapping))
                    {
                        entityMapping.MappingType = MappingType.Direct.ToString();
                        entityMapping.Expression = string.Empty;
                        entityMapping.SourceColumn = null;
                        entityMapping.Lookup = null;
                    }
                }

                mappingGroup.SourceEntity = string.Empty;
            }
            else
            {
                // Source entity exists - get its fields for validation
                var availableSourceFields = sourceEntityExists.OutboundMeta?.Elements
                    ?.Cast<IMetaElement>()
                    .Select(e => e.Name)
                    .ToHashSet(StringComparer.OrdinalIgnoreCase) ?? new HashSet<string>();

                // Check each entity field mapping for missing source fields - ONLY reset invalid ones, preserve valid ones
                foreach (var entityMapping in mappingGroup.EntityMappings.ToList())
                {
                    // Skip system-generated mappings
                    if (IsSystemGeneratedMapping(entityMapping))
                    {
                        continue;
                    }

                    // Check if Direct mapping's SourceColumn exists in the source entity (supports hierarchical paths)
                    if (entityMapping.MappingType == MappingType.Direct.ToString() && entityMapping.SourceColumn != null)
                    {
                        bool hasInvalidSource = false;
                        foreach (var sourceRef in entityMapping.SourceColumn)
                        {
                            if (!string.IsNullOrEmpty(sourceRef) && 
                                !availableSourceFields.Contains(sourceRef) &&
                                !HierarchicalSourceFieldExists(latestSourceModel, mappingGroup.SourceEntity, sourceRef))
                            {
                                hasInvalidSource = true;
                                break;
                            }
                        }
                        
                        if (hasInvalidSource)
                        {
                            entityMapping.SourceColumn = null;
                        }
                    }

                    // Check if Expression mapping uses missing source fields
                    if (entityMapping.MappingType == MappingType.Expression.ToString() && !string.IsNullOrEmpty(entityMapping.Expression))
                    {
                        // Expression fields are checked only against the source entity's own
                        // fields. A dotted path such as Parent.Field is not resolved here, unlike
                        // for Direct and Lookup.
                        var referencedFields = ExtractFieldsFromExpression(entityMapping.Expression);
                        
                        // Check if any referenced field doesn't exist in source
                        bool hasInvalidFields = false;
                        foreach (var referencedField in referencedFields)
                        {
                            // Every word left after tokenizing must be a source field. A function
                            // name outside the fixed list in IsOperatorOrFunction therefore counts
                            // as a missing field and resets the expression.
                            if (!availableSourceFields.Contains(referencedField))
                            {
                                hasInvalidFields = true;
                                break;
                            }
                        }
                        
                        if (hasInvalidFields)
                        {
                            entityMapping.MappingType = MappingType.Direct.ToString();
                            entityMapping.Expression = string.Empty;
                            entityMapping.SourceColumn = null;
                        }
                    }

                    // Check if Lookup mapping references missing fields
                    if (entityMapping.MappingType == MappingType.Lookup.ToString() && entityMapping.Lookup is not null)
                    {
                        var invalidInputMappings = entityMapping.Lookup.InputMappings
                            ?.Where(im => !string.IsNullOrEmpty(im.SourceInputField) &&
                                         !availableSourceFields.Contains(im.SourceInputField) &&
                                         !HierarchicalSourceFieldExists(latestSourceModel, mappingGroup.SourceEntity, im.SourceInputField))
                            .ToList();
                        
                        if (invalidInputMappings != null && invalidInputMappings.Any())
                        {
                            entityMapping.MappingType = MappingType.Direct.ToString();
                            entityMapping.Expression = string.Empty;
                            entityMapping.SourceColumn = null;
                            entityMapping.Lookup = null;
                        }
                    }
                }
            }
        }
        _currentMappingGroup = previousMappingGroup;
    }

    /// <summary>
    /// Extracts field names from an expression by splitting it into words
    /// and skipping operators, functions and literals
    /// </summary>
    private List<string> ExtractFieldsFromExpression(string expression)
    {
        var fields = new List<string>();
        if (string.IsNullOrEmpty(expression))
        {
            return fields;
        }

        var words = expression.Split(new[] { ' ', '+', '-', '*', '/', '(', ')', ',', '=', '<', '>', '!', '&', '|' }, StringSplitOptions.RemoveEmptyEntries);
        foreach (var word in words)
        {
            if (!IsOperatorOrFunction(word) && !IsLiteral(word))
            {
                fields.Add(word.Trim());
            }
        }

        return fields;
    }

    /// <summary>
    /// Checks if a hierarchical source field path exists in the source model.
    /// For example: "OrderDetail.UnitPrice" checks if "OrderDetail" has a relationship as child
    /// and if "UnitPrice" exists as a field in the source model.
    /// </summary>
    /// <param name="sourceModel">The source mdl containing entity relationships</param>
    /// <param name="startEntityName">The starting entity name (mapping group's source entity)</param>
    /// <param name="sourceRef">The source reference which may be hierarchical (e.g., "OrderDetail.UnitPrice")</param>
    /// <returns>True if all parts of the hierarchical path exist; false otherwise</returns>
    private bool HierarchicalSourceFieldExists(DataModelDocument sourceModel, string startEntityName, string sourceRef)
    {
        if (string.IsNullOrEmpty(sourceRef))
        {
            return false;
        }

        // No dots means it's a direct field reference
        if (!sourceRef.Contains('.'))
        {
            return false;
        }

        // With "A..B", the empty segment is looked up as an alias and fails unless a relationship
        // has an empty alias.
        var parts = sourceRef.Split('.');
        if (parts.Length < 2)
        {
            return false;
        }

        // Navigate through the hierarchy
        var currentEntityName = startEntityName;

        for (int i = 0; i < parts.Length - 1; i++)
        {
            var alias = parts[i];

            // Find relationship where current entity is the child and the parent has this alias
            var relationship = sourceModel.Relationships.FirstOrDefault(r =>
                string.Equals(r.ChildActionName, currentEntityName, StringComparison.OrdinalIgnoreCase) &&
                string.Equals(r.ParentAlias, alias, StringComparison.OrdinalIgnoreCase));

            if (relationship == null)
            {
                return false; // Missing relationship breaks the hierarchy
            }

            // Move to the parent entity for next iteration
            currentEntityName = relationship.ParentActionName;
        }

        // Check the final field in the target entity
        var finalEntity = sourceModel.Entities.FirstOrDefault(e =>
            string.Equals(e.Name, currentEntityName, StringComparison.OrdinalIgnoreCase));

        var finalElements = finalEntity?.OutboundMeta?.Elements;
        if (finalElements == null)
        {
            return false;
        }

        var finalFieldName = parts[parts.Length - 1];
        for (int i = 0; i < finalElements.Count; i++)
        {
            if (string.Equals(finalElements[i].Name, finalFieldName, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Syncs single target entity: removes deleted fields, adds new fields
    /// </summary>
    private void SyncSingleEntityWithTargetModel(FlowDocumentItemAction targetEntity)
    {
        var existingMappingGroup = Document.EntityMappingGroups.FirstOrDefault(g => g.TargetEntity == targetEntity.Name);

        if (existingMappingGroup == null)
        {
            // New entity - add with default mappings
            Document.EntityMappingGroups.Add(new EntityMappingGroup
            {
                TargetEntity = targetEntity.Name,
                EntityMappings = BuildDefaultMappings(targetEntity.OutboundMeta)
            });
        }
        else
        {
            // Process existing entity: remove stale fields, add new fields
            if (targetEntity.OutboundMeta?.Elements is not null)
            {
                for (int i = 0; i < targetEntity.OutboundMeta.Elements.Count; i++)
                {
                    var element = targetEntity.OutboundMeta.Elements[i];
                    if (!existingMappingGroup.EntityMappings.Any(m => m.TargetColumn == element.Name))
                    {
                        existingMappingGroup.EntityMappings.Add(new EntityMapping
                        {
                            MappingType = MappingType.Direct.ToString(),
                            TargetColumn = element.Name
                        });
                    }
                }
            }

            // Remove stale fields (fields that no longer exist in target model)
            var fieldsToRemove = existingMappingGroup.EntityMappings
                .Where(m => targetEntity.OutboundMeta?.Elements.Contains(m.TargetColumn) == false)
                .ToList();

            foreach (var field in fieldsToRemove)
            {
                existingMappingGroup.EntityMappings.Remove(field);
            }
        }
    }

    /// <summary>
    /// Syncs single source entity: resets mappings for deleted fields
    /// </summary>
    private void SyncSingleEntityWithSourceModel(string targetEntityName, DataModelDocument latestSourceModel)
    {
        var mappingGroup = Document.EntityMappingGroups.FirstOrDefault(g => g.TargetEntity == targetEntityName);

        if (mappingGroup == null || string.IsNullOrEmpty(mappingGroup.SourceEntity))
        {
            return; // No mapping group or no source entity assigned
        }

        // IsSystemGeneratedMapping judges against _currentMappingGroup, so it points at the group being checked.
        var previousMappingGroup = _currentMappingGroup;
        _currentMappingGroup = mappingGroup;

        var sourceEntityExists = latestSourceModel.Entities.FirstOrDefault(e =>
            string.Equals(e.Name, mappingGroup.SourceEntity, StringComparison.OrdinalIgnoreCase));

        if (sourceEntityExists == null)
        {
            // Reset mappings to Direct type ONLY for entity fields that have user mappings
            foreach (var entityMapping in mappingGroup.EntityMappings)
            {
                if (!IsSystemGeneratedMapping(entityMapping))
                {
                    entityMapping.MappingType = MappingType.Direct.ToString();
                    entityMapping.Expression = string.Empty;
                    entityMapping.SourceColumn = null;
                    entityMapping.Lookup = null;
                }
            }

            mappingGroup.SourceEntity = string.Empty;
        }
        else
        {
            // Source entity exists - get its fields for validation
            var availableSourceFields = sourceEntityExists.OutboundMeta?.Elements
                ?.Cast<IMetaElement>()
                .Select(e => e.Name)
                .ToHashSet(StringComparer.OrdinalIgnoreCase) ?? new HashSet<string>();

            // Check each entity field mapping for missing source fields - ONLY reset invalid ones, preserve valid ones
            foreach (var entityMapping in mappingGroup.EntityMappings.ToList())
            {
                // Skip system-generated mappings
                if (IsSystemGeneratedMapping(entityMapping))
                {
                    continue;
                }

                // Check if Direct mapping's SourceColumn exists in the source entity (supports hierarchical paths)
                if (entityMapping.MappingType == MappingType.Direct.ToString() && entityMapping.SourceColumn != null)
                {
                    bool hasInvalidSource = false;
                    foreach (var sourceRef in entityMapping.SourceColumn)
                    {
                        if (!string.IsNullOrEmpty(sourceRef) && 
                            !availableSourceFields.Contains(sourceRef) &&
                            !HierarchicalSourceFieldExists(latestSourceModel, mappingGroup.SourceEntity, sourceRef))
                        {
                            hasInvalidSource = true;
                            break;
                        }
                    }
                    
                    if (hasInvalidSource)
                    {
                        entityMapping.SourceColumn = null;
                    }
                }

                // Check if Expression mapping uses missing source fields
                if (entityMapping.MappingType == MappingType.Expression.ToString() && !string.IsNullOrEmpty(entityMapping.Expression))
                {
                    var referencedFields = ExtractFieldsFromExpression(entityMapping.Expression);
                    
                    // Check if any referenced field doesn't exist in source
                    bool hasInvalidFields = false;
                    foreach (var referencedField in referencedFields)
                    {
                        if (!availableSourceFields.Contains(referencedField))
                        {
                            hasInvalidFields = true;
                            break;
                        }
                    }
                    
                    if (hasInvalidFields)
                    {
                        entityMapping.MappingType = MappingType.Direct.ToString();
                        entityMapping.Expression = string.Empty;
                        entityMapping.SourceColumn = null;
                    }
                }

                // Check if Lookup mapping references missing fields
                if (entityMapping.MappingType == MappingType.Lookup.ToString() && entityMapping.Lookup is not null)
                {
                    var invalidInputMappings = entityMapping.Lookup.InputMappings
                        ?.Where(im => !string.IsNullOrEmpty(im.SourceInputField) &&
                                     !availableSourceFields.Contains(im.SourceInputField) &&
                                     !HierarchicalSourceFieldExists(latestSourceModel, mappingGroup.SourceEntity, im.SourceInputField))
                        .ToList();

                    if (invalidInputMappings != null && invalidInputMappings.Any())
                    {
                        entityMapping.MappingType = MappingType.Direct.ToString();
                        entityMapping.Expression = string.Empty;
						entityMapping.SourceColumn = null;
						entityMapping.Lookup = null;
                    }
                }
            }
        }
        _currentMappingGroup = previousMappingGroup;
    }

    /// <summary>
    /// Update configuration values and refresh UI
    /// </summary>
    /// <param name="useCase">Use case to set</param>
    /// <param name="sourcePath">Source data model path</param>
    /// <param name="sourceSystemKey">Source system key</param>
    /// <param name="targetModelPath">Target data model path</param>
    public void UpdateConfig(string useCase = null, string sourcePath = null, string sourceSystemKey = null, string targetModelPath = null)
    {
        if (Document == null)
        {
            return;
        }

        if (useCase != null)
        {
            cboUseCase.SelectedItem = useCase;
        }

        if (sourcePath != null)
        {
            txtSourceDataModelPath.FilePath = new FilePath(sourcePath, true);
        }

        if (sourceSystemKey != null)
        {
            txtSourceSystemKey.Text = sourceSystemKey;
        }

        if (targetModelPath != null)
        {
            txtTargetDataModelPath.FilePath = new FilePath(targetModelPath, true);
        }
    }

    #region Entity Mapping Data Clearing

    /// <summary>
    /// Clears mapping data for a specific entity mapping while preserving MappingType and TargetColumn
    /// </summary>
    /// <param name="mapping">The entity mapping to clear data for</param>
    private void ClearEntityMappingData(EntityMapping mapping)
    {
        if (mapping == null)
        {
            return;
        }
        
        // Preserve system-generated mappings - don't clear them
        if (IsSystemGeneratedMapping(mapping))
        {
            return;
        }

        // Clear source column
        mapping.SourceColumn = null;

        // Clear expression
        mapping.Expression = string.Empty;

        // Clear lookup data
        if (mapping.Lookup != null)
        {
            mapping.Lookup.LookupEntity = string.Empty;
            mapping.Lookup.LookupOutputField = string.Empty;
            mapping.Lookup.InputMappings?.Clear();
        }
    }

    /// <summary>
    /// Clears mappings for the current mapping group while preserving MappingType and TargetColumn
    /// </summary>
    private void ClearCurrentMappingGroupMappings()
    {
        if (_currentMappingGroup?.EntityMappings == null)
        {
            return;
        }

        foreach (var mapping in _currentMappingGroup.EntityMappings)
        {
            // Preserve system-generated mappings - don't clear them when source entity changes
            if (IsSystemGeneratedMapping(mapping))
            {
                continue;
            }
            
            mapping.SourceColumn = null;
            mapping.Expression = string.Empty;
            
            if (mapping.Lookup != null)
            {
                mapping.Lookup.LookupEntity = string.Empty;
                mapping.Lookup.LookupOutputField = string.Empty;
                mapping.Lookup.InputMappings?.Clear();
            }
        }
        
        // Hide field mapping details since user mappings were cleared
        HideFieldMappingDetails();
        
        // Clear the field mapping details panel
        if (gridEntityMappings.SelectedItem != null)
        {
            // Clearing the selection raises the grid's SelectionChanged, which hides the details
            // panel again.
            gridEntityMappings.SelectedItem = null;
        }
    }



    #endregion

    #region Helper Methods

    private bool IsOperatorOrFunction(string word)
    {
        // Compared in upper case, so "and" and "Trim" are also treated as keywords.
        return new[] { "AND", "OR", "NOT", "ISNULL", "ISNOTNULL", "LEN", "UPPER", "LOWER", "TRIM", "CONCAT" }.Contains(word.ToUpper());
    }

    /// <summary>
    /// Any text that double.TryParse accepts counts as a literal, including forms such as "1e5".
    /// </summary>
    private bool IsLiteral(string word)
    {
        // Check if it's a number or a string literal
        return double.TryParse(word, out _) ||
               word.StartsWith("'") && word.EndsWith("'") ||
               word.StartsWith("\"") && word.EndsWith("\"");
    }

    /// <summary>
    /// Doubles embedded quotes and wraps the value in quotes when it contains a comma, quote or
    /// line break. For example, a"b,c becomes "a""b,c". Null or empty input is returned unchanged.
    /// </summary>
    private static string EscapeCsvValue(string value)
    {
        if (string.IsNullOrEmpty(value) || value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
        {
            return value;
        }

        return "\"" + value.Replace("\"", "\"\"") + "\"";
    }

    #endregion

    #region Export to CSV

    /// <summary>
    /// Writes one CSV row per field mapping across all groups. Only the last column is escaped, so
    /// an entity or column name that contains a comma would shift the columns.
    /// </summary>
    private void ExportEntityMappingsToCSV()
    {
        if (Document?.EntityMappingGroups == null || !Document.EntityMappingGroups.Any())
        {
            InfoBoxWPF.ShowMessage("No entity mappings to export.");
            return;
        }

        // The file name is taken from the selected document window when that window is a mapping
        // window, otherwise from the document name.
        var fileName = (IdeManager.Instance.SelectedDocument as DocumentWindowMapping)?.FilePath ?? Document.Name;

        var saveFileDialog = new FileSelectionDialogWPF(
            FileType.Csv,
            FileUsage.File,
            FilePath.GetFileNameWithoutExtension(fileName) + ".csv",
            false);

        if (saveFileDialog.Show() == MessageBoxResult.OK)
        {
            try
            {
                using (var stream = CPFileStream.CreateWrite(saveFileDialog.FilePath))
                using (var writer = new StreamWriter(stream))
                {
                    writer.WriteLine("TargetEntity,SourceEntity,TargetField,MappingType,SourceField");

                    foreach (var mappingGroup in Document.EntityMappingGroups)
                    {
                        foreach (var entityMapping in mappingGroup.EntityMappings)
                        {
                            var sourceFieldFrom = "";

                            // Extract source field information based on mapping type
                            var mappingType = entityMapping.MappingType ?? string.Empty;
                            if (string.Equals(mappingType, MappingType.Expression.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                sourceFieldFrom = entityMapping.Expression ?? string.Empty; // Only the expression since it combines and represents multiple fields
                            }
                            else if (string.Equals(mappingType, MappingType.Lookup.ToString(), StringComparison.OrdinalIgnoreCase) ||
                                     string.Equals(mappingType, MappingType.SystemColumn.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                if (entityMapping.Lookup != null)
                                {
                                    var lookupEntity = entityMapping.Lookup.LookupEntity ?? string.Empty;
                                    var lookupOutputField = entityMapping.Lookup.LookupOutputField ?? string.Empty;
                                    // Empty parts are skipped, so only an entity gives "Entity"
                                    // and only an output field gives "Field". Nothing set gives an
                                    // empty string, and the export then falls back to
                                    // SourceColumn.
                                    var combinedLookup = string.Join(".", new[] { lookupEntity.Trim(), lookupOutputField.Trim() }.Where(part => !string.IsNullOrEmpty(part)));
                                    sourceFieldFrom = combinedLookup;
                                }
                            }

                            // if expression or Lookup have no value or Direct-based mapping, fall back to SourceColumn (Direct Field Path)
                            if (string.IsNullOrEmpty(sourceFieldFrom) && entityMapping.SourceColumn != null && entityMapping.SourceColumn.Length > 0)
                            {
                                // Multiple source columns are joined with ";" so they stay in one
                                // CSV cell. For example, ["A","B"] becomes "A;B".
                                sourceFieldFrom = string.Join(";", entityMapping.SourceColumn);
                            }

                            writer.WriteLine($"{mappingGroup.TargetEntity}," +
                                             $"{(mappingGroup.SourceEntity ?? "")}," +
                                             $"{entityMapping.TargetColumn}," +
                                             $"{entityMapping.MappingType}," +
                                             $"{EscapeCsvValue(sourceFieldFrom)}");
                        }
                    }

                    // The message is shown while the file is still open, before the writer is
                    // flushed and closed.
                    InfoBoxWPF.ShowMessage($"Entity mappings exported successfully to:\n{saveFileDialog.FilePath}");
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError($"Error exporting to CSV: {ex.Message}");
            }
        }
    }

    #endregion

    #region Event Handlers

    private void CboUseCase_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (Document == null)
        {
            return;
        }
        if (cboUseCase.SelectedItem != null)
        {
            var selectedDescription = cboUseCase.SelectedItem.ToString();

            // Find the enum value that matches the selected description
            var useCase = Enum.GetValues(typeof(MappingUseCase))
                .Cast<MappingUseCase>()
                .First(uc => EnumProcessor.GetDescription(uc) == selectedDescription);

            Document.UseCase = useCase;
            UpdateSourceSystemKeyVisibility(useCase);
            
            // Rebuild grid and repopulate it
            BuildGrid();
            FillGrid();

            // Reset lookup mappings to direct when not migration case
            if (useCase != MappingUseCase.Migration)
            {
                var currentMapping = gridEntityMappings.SelectedItem as EntityMapping;
                if (currentMapping?.MappingType == MappingType.Lookup.ToString())
                {
                    currentMapping.MappingType = MappingType.Direct.ToString();
                    UpdateMappingTypeControls(currentMapping);
                }
            }
        }
    }

    /// <summary>
    /// A user choice of source entity wipes the group's non-protected mappings before the new name
    /// is stored. Programmatic selections are filtered out by the flag.
    /// </summary>
    private void CboSourceEntity_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (_currentMappingGroup == null || _isSettingSourceEntityProgrammatically)
        {
            return;
        }
        
        // When user changes source entity, reset all user-specific mapping data
        if (cboSourceEntity.SelectedItem != null)
        {
            ClearCurrentMappingGroupMappings();
            _currentMappingGroup.SourceEntity = cboSourceEntity.SelectedItem.ToString();

            FillGrid();
        }
    }

	/// <summary>
	/// Handle arbitrary input user typing in the comboBox dropdown.
	/// </summary>
	private void CboSourceEntity_TextChanged(object sender, EventArgs e)
	{
		if (_currentMappingGroup == null || _isSettingSourceEntityProgrammatically)
		{
			return;
		}
		
		ClearCurrentMappingGroupMappings();
        _currentMappingGroup.SourceEntity = cboSourceEntity.Text;

        FillGrid();
	}

	private void TxtSourceSystemKey_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (Document == null)
        {
            return;
        }

        // Update document when user types, ensuring document.SourceSystemKey is always current
        Document.SourceSystemKey = txtSourceSystemKey.Text;
    }

    // Debounced handlers for model path changes
    private void TxtSourceDataModelPath_TextChanged(object sender, EventArgs e)
    {
        if (Document == null)
        {
            return;
        }

        var currentPath = txtSourceDataModelPath.FilePath.Path;

        _pendingSourcePath = currentPath;
        _sourcePathDebounceTimer.Stop();
        _sourcePathDebounceTimer.Start();
    }

    /// <summary>
    /// Runs after the debounce. An empty path, a non-.mdl path or a missing file only records the
    /// path. A valid path loads the model; when the target is also valid and user mappings exist,
    /// it first asks whether to refresh them.
    /// </summary>
    private void ProcessSourcePathChange()
    {
        if (Document == null)
        {
            return;
        }

        var currentPath = _pendingSourcePath;

        // The path is processed only when it differs from the stored one. An empty stored path
        // always passes.
        if (string.IsNullOrEmpty(Document.SourceDataModelPath) || Document.SourceDataModelPath != currentPath)
        {
            // Handle empty/invalid paths
            if (string.IsNullOrEmpty(currentPath))
            {
                Document.SourceDataModelPath = currentPath;
                return;
            }

            // Only process if it's a valid MDL file
            if (!currentPath.EndsWith(".mdl", StringComparison.OrdinalIgnoreCase) || !FilePath.FileExists(currentPath))
            {
                Document.SourceDataModelPath = currentPath;
                return;
            }

            var hasValidTargetModel = !string.IsNullOrEmpty(Document.TargetDataModelPath) && FilePath.FileExists(Document.TargetDataModelPath);
            // This is always true at this point, because the checks above already rejected empty
            // and missing paths.
            var hasValidSourceModel = !string.IsNullOrEmpty(currentPath) && FilePath.FileExists(currentPath);

            // If either model is now missing, don't show mapping refresh messages
            if (!hasValidTargetModel || !hasValidSourceModel)
            {
                Document.SourceDataModelPath = currentPath;
                // LoadSourceMdl reads Document.SourceDataModelPath, so the path must be stored
                // before this call.
                LoadSourceMdl();
                SyncSourceComboWithCurrentGroup();
                return;
            }

            // Check if user has existing user mappings
            if (HasAnyUserMappings())
            {
                var answer = InfoBoxWPF.ShowYesNo("One of the models have been changed. Do you want to refresh the mappings?");
                if (answer != MessageBoxResult.Yes)
                {
                    Document.SourceDataModelPath = currentPath;
                    LoadSourceMdl();
                    SyncSourceComboWithCurrentGroup();
                    return;
                }

                Document.SourceDataModelPath = currentPath;
                LoadSourceMdl(); // Reload with new source model

                RefreshMappings();
                SyncSourceComboWithCurrentGroup();
            }
            else
            {
                // No mappings - just update the path without prompting
                Document.SourceDataModelPath = currentPath;
                LoadSourceMdl(); // Reload with new source model
                SyncSourceComboWithCurrentGroup();
            }
        }
    }


    private void TxtTargetDataModelPath_TextChanged(object sender, EventArgs e)
    {
        if (Document == null)
        {
            return;
        }

        var currentPath = txtTargetDataModelPath.FilePath.Path;

        _pendingTargetPath = currentPath;
        _targetPathDebounceTimer.Stop();
        _targetPathDebounceTimer.Start();
    }

    /// <summary>
    /// Same flow as ProcessSourcePathChange for the target model. The load mode differs by branch:
    /// declining a refresh reloads the model without regrouping or a new tree, while the
    /// no-mappings branch regrouping and redraws the tree.
    /// </summary>
    private void ProcessTargetPathChange()
    {
        if (Document == null)
        {
            return;
        }

        var currentPath = _pendingTargetPath;

        if (string.IsNullOrEmpty(Document.TargetDataModelPath) || Document.TargetDataModelPath != currentPath)
        {
            // Handle empty/invalid paths
            if (string.IsNullOrEmpty(currentPath))
            {
                Document.TargetDataModelPath = currentPath;
                return;
            }

            // Only process if it's a valid MDL file
            if (!currentPath.EndsWith(".mdl", StringComparison.OrdinalIgnoreCase) || !FilePath.FileExists(currentPath))
            {
                Document.TargetDataModelPath = currentPath;
                return;
            }

            var hasValidSourceModel = !string.IsNullOrEmpty(Document.SourceDataModelPath) && FilePath.FileExists(Document.SourceDataModelPath);
            var hasValidTargetModel = !string.IsNullOrEmpty(currentPath) && FilePath.FileExists(currentPath);

            // If either model is now missing, don't show mapping refresh messages
            if (!hasValidSourceModel || !hasValidTargetModel)
            {
                Document.TargetDataModelPath = currentPath;
                LoadTargetMdl();
                return;
            }

            // Check if user has existing user mappings
            if (HasAnyUserMappings())
            {
                var answer = InfoBoxWPF.ShowYesNo("One of the models have been changed. Do you want to refresh the mappings?");
                if (answer != MessageBoxResult.Yes)
                {
                    Document.TargetDataModelPath = currentPath;
                    // The tree and the groups keep showing the previous target, while _targetMdl
                    // already holds the new one.
                    LoadTargetMdl(populateEntityMapping: false, populateTree: false);
                    return;
                }

                Document.TargetDataModelPath = currentPath;
                // RefreshMappings loads the new target itself, sets _targetMdl and rebuilds the
                // tree.
                RefreshMappings(); // Full refresh with new target model
            }
            else
            {
                // No mappings - just update the path without prompting
                Document.TargetDataModelPath = currentPath;
                LoadTargetMdl(); // Reload with new target model
            }
        }
    }

    private void BtnRefreshMappings_Click(object sender, RoutedEventArgs e)
    {
        if (Document == null)
        {
            return;
        }

        // Check if any required paths are missing
        var missingTargetPath = string.IsNullOrEmpty(Document.TargetDataModelPath);
        var missingSourcePath = string.IsNullOrEmpty(Document.SourceDataModelPath);

        if (missingTargetPath && missingSourcePath)
        {
            InfoBoxWPF.ShowError("Both source and target model paths are required.");
            return;
        }

        if (missingTargetPath)
        {
            InfoBoxWPF.ShowError("Target model path is required.");
            return;
        }

        if (missingSourcePath)
        {
            InfoBoxWPF.ShowError("Source model path is required.");
            return;
        }

        // Validate model files exist
        if (!FilePath.FileExists(Document.TargetDataModelPath))
        {
            InfoBoxWPF.ShowError("Target model path is invalid or file does not exist.");
            return;
        }

        if (!FilePath.FileExists(Document.SourceDataModelPath))
        {
            InfoBoxWPF.ShowError("Source model path is invalid or file does not exist.");
            return;
        }

        if (HasAnyUserMappings())
        {
            var answer = InfoBoxWPF.ShowYesNo("Refreshing all mappings may cause existing mappings to be lost. Do you want to continue?");
            if (answer != MessageBoxResult.Yes)
            {
                return;
            }
        }

        RefreshMappings();
    }

    private void BtnExportToCsv_Click(object sender, RoutedEventArgs e)
    {
        ExportEntityMappingsToCSV();
    }

    /// <summary>
    /// Asks only when user mappings exist. A refresh without verification runs first so the groups
    /// match the current models. Then MCP generates mappings for every group that has both a source
    /// and a target entity, and verification follows.
    /// </summary>
    private async void BtnGenerateMappings_Click(object sender, RoutedEventArgs e)
    {
        if (Document == null)
        {
            return;
        }

        // Check if any required paths are missing
        var missingTargetPath = string.IsNullOrEmpty(Document.TargetDataModelPath);
        var missingSourcePath = string.IsNullOrEmpty(Document.SourceDataModelPath);

        if (missingTargetPath && missingSourcePath)
        {
            InfoBoxWPF.ShowError("Both source and target model paths are required.");
            return;
        }

        if (missingTargetPath)
        {
            InfoBoxWPF.ShowError("Target model path is required.");
            return;
        }

        if (missingSourcePath)
        {
            InfoBoxWPF.ShowError("Source model path is required.");
            return;
        }

        // Validate model files exist
        if (!FilePath.FileExists(Document.TargetDataModelPath))
        {
            InfoBoxWPF.ShowError("Target model path is invalid or file does not exist.");
            return;
        }

        if (!FilePath.FileExists(Document.SourceDataModelPath))
        {
            InfoBoxWPF.ShowError("Source model path is invalid or file does not exist.");
            return;
        }

        if (HasAnyUserMappings())
        {
            var answer = InfoBoxWPF.ShowYesNo("Existing mappings might get lost. Do you want to continue?");
            if (answer != MessageBoxResult.Yes)
            {
                return;
            }

            RefreshMappings(suppressVerification: true);
            var mcpMappingObj = new McpDataModelMapping();
            // This is null when there are no groups, so the generator gets no entity pairs.
            var selectedEntityMaps = GetAllEntityMappings();
            await mcpMappingObj.GenerateAndUpdateDataModelMappings(Document.SourceDataModelPath,
                Document.TargetDataModelPath, selectedEntityMaps, false);
            RunVerificationAndProcessResults();
        }
        else
        {
			var mcpMappingObj = new McpDataModelMapping();
			var selectedEntityMaps = GetAllEntityMappings();
			await mcpMappingObj.GenerateAndUpdateDataModelMappings(Document.SourceDataModelPath,
				Document.TargetDataModelPath, selectedEntityMaps, false);
			
			RunVerificationAndProcessResults();
        }
    }

    /// <summary>
    /// Generates mappings for the currently selected target entity only.
    /// </summary>
    private async void BtnGenerateSelectedEntityMappings_Click(object sender, RoutedEventArgs e)
    {
        if (!ValidateModelPaths())
        {
            return;
        }

        if (_currentMappingGroup == null || string.IsNullOrEmpty(_currentMappingGroup.TargetEntity))
        {
            return;
        }

        if (_currentMappingGroup.EntityMappings?.Any(IsUserMapping) == true)
        {
            var answer = InfoBoxWPF.ShowYesNo("Existing mappings might get lost. Do you want to continue?");
            if (answer != MessageBoxResult.Yes)
            {
                return;
            }

            // Unlike the full generation, the entity refresh runs only after the user confirms.
            // With no user mappings, nothing is refreshed first.
            RefreshEntityMappings(_currentMappingGroup.TargetEntity);
        }

        var selectedEntityMaps = new[]
        {
            new EntityMap
            {
                // A group without a source entity is still sent, with an empty source entity.
                SourceEntity = _currentMappingGroup.SourceEntity,
                TargetEntity = _currentMappingGroup.TargetEntity
            }
        };

        await new McpDataModelMapping().GenerateAndUpdateDataModelMappings(Document.SourceDataModelPath,
            Document.TargetDataModelPath, selectedEntityMaps, true);
        RunVerificationAndProcessResults();
    }

    /// <summary>
    /// Refreshes mappings for the currently selected target entity only.
    /// </summary>
    private async void BtnRefreshSelectedEntityMappings_Click(object sender, RoutedEventArgs e)
    {
        if (!ValidateModelPaths())
        {
            return;
        }

        if (_currentMappingGroup == null || string.IsNullOrEmpty(_currentMappingGroup.TargetEntity))
        {
            return;
        }

        if (_currentMappingGroup.EntityMappings?.Any(IsUserMapping) == true)
        {
            var answer = InfoBoxWPF.ShowYesNo("Refreshing entity mappings may cause existing mappings for this entity to be lost. Do you want to continue?");
            if (answer != MessageBoxResult.Yes)
            {
                return;
            }
        }

        await new McpDataModelMapping().RefreshEntityMappings(_currentMappingGroup.TargetEntity);
        FillGrid();
        RunVerificationAndProcessResults();
    }

    /// <summary>
    /// Checks that both model paths are set and point to existing files, showing an error otherwise.
    /// </summary>
    private bool ValidateModelPaths()
    {
        if (Document == null)
        {
            return false;
        }

        var missingTargetPath = string.IsNullOrEmpty(Document.TargetDataModelPath);
        var missingSourcePath = string.IsNullOrEmpty(Document.SourceDataModelPath);

        if (missingTargetPath && missingSourcePath)
        {
            InfoBoxWPF.ShowError("Both source and target model paths are required.");
            return false;
        }

        if (missingTargetPath)
        {
            InfoBoxWPF.ShowError("Target model path is required.");
            return false;
        }

        if (missingSourcePath)
        {
            InfoBoxWPF.ShowError("Source model path is required.");
            return false;
        }

        if (!FilePath.FileExists(Document.TargetDataModelPath))
        {
            InfoBoxWPF.ShowError("Target model path is invalid or file does not exist.");
            return false;
        }

        if (!FilePath.FileExists(Document.SourceDataModelPath))
        {
            InfoBoxWPF.ShowError("Source model path is invalid or file does not exist.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs validation / verification.
    /// Handles document status updates and error panel populations.
    /// </summary>
    private void RunVerificationAndProcessResults()
    {
        try
        {
            if (Document == null)
            {
                return;
            }

            if (IdeManager.Instance.GetDockableWindowInnerControl("VerifyOutput") is VerificationMessagesControlWPF verificationControl)
            {
                verificationControl.Verify(Document, "Mapping Document Verification");
            }
        }
        catch (Exception)
        {
            // Silently ignore verification errors to not disrupt user workflow
        }
    }

    private void BtnValidateMappings_Click(object sender, RoutedEventArgs e)
    {
		RunVerificationAndProcessResults();
	}

    /// <summary>
    /// Creates a DatabaseCopy workflow next to the saved mapping file. Verification errors must be
    /// confirmed before continuing. The file is overwritten only after the user agrees, and is
    /// added to the open project when one exists.
    /// </summary>
    private async void BtnGenerateFlows_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (Document == null)
            {
                InfoBoxWPF.ShowError("No mapping document found.");
                return;
            }

            // Validate required paths
            if (string.IsNullOrEmpty(Document.SourceDataModelPath))
            {
                InfoBoxWPF.ShowError("Source data model path is required.");
                return;
            }

            if (string.IsNullOrEmpty(Document.TargetDataModelPath))
            {
                InfoBoxWPF.ShowError("Target data model path is required.");
                return;
            }

            // Get the DMAP file path from document - this is the source of truth for the file
            var dmapFilePath = Document.Name;
            if (string.IsNullOrEmpty(dmapFilePath))
            {
                InfoBoxWPF.ShowError("Please save the mapping document first.");
                return;
            }

            // Check for validation errors in the verification output panel
            var document = (IdeManager.Instance.SelectedDocument as DocumentWindowMapping)?.VerifyObject as DataModelMappingDocument ?? Document;
            var verificationControl = IdeManager.Instance.GetDockableWindowInnerControl("VerifyOutput") as VerificationMessagesControlWPF;

            if (verificationControl != null)
            {
                // Clear and refresh validation messages
                verificationControl.VerificationMessagesList?.Clear();
                verificationControl.Verify(document, "Mapping Document Verification");

                // Wait a moment for verification to complete
                await System.Threading.Tasks.Task.Delay(100);

                // Check for validation errors
                var errorCount = verificationControl.VerificationMessagesList?.Count(vm => vm.MessageType == MessageType.Error) ?? 0;
                if (errorCount > 0)
                {
                    var result = InfoBoxWPF.ShowYesNo($"The mapping document has {errorCount} validation error(s). " +
                                   "It is recommended to resolve these errors before generating the workflow. Do you want to proceed anyway?");

                    if (result != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }
            }

            // Generate workflow file path in same folder as DMAP file
            var targetFolder = FilePath.GetDirectoryName(dmapFilePath, true);

            // Determine workflow name based on use case
            var useCase = Document.UseCase == MappingUseCase.Migration ? "Migration" : "Dimensional_Modelling";
            var baseName = $"DatabaseCopy_{useCase}";

            // Check if 001 version exists, if so find sequential number
            var extension = FileType.DCFX.GetExtention();
            var starting001 = $"{baseName}_001{extension}";
            var start001Path = FilePath.Combine(targetFolder, starting001);

            string workflowFileName;
            string workflowFilePath;

            if (FilePath.FileExists(start001Path))
            {
                // 001 exists, ask user
                var result = InfoBoxWPF.ShowYesNo(
                    $"A workflow file '{starting001}' already exists. " +
                    "Do you want to overwrite it? (Click 'No' to create a new file with the next sequential number)");

                if (result == MessageBoxResult.Yes)
                {
                    // Overwrite 001
                    workflowFileName = starting001;
                    workflowFilePath = start001Path;
                }
                else
                {
                    // Find next sequential number
                    workflowFileName = GetSequentialFileName(targetFolder, baseName, FileType.DCFX);
                    workflowFilePath = FilePath.Combine(targetFolder, workflowFileName);
                }
            }
            else
            {
                // 001 doesn't exist, create it
                workflowFileName = starting001;
                workflowFilePath = start001Path;
            }

            // Initialize operations
            var flowOps = new FlowMcpActionOperations();

            // Create new flow
            var flowResult = await flowOps.CreateNewFlow(workflowFilePath);
            if (!flowResult.Success)
            {
                InfoBoxWPF.ShowError($"Failed to create workflow.");
                return;
            }

            // Add DatabaseCopy action
            var action = new CreateActionRequest
            {
                ActionName = "DatabaseCopy",
                ActionTemplateName = "DatabaseCopy"
            };

            var actionResult = await flowOps.AddActionsToFlow(new[] { action }, workflowFilePath);
            if (!actionResult.Success)
            {
                InfoBoxWPF.ShowError($"Failed to add DatabaseCopy action.");
                return;
            }

            // All settings grouped - dmap file first
            var settings = new
            {
                connectionString = "",
                dataMapFilePath = dmapFilePath,
                sourceModelFilePath = Document.SourceDataModelPath,
                sourceTableName = "",
                sourceObject = "",
                sourceSqlStatement = "",
                sourceWhereClause = "",
                targetObject = Document.TargetDataModelPath,
                loadDataFromSource = Document.UseCase == MappingUseCase.Migration,
                sourceSystemKey = Document.UseCase != MappingUseCase.Migration ? "" : Document.SourceSystemKey ?? "",
                allowExtendedCSVExceptions = false
            };

            var actionState = new ActionStateRequest
            {
                ActionName = "DatabaseCopy",
                SerializedState = JsonSerializer.Serialize(settings)
            };

            // The result is not checked, so a failure here still adds the file to the project.
            await flowOps.SetMultipleActionStates(new[] { actionState }, workflowFilePath);

            // Add DCFX file to project if ProjectController exists
            var projectPath = IdeManager.Instance.ProjectController?.CurrentProjectPath;
            if (!string.IsNullOrEmpty(projectPath))
            {
                // Calculate relative path from project file's location to target folder
                var projectDirectory = FilePath.GetDirectoryName(workflowFilePath, true);
                var projectFolder = FilePath.GetDirectoryName(projectPath, true);

                // Null means the workflow already lies in the project folder. Otherwise the
                // relative path points from the workflow's folder to the project folder.
                string relativePath = projectFolder != projectDirectory
                    ? FilePath.GetRelativePath(projectDirectory, projectFolder)
                    : null;

                IdeManager.Instance.ProjectController.AddExisting("", relativePath, new[] { workflowFilePath }, true, true);
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError($"Failed to generate workflow: {ex.Message}");
        }
    }

    /// <summary>
    /// Get the next sequential filename for a given directory and base name
    /// Example: BaseName_001.dcfx, BaseName_002.dcfx, etc.
    /// </summary>
    private string GetSequentialFileName(string directory, string baseName, FileType fileType)
    {
        var extension = fileType.GetExtention();
        var counter = 1;
        string filename;
        string fullPath;

        do
        {
            filename = $"{baseName}_{counter:D3}{extension}";
            fullPath = FilePath.Combine(directory, filename);
            counter++;
        }
        while (FilePath.FileExists(fullPath));

        return filename;
    }

    /// <summary>
    /// Syncs the source entity combo box selection with the current mapping group.
    /// Only updates UI state, doesn't trigger downstream processing.
    /// </summary>
    private void SyncSourceComboWithCurrentGroup()
    {
        try
        {
            if (_currentMappingGroup == null)
            {
                return;
            }

            // Temporarily disable event handler to prevent side effects
            _isSettingSourceEntityProgrammatically = true;

            cboSourceEntity.SelectedItem = _currentMappingGroup.SourceEntity;

            // If the assignment throws, the catch swallows it and the flag stays true, so later
            // user changes to the source entity would be ignored.
            _isSettingSourceEntityProgrammatically = false;
        }
        catch
        {
            // Swallow any errors to avoid disrupting model path update flow
        }
    }

    private void TreeTargetModel_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (Document == null)
        {
            return;
        }

        var newValue = e.NewValue;

        // Only entity nodes change the bound group; selecting a field node keeps the current group
        // in the grid.
        if (newValue is TransferFlowUI.EntityNode selectedItem)
        {
            txtTargetEntity.Text = selectedItem.HeaderText;

            _currentMappingGroup = Document.EntityMappingGroups.FirstOrDefault(g => g.TargetEntity == selectedItem.HeaderText);

            FillGrid();

            _isSettingSourceEntityProgrammatically = true;
            cboSourceEntity.SelectedItem = _currentMappingGroup?.SourceEntity;
            _isSettingSourceEntityProgrammatically = false;
        }
    }

    private void TreeTargetModel_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true; // This prevents the default context menu
    }

    private void TreeTargetModel_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true; // This prevents the default context menu
    }

    private void TreeTargetModel_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true; // This prevents the default context menu
    }

    private void TreeTargetModel_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
    {
        e.Handled = true; // This prevents the default context menu
    }

    /// <summary>
    /// Called as the tree adds an entity. A placeholder child makes the node expandable, and the
    /// fields are built on first expand from the action kept in _pendingNodes.
    /// </summary>
    private void Tree_ElementsAdding(TransferFlowUI.DataModelBrowserTreeEventArgs args)
    {
        var action = args.Action;
        var entityNode = args.EntityNode;

        treeTargetModel.SelectTreeNode(entityNode);
        var childItemControl = entityNode.Items;

        childItemControl.Add(new TreeViewNode { Header = "Loading..." });

        // Store the metadata in a dictionary keyed by the node
        _pendingNodes[entityNode] = action;

        // Subscribe to the Expand event for lazy load
        entityNode.Expanded += EntityNode_Expanded;
    }

    // Track nodes that need loading later
    private readonly Dictionary<TransferFlowUI.EntityNode, FlowDocumentItemAction> _pendingNodes =
        new Dictionary<TransferFlowUI.EntityNode, FlowDocumentItemAction>();

    // Prevent concurrent lazy loads
    private bool _isLoading;

    /// <summary>
    /// Fills an entity node with its field nodes the first time it is expanded, then unsubscribes
    /// so later expands keep those nodes. Only elements with keys become nodes.
    /// </summary>
    private async void EntityNode_Expanded(object sender, RoutedEventArgs e)
    {
        if (_isLoading)
        {
            // Avoid deadlock
            return;
        }

        // The flag is set before the early return, which leaves _isLoading true for nodes that are
        // not pending.
        _isLoading = true;

        var entityNode = sender as TransferFlowUI.EntityNode;
        if (entityNode == null || !_pendingNodes.ContainsKey(entityNode))
        {
            return;
        }

        try
        {
            // Remove the placeholder
            entityNode.Items.Clear();
            entityNode.Items.Add(new TreeViewNode { Header = "Loading..." });

            var action = _pendingNodes[entityNode];

            // Run building tree off-UI if needed
            await System.Threading.Tasks.Task.Run(() =>
            {
                var meta = action.OutboundMeta;

                // Pass data to the UI thread using Dispatcher
                Dispatcher.Invoke(() =>
                {
                    entityNode.Items.Clear(); // clear placeholder
                    if (meta != null)
                    {
                        foreach (var element in meta.Elements)
                        {
                            if (element is IMetaElementWithKey overModel)
                            {
                                var elementNode = new Selmerel.TransferFlowUI.ElementNode(treeTargetModel.CurrentDataModelDocument,
                                    action, overModel);
                                entityNode.Items.Add(elementNode);
                            }
                        }
                    }
                });
            });

            // Remove from pending
            _pendingNodes.Remove(entityNode);
            entityNode.Expanded -= EntityNode_Expanded;
        }
        finally
        {
            _isLoading = false;
        }
    }

    #endregion

    #region Grid Methods

    private void GridEntityMappings_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (gridEntityMappings.SelectedItem is EntityMapping mapping)
        {
            ShowFieldMappingDetails(mapping);
        }
        else
        {
            HideFieldMappingDetails();
        }
    }

    /// <summary>
    /// Forces every row enabled, so rows the grid might disable are still selectable.
    /// </summary>
    private void GridEntityMappings_LoadingRow(object sender, DataGridRowEventArgs e)
    {
        e.Row.IsEnabled = true;
    }

    /// <summary>
    /// Keeps SourceColumn equal to the lookup's input fields after each edit, which is what the
    /// export, the user-mapping check and the sync read.
    /// </summary>
    private void GridLookupFieldMappings_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
        if (gridEntityMappings.SelectedItem is EntityMapping mapping)
        {
            if (mapping.Lookup?.InputMappings != null)
            {
                mapping.SourceColumn = mapping.Lookup.InputMappings.Select(m => m.SourceInputField).ToArray();
            }
        }
    }

    private void MappingTypeComboBox_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is ComboBox comboBox && comboBox.DataContext is EntityMapping mapping)
        {
            comboBox.ItemsSource = GetMappingTypesForRow(mapping, comboBox);
        }
    }

    /// <summary>
    /// A user change of mapping type wipes the previous type's data, so an expression does not
    /// linger on a Direct mapping, and then switches the panel.
    /// </summary>
    private void OnMappingPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(EntityMapping.MappingType))
        {
            if (sender is EntityMapping mapping)
            {
                ClearEntityMappingData(mapping);
                UpdateMappingTypeControls(mapping);
            }
        }
    }

    #endregion

    #region Hide or Show Grid Column Methods

    /// <summary>
    /// Binds the grid to the current group. A null group empties the grid.
    /// </summary>
    private void FillGrid()
    {
        if (_currentMappingGroup?.EntityMappings == null)
        {
            gridEntityMappings.ItemsSource = null;
            return;
        }

        // Reset the source first so the grid rebinds when the same collection is set again
        if (gridEntityMappings.ItemsSource == _currentMappingGroup.EntityMappings)
        {
            gridEntityMappings.ItemsSource = null;
            gridEntityMappings.UpdateLayout();
        }

        gridEntityMappings.ItemsSource = _currentMappingGroup.EntityMappings;
    }

    private void BuildGrid()
    {
        gridEntityMappings.Columns.Clear();
        // Virtualization is off so every row's ComboBox is created and receives its item list
        // through the Loaded handler.
        gridEntityMappings.EnableRowVirtualization = false;
        gridEntityMappings.AddTextColumn(TARGET_FIELD, "TargetColumn", true, DataType.String,
            System.Windows.Data.UpdateSourceTrigger.PropertyChanged);

        var mappingTypeColumn = CreateDynamicMappingTypeColumn();
        gridEntityMappings.Columns.Add(mappingTypeColumn);

        var sourceColumnsColumn = new DataGridTextColumn
        {
            Header = "Source Columns",
            Binding = new System.Windows.Data.Binding("SourceColumn")
            {
                Converter = new ArrayToStringConverter()
            },
            IsReadOnly = true
        };
        gridEntityMappings.Columns.Add(sourceColumnsColumn);
    }

    private DataGridTemplateColumn CreateDynamicMappingTypeColumn()
    {
        var dataTemplate = new DataTemplate();
        var factoryComboBox = new FrameworkElementFactory(typeof(ComboBox));

        // Set up two-way binding for the ComboBox
        var binding = new System.Windows.Data.Binding("MappingType")
        {
            Mode = System.Windows.Data.BindingMode.TwoWay,
            UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
        };

        // The item list is filled only on Loaded, so a cell created earlier shows no type options
        // until the cell loads.
        factoryComboBox.SetBinding(Selector.SelectedItemProperty, binding);
        factoryComboBox.AddHandler(FrameworkElement.LoadedEvent,
            new RoutedEventHandler(MappingTypeComboBox_Loaded));

        dataTemplate.VisualTree = factoryComboBox;

        return new DataGridTemplateColumn
        {
            Header = new ColumnHeaderWithTag(MAPPING_TYPE),
            CellTemplate = dataTemplate,
            SortMemberPath = "MappingType",
        };
    }

    private void BuildLookupGrid(IEnumerable<string> lookupFields)
    {
        // Clear this grid since this grid will be user dependent
        gridLookupFieldMappings.Columns.Clear();
        gridLookupFieldMappings.AddComboBoxColumn("Source Input Field", GetSourceFieldsForLookupGrid(), "SourceInputField");
        gridLookupFieldMappings.AddComboBoxColumn("Lookup Input Field", lookupFields, "LookupInputField");
    }

    private IEnumerable<string> GetSourceFieldsForLookupGrid()
    {
		return _sourceMdl
			?.Entities
			.FirstOrDefault(e => e.Name == _currentMappingGroup?.SourceEntity)
			?.OutboundMeta?.Elements
			?.Cast<IMetaElement>()
			.Select(el => el.Name) ?? Enumerable.Empty<string>();
	}
	
    /// <summary>
    /// Lists the types the user can choose: no system types, and Lookup only for Migration.
    /// </summary>
    private IEnumerable<string> GetMappingTypes()
    {
        // Get base mapping types, excluding Lookup outside the migration use case
        var validTypes = Enum.GetValues<MappingType>();
        
        if (Document?.UseCase != MappingUseCase.Migration)
        {
            validTypes = validTypes.Where(t => t != MappingType.Lookup).ToArray();
        }

        // Filter out both SystemColumn and SystemLookup from the general list since they're auto-generated
        validTypes = validTypes.Where(t => t != MappingType.SystemColumn && t != MappingType.SystemLookup).ToArray();

        return validTypes.Select(e => e.ToString());
    }

    /// <summary>
    /// A system row gets its own type added so the bound value can still be displayed, and the
    /// row's combo is disabled so that type cannot be changed.
    /// </summary>
    private IEnumerable<string> GetMappingTypesForRow(EntityMapping mapping, ComboBox comboBox)
    {
        var availableTypes = GetMappingTypes().ToList();

        if (mapping.MappingType == MappingType.SystemColumn.ToString() || 
            mapping.MappingType == MappingType.SystemLookup.ToString())
        {
            availableTypes.Add(mapping.MappingType);
            comboBox.IsEnabled = false;
        }

        return availableTypes;
    }

    #endregion

    #region Show/Hide Control Panels

    /// <summary>
    /// Nothing is shown while no source entity is set. The panel listens to the selected mapping so
    /// a type change redraws it; the previous listener is removed first so only one mapping is
    /// observed.
    /// </summary>
    private void ShowFieldMappingDetails(EntityMapping mapping)
    {
        if (string.IsNullOrEmpty(cboSourceEntity.Text))
        {
            return;
        }

        // Unsubscribe from previous mapping
        if (_currentSelectedMapping != null)
        {
            _currentSelectedMapping.PropertyChanged -= OnMappingPropertyChanged;
        }

        _currentSelectedMapping = mapping;
        mapping.PropertyChanged += OnMappingPropertyChanged;

        grpFieldMappingDetails.Visibility = Visibility.Visible;
        txtSelectedFieldName.Text = $"Editing Map for Field: {mapping.TargetColumn}";
        UpdateMappingTypeControls(mapping);
    }

    private void HideFieldMappingDetails()
    {
        // Clean up event subscription
        if (_currentSelectedMapping != null)
        {
            _currentSelectedMapping.PropertyChanged -= OnMappingPropertyChanged;
            _currentSelectedMapping = null;
        }

        grpFieldMappingDetails.Visibility = Visibility.Collapsed;
        txtSelectedFieldName.Text = "Field Mapping Details";
        HideAllMappingGrids();
    }

    /// <summary>
    /// Always hides and unsubscribes everything before showing one panel, so the handlers of
    /// different panels never write to the same mapping at once.
    /// </summary>
    private void UpdateMappingTypeControls(EntityMapping mapping)
    {
        // Hide all grids first
        HideAllMappingGrids();

        // Prevent migration-specific mapping types from showing up in non-migration cases
        if (Document?.UseCase != MappingUseCase.Migration && mapping.MappingType == MappingType.Lookup.ToString())
        {
            // Setting the type raises PropertyChanged, which clears the mapping data and calls
            // this method again, this time on the Direct path.
            mapping.MappingType = MappingType.Direct.ToString();
            HideAllMappingGrids();
        }

        // Show appropriate grid based on mapping type
        // Both Direct and SystemLookup types should show direct mapping controls (source field)
        switch (mapping.MappingType)
        {
            case "Direct":
            case "SystemLookup":
                ShowDirectMappingControls(mapping);
                break;
            // A protected SystemColumn shows no editor at all. A mappable one gets the direct
            // source field control.
            case "SystemColumn":
                if (IsSystemColumnFieldMappable(mapping))
                {
                    ShowDirectMappingControls(mapping);
                }
                break;
            case "Lookup":
                ShowLookupMappingControls(mapping);
                break;
            case "Expression":
                ShowExpressionMappingControls(mapping);
                break;
        }
    }

    private void HideAllMappingGrids()
    {
        // Remove event handlers
        if (_directMappingHandler != null)
        {
            cboDirectSourceField.SelectedItemChanged -= _directMappingHandler;
            _directMappingHandler = null;
        }
        if (_expressionMappingHandler != null)
        {
            expressionMap.ExpressionChanged -= _expressionMappingHandler;
            _expressionMappingHandler = null;
        }
        if (_lookupEntityHandler != null)
        {
            cboLookupEntity.SelectionChanged -= _lookupEntityHandler;
            _lookupEntityHandler = null;
        }

        if (_lookupOutputFieldHandler != null)
        {
            cboLookupOutputField.SelectionChanged -= _lookupOutputFieldHandler;
            _lookupOutputFieldHandler = null;
        }

        // Hide all grids
        gridDirectMapping.Visibility = Visibility.Collapsed;
        gridLookupMapping.Visibility = Visibility.Collapsed;
        gridExpressionMapping.Visibility = Visibility.Collapsed;
    }

    #endregion

    #region Direct Mapping Methods

    /// <summary>
    /// Shows the source field picker, working over the fields of the entity typed in the source
    /// combo. The handler is attached before the current value is shown.
    /// </summary>
    private void ShowDirectMappingControls(EntityMapping mapping)
    {
        gridDirectMapping.Visibility = Visibility.Visible;

        // Find the action of the selected source entity
        var sourceActionForDirectMapping = _sourceMdl?.Actions?.FirstOrDefault(a =>
            a.Name == cboSourceEntity.Text);

        cboDirectSourceField.NetContext = GetNetInterpreter(sourceActionForDirectMapping)?.Context;
        cboDirectSourceField.GetPathWithoutDefault = true;

        _directMappingHandler = (s, e) => UpdateDirectMapping(mapping);
        cboDirectSourceField.SelectedItemChanged += _directMappingHandler;

        // Only the first source column is shown; editing replaces the array with a single element.
        cboDirectSourceField.SelectedItemText = (mapping?.SourceColumn?.Count() > 0) ? mapping.SourceColumn[0] : null;
    }

    private void UpdateDirectMapping(EntityMapping mapping)
    {
        if (mapping != null)
        {
            // Any pick writes a one-element array, which drops other columns set earlier by MCP or
            // an expression.
            mapping.SourceColumn = new[] { cboDirectSourceField.SelectedItemText };
        }
    }

    #endregion

    #region Lookup Mapping Methods

    /// <summary>
    /// Offers every non-date target entity as a lookup entity. The current lookup values are
    /// restored before the entity handler is attached, so restoring them does not clear the lookup.
    /// </summary>
    private void ShowLookupMappingControls(EntityMapping mapping)
    {
        gridLookupMapping.Visibility = Visibility.Visible;
        cboLookupEntity.Items.Clear();
        cboLookupOutputField.Items.Clear();
        gridLookupFieldMappings.ItemsSource = null;
        cboLookupEntity.DisplayMemberPath = "Name";
        cboLookupEntity.SelectedValuePath = "Name";

        if (_targetMdl?.Actions != null)
        {
            foreach (var action in _targetMdl.Entities.Where(e => e.ItemData is not DataModelItemDataDateDimension))
            {
                cboLookupEntity.Items.Add(action);
            }
        }


        // Items are actions and the selected value path is Name, so the selection is matched by
        // entity name.
        cboLookupEntity.SelectedValue = mapping.Lookup?.LookupEntity;

        if (cboLookupEntity.SelectedItem != null)
        {
            PopulateLookupControl(cboLookupEntity.SelectedItem as FlowDocumentItemAction, mapping.Lookup);
            cboLookupOutputField.SelectedItem = mapping.Lookup?.LookupOutputField;
        }

        _lookupEntityHandler = (s, e) => UpdateLookupEntity(mapping);
        cboLookupEntity.SelectionChanged += _lookupEntityHandler;
    }

    /// <summary>
    /// Choosing another lookup entity resets the output field and the input mappings, because they
    /// referred to the previous entity. A Lookup object is created when there is none.
    /// </summary>
    private void UpdateLookupEntity(EntityMapping mapping)
    {
        if (mapping != null)
        {
            var selectedItem = cboLookupEntity.SelectedItem as FlowDocumentItemAction;
            if (selectedItem != null)
            {
                if (mapping.Lookup == null)
                {
                    mapping.Lookup = new MapLookup();
                }

                mapping.Lookup.LookupOutputField = string.Empty; // Clear output 

                if (mapping.Lookup.InputMappings != null)
                {
                    mapping.Lookup.InputMappings.Clear();
                }
                else
                {
                    mapping.Lookup.InputMappings = new ObservableCollection<LookupInputMapping>();
                }

                mapping.Lookup.LookupEntity = selectedItem.Name;
                PopulateLookupControl(selectedItem, mapping.Lookup);
            }
        }
    }

    /// <summary>
    /// Fills the output field choices and the input mapping grid from the lookup entity's fields.
    /// The lookup's InputMappings collection is bound directly, so grid edits change the mapping
    /// itself.
    /// </summary>
    private void PopulateLookupControl(FlowDocumentItemAction selectedAction, MapLookup lookup)
    {
        cboLookupOutputField.Items.Clear();
        cboLookupOutputField.DisplayMemberPath = "Name";
        var metaFields = new List<string>();
        if (selectedAction?.OutboundMeta!= null)
        {
            foreach (IMetaElement element in selectedAction.OutboundMeta.Elements)
            {
                cboLookupOutputField.Items.Add(element);
                metaFields.Add(element.Name);
            }

            cboLookupOutputField.Text = lookup.LookupOutputField;
            if (_lookupOutputFieldHandler != null)
            {
                cboLookupOutputField.SelectionChanged -= _lookupOutputFieldHandler;
            }
            // Writes the name of the selected element to the lookup. A removed handler is tracked
            // so HideAllMappingGrids can detach it.
            _lookupOutputFieldHandler = (s, e) =>
            {
                var selectedElement = cboLookupOutputField.SelectedItem as IMetaElement;
                if (selectedElement != null)
                {
                    lookup.LookupOutputField = selectedElement.Name;
                }
            };

            cboLookupOutputField.SelectionChanged += _lookupOutputFieldHandler;
        }

        if (lookup?.InputMappings == null)
        {
            lookup.InputMappings = new ObservableCollection<LookupInputMapping>();
        }

        BuildLookupGrid(metaFields);
        gridLookupFieldMappings.ItemsSource = lookup?.InputMappings;
    }

    #endregion

    #region Expression Mapping Methods

    private void ShowExpressionMappingControls(EntityMapping mapping)
    {
        gridExpressionMapping.Visibility = Visibility.Visible;

        // Find the action of the selected source entity
        var sourceActionForExpressionMapping = _sourceMdl?.Actions?.FirstOrDefault(e =>
            e.Name == cboSourceEntity.Text);
        expressionMap.Interpreter = GetNetInterpreter(sourceActionForExpressionMapping);

        expressionMap.Text = mapping.Expression;

        _expressionMappingHandler = (s, e) => ExpressionMap_ExpressionChanged(mapping);
        expressionMap.ExpressionChanged += _expressionMappingHandler;
    }


    /// <summary>
    /// Stores the text and recomputes SourceColumn from the interpreter's dependencies. An empty
    /// expression clears SourceColumn. While the expression fails to parse, the last good
    /// SourceColumn stays.
    /// </summary>
    private void ExpressionMap_ExpressionChanged(EntityMapping mapping)
    {
        if (mapping != null)
        {
            mapping.Expression = expressionMap.Text;
            
            // Extract and store field dependencies in Expression mapping source field
            if (string.IsNullOrEmpty(mapping.Expression))
            {
                mapping.SourceColumn = null;
                return;
            }

            try
            {
                // Use the same interpreter that was configured for syntax highlighting
                var dependencies = _currentInterpreter.GetDependencies(mapping.Expression);
                mapping.SourceColumn = GetColumnListWithoutDefault(dependencies);
            }
            catch (Exception)
            {
                // Silently ignore interpreter errors during typing
            }
        }
    }

    #endregion

    #region Entity Mapping Logic

    private string[] GetColumnListWithoutDefault(DependencyList dependencies)
    {
        var columnList = new List<string>();

        foreach (var dependency in dependencies.ToList())
        {
            // Drops everything up to the first dot. For example, "Orders.Qty" becomes "Qty" and
            // "A.B.C" becomes "B.C". A name with no dot is kept whole, because IndexOf returns -1.
            var columnName = dependency.ToString().Substring(dependency.ToString().IndexOf(".") + 1);
            columnList.Add(columnName);
        }

        return columnList.ToArray();
    }

    /// <summary>
    /// Gets the source/target entity pairs of all mapping groups that have both entities set
    /// </summary>
    private EntityMap[] GetAllEntityMappings()
    {
        if (Document?.EntityMappingGroups == null || !Document.EntityMappingGroups.Any())
        {
            return null;
        }

        return Document.EntityMappingGroups
            .Where(g => !string.IsNullOrEmpty(g.SourceEntity) && !string.IsNullOrEmpty(g.TargetEntity))
            .Select(g => new EntityMap
            {
                SourceEntity = g.SourceEntity,
                TargetEntity = g.TargetEntity
            })
            .ToArray();
    }

    /// <summary>
    /// Checks whether any mapping group holds a mapping made by the user
    /// </summary>
    private bool HasAnyUserMappings()
    {
        if (Document?.EntityMappingGroups == null)
        {
            return false;
        }

        foreach (var mappingGroup in Document.EntityMappingGroups)
        {
            if (mappingGroup?.EntityMappings != null && mappingGroup.EntityMappings.Any(IsUserMapping))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A mapping is a user mapping when it carries an expression, lookup inputs or source columns
    /// </summary>
    private bool IsUserMapping(EntityMapping mapping)
    {
        if (mapping == null)
        {
            return false;
        }

        if (string.Equals(mapping.MappingType, MappingType.SystemColumn.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        if (string.Equals(mapping.MappingType, MappingType.Expression.ToString(), StringComparison.OrdinalIgnoreCase) &&
            !string.IsNullOrWhiteSpace(mapping.Expression))
        {
            return true;
        }

        if (string.Equals(mapping.MappingType, MappingType.Lookup.ToString(), StringComparison.OrdinalIgnoreCase) &&
            mapping.Lookup?.InputMappings != null && mapping.Lookup.InputMappings.Count > 0)
        {
            return true;
        }

        return mapping.SourceColumn != null && mapping.SourceColumn.Any(sc => !string.IsNullOrWhiteSpace(sc));
    }

    #endregion

    private DataModelMappingDocument Document => CurrentInstance as DataModelMappingDocument;

    // Get mapping groups for MCP, optionally only those of one target entity
    public ObservableCollection<EntityMappingGroup> GetEntityMappingGroups(string entityName = null)
    {
        if (Document == null)
        {
            return null;
        }

        // Return specific entity mappings if requested, or all mappings
        return string.IsNullOrEmpty(entityName)
            ? Document.EntityMappingGroups
            : new ObservableCollection<EntityMappingGroup>(Document.EntityMappingGroups.Where(g => g.TargetEntity == entityName));
    }

    private NetInterpreter _currentInterpreter;
    private bool _isSettingSourceEntityProgrammatically;
    private EntityMapping _currentSelectedMapping;
    private const string SOURCE_FIELD = "Map";
    private const string TARGET_FIELD = "Target Field";
    private const string MAPPING_TYPE = "Mapping Type";
    private DataModelDocument _sourceMdl;
    private DataModelDocument _targetMdl;
    private EntityMappingGroup _currentMappingGroup;

    // Track event handlers for cleanup
    private EventHandler _directMappingHandler;
    private EventHandler _expressionMappingHandler;
    private SelectionChangedEventHandler _lookupEntityHandler;
    private SelectionChangedEventHandler _lookupOutputFieldHandler;
    private DispatcherTimer _sourcePathDebounceTimer;
    private DispatcherTimer _targetPathDebounceTimer;
    private string _pendingSourcePath;
    private string _pendingTargetPath;
}
