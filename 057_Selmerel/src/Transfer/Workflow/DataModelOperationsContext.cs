/*
 * Holds the parameters for a data model operation and controls how the parameter editor shows
 * them. The operations are reverse engineering from a database connection, a union of two data
 * models, and building a consolidation model. Action decides which properties SetPropertyVisible
 * shows, and Verify reports errors and warnings for that action. DataModelFilePath and
 * SourceDataModelFilePath both read the inherited _dataModelFilePath field and both write through
 * SetDataModelPath, so they are two views of one value. For the second model of a union,
 * SetItemSource loads the document on demand and caches it in UnionDataModel, which then feeds the
 * view and entity dropdowns.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using static Selmerel.Transfer.Workflow.SurrogateKeyType;
using static Selmerel.Transfer.Workflow.DataModelAction;

namespace Selmerel.Transfer.Workflow;

[ParameterContainer(DisplayLabel = "General", DisplayIndex = 7, IsExpanded = true)]
public class DataModelOperationsContext : DataModelOperationsContextBase
{
    /// <summary>
    /// Each property's Category picks one of these labels, which group properties under headings in
    /// the parameter editor.
    /// </summary>
    private const string UnionIntoOptionsLabel = "Union Into";
    private const string UnionFromOptionsLabel = "Union From";
    private const string SourceOptionsLabel = "Source";
    private const string JsonOptionsLabel = "Json Source";
    [ParameterizeFilePath(FileTypesAllowed = new[]{FileType.Json}, ParameterLabel = "Json File Path", Description = "Select the Json file to reverse engineer", Category = JsonOptionsLabel, Required = true, DisplayIndex = 76)]
    private const string ConsolidationOptionsLabel = "Consolidation Model Builder Options";
    private const string TargetOptionsLabel = "Target";


    /// <summary>
    /// Both return false, leaving the per-action requirements to the checks in Verify below.
    /// </summary>
    protected override bool RequiresDataModelFilePath => false;
    protected override bool RequiresDatabaseConnectionName => false;

    public FileSourceInfo FileSourceInfo { get; set; } = new FileSourceInfo();

    /// <summary>
    /// XmlIgnore keeps the loaded union document out of the saved XML. It is a cache, filled by
    /// LoadUnionDataModel and compared against UnionFromDataModelFilePath to detect a changed path.
    /// </summary>
    [XmlIgnore] public DataModelDocument? UnionDataModel { get; set; }


	[Parameterize(DisplayIndex = 15)]
	public DataModelAction Action { get; set; }
	
	[ParameterizeFilePath(FileTypesAllowed = new[]{FileType.DataModelView}, ParameterLabel = "Data Model Path", Description = "BaseDataModelPathDescription", Category = UnionIntoOptionsLabel, DisplayIndex = 23)]
	public override FilePath DataModelFilePath
	{ 
		get => _dataModelFilePath;
		set => SetDataModelPath(value);
	}

	[Parameterize(ValueType = ParameterValueType.DataModelView, ParameterLabel = "Data Model View", Description = "BaseDataModelViewDescription", Category = UnionIntoOptionsLabel, DisplayIndex = 31)]
	public override string DataModelViewName { get; set; } = string.Empty;

	[Parameterize(ValueType = ParameterValueType.Entity, ParameterLabel = "Entity Names", Description = "BaseEntityNameDescription", Category = UnionIntoOptionsLabel, DisplayIndex = 35)]
	public override string EntityNames { get; set; } = string.Empty;

	[ParameterizeFilePath(FileTypesAllowed = new[]{FileType.DataModelView}, ParameterLabel = "Data Model Path", Category = UnionFromOptionsLabel, DisplayIndex = 45)]
	public FilePath UnionFromDataModelFilePath { get; set; } = new ();
	
	[Parameterize(ValueType = ParameterValueType.DataModelView, ParameterLabel = "Data Model View", Description = "BaseDataModelViewDescription", Category = UnionFromOptionsLabel, DisplayIndex = 48)]
	public string UnionFromDataModelViewName { get; set; } = string.Empty;

	[Parameterize(ValueType = ParameterValueType.Entity, ParameterLabel = "Entity Names", Description = "BaseEntityNameDescription", Category = UnionFromOptionsLabel, DisplayIndex = 52)]
	public string UnionFromEntityNames { get; set; } = string.Empty;

	/// <summary>
	/// Writes go through SetDataModelPath just as DataModelFilePath's do, so setting either
	/// property changes what both return.
	/// </summary>
	[ParameterizeFilePath(FileTypesAllowed = new[]{FileType.DataModelView}, ParameterLabel = "Source Data Model Path", Description = "BaseDataModelPathDescription", Category = SourceOptionsLabel, DisplayIndex = 62)]
	public FilePath SourceDataModelFilePath
	{ 
		get => _dataModelFilePath;
		set => SetDataModelPath(value);
	}

	[Parameterize(ValueType = ParameterValueType.Dropdown, Category = ConsolidationOptionsLabel, DisplayIndex = 89)]
	public DataType SourceSystemIdDataType { get; set; } = DataType.String;
	
	[Parameterize(Category = ConsolidationOptionsLabel, DisplayIndex = 92)]
	public string SourceSystemIdName { get; set; } = "SourceSystemId";

	public int SourceSystemIdLength { get; set; } = 50;

	/// <summary>
	/// AddSurrogateKey controls whether SurrogateKeySuffix and SurrogateKeyType can be edited,
	/// through SetPropertyEnabled.
	/// </summary>
	public bool AddSurrogateKey { get; set; } = true;
	
	public string SurrogateKeySuffix { get; set; } = "SKey"; 
	public string SurrogateChildKeySuffix { get; set; } = "SChildKey"; 
	
	public SurrogateKeyType SurrogateKeyType { get; set; }
	
	[Parameterize(Category = ConsolidationOptionsLabel, DisplayIndex = 98)]
	public bool PreserveForeignKeysFromSource { get; set; } = true;
	
	/// <summary>
	/// Required in the editor, and shown only for ReverseEngineer by SetPropertyVisible.
	/// </summary>
	[Parameterize(ValueType = ParameterValueType.Database, Required = true, ParameterLabel = "Source Database Connection", Description = "BaseDatabaseDescription", Category = TargetOptionsLabel, DisplayIndex = 106)]
	public override string DatabaseConnectionName { get; set; } = string.Empty;

	/// <summary>
	/// Parses TableNames on every read. The string is split on ItemSeparators with blank entries
	/// dropped and the rest trimmed, and each name goes through TableInfo.CreateFromFullName. If
	/// comma is a separator, "dbo.A, ,dbo.B" gives two TableInfo values. A blank TableNames gives
	/// an empty array, never null. The property is not serialized because it is derived from
	/// TableNames.
	/// </summary>
	[XmlIgnore]
	public TableInfo[] Tables
	{
		get
		{
			if (string.IsNullOrWhiteSpace(TableNames))
			{
				return Array.Empty<TableInfo>();
			}

			var tables = TableNames.Split(ItemSeparators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			return tables.Select(tableName => TableInfo.CreateFromFullName(tableName)).ToArray();
		}
	}

	[Parameterize(ValueType = ParameterValueType.Entity, ParameterLabel = "Table Names", Description = "BaseTableNameDescription", Category = TargetOptionsLabel, DisplayIndex = 111)]
	public override string TableNames { get; set; } = string.Empty;

	/// <summary>
	/// Shown for all three actions, and Verify raises an error whenever it is blank, whatever the
	/// action.
	/// </summary>
	[ParameterizeFilePath(FileTypesAllowed = new[]{FileType.DataModelView}, Required = true, Category = TargetOptionsLabel, DisplayIndex = 115)]
	public FilePath OutputDataModelFilePath { get; set; } = new ();
	
	public int MaxErrorCount { get; set; } = 5;
	
	public override void SetPropertyEnabled(IParameterEnableStateSetter editor)
	{
		base.SetPropertyEnabled(editor);
		editor.SetEnabled(() => SurrogateKeySuffix, AddSurrogateKey);
		editor.SetEnabled(() => SurrogateKeyType, AddSurrogateKey);
		// Action is locked while a data model document is open.
		editor.SetEnabled(() => Action, !IsDataModelDocumentOpened);
    }

	public override void SetPropertyVisible(IParameterVisibilityStateSetter editor)
	{
		base.SetPropertyVisible(editor);
		// Each group of SetVisibility calls below ties a set of properties to one action.
		var reverseEngineerAction = Action == ReverseEngineer;
		var unionOfDataModelsAction = Action == UnionOfDataModels;
		var consolidateDataModelsAction = Action == DataModelConsolidation;
		
		editor.SetVisibility(() => DataModelFilePath, consolidateDataModelsAction);
		editor.SetVisibility(() => OutputDataModelFilePath, reverseEngineerAction || unionOfDataModelsAction || consolidateDataModelsAction);
		editor.SetVisibility(() => DatabaseConnectionName, reverseEngineerAction);
		editor.SetVisibility(() => TableNames, reverseEngineerAction);
		
		editor.SetVisibility(() => DataModelFilePath, unionOfDataModelsAction);
		editor.SetVisibility(() => DataModelViewName, unionOfDataModelsAction);
		editor.SetVisibility(() => EntityNames, unionOfDataModelsAction);
		editor.SetVisibility(() => UnionFromEntityNames, unionOfDataModelsAction);
		editor.SetVisibility(() => UnionFromDataModelFilePath, unionOfDataModelsAction);
		editor.SetVisibility(() => UnionFromDataModelViewName, unionOfDataModelsAction);
		
		editor.SetVisibility(() => PreserveForeignKeysFromSource, consolidateDataModelsAction);
		editor.SetVisibility(() => SourceSystemIdName, consolidateDataModelsAction);
		editor.SetVisibility(() => SourceSystemIdDataType, consolidateDataModelsAction);
		editor.SetVisibility(() => SourceDataModelFilePath, consolidateDataModelsAction);
	}

	public override void SetItemSource(IParameterItemsSourceStateSetter editor, ParameterPropertyInfo parameter)
	{
        base.SetItemSource(editor, parameter);

		// The cached union model is reloaded only while one of its dependent dropdowns is being
		// filled and the cached model's Name no longer matches the selected path. The load runs
		// with no runtime context.
		if (IsEditingUnionDataModel(parameter) && IsUnionDataModelChanged())
		{
			LoadUnionDataModel(null);
		}

		// With no union model loaded, for example because UnionFromDataModelFilePath is blank,
		// nothing is added after the base call.
		if (UnionDataModel == null)
		{
			return;
		}

        switch (parameter.Name)
        {
            case nameof(UnionFromDataModelViewName):
                editor.SetItemSource(() => UnionFromDataModelViewName, UnionDataModel.GetAllViews().Select(view => view.ViewName));
                break;
            case nameof(UnionFromEntityNames):
                // Entity choices come from the view currently selected in
                // UnionFromDataModelViewName and are sorted by name.
                editor.SetItemSource(() => UnionFromEntityNames, UnionDataModel.GetEntitiesForView(UnionFromDataModelViewName).Select(actionName => new SimpleSelectableItem(actionName.Name)).OrderBy(item => item.Name));
                break;
        }
    }

	/// <summary>
	/// A blank path returns early and leaves both the cache and the selected view unchanged.
	/// Otherwise the loaded document replaces the cache, and its ViewName becomes the selected
	/// union view, or an empty string if the load returned null.
	/// </summary>
	private void LoadUnionDataModel(IFlowRuntimeContext? context)
	{
		string? dataModelPath = UnionFromDataModelFilePath?.UncPath;
		if (string.IsNullOrWhiteSpace(dataModelPath))
		{
			return;
		}

		UnionDataModel = LoadDataModel(dataModelPath, context);
		UnionFromDataModelViewName = UnionDataModel?.ViewName ?? string.Empty;
	}

	private bool IsUnionDataModelChanged()
	{
		// Works with nulls on both sides. With no model loaded and a path set, null differs from
		// the path and the first load is triggered. With no model and no path, null equals null
		// and nothing is loaded.
		return UnionDataModel?.Name != UnionFromDataModelFilePath?.Path;
    }
    
	private bool IsEditingUnionDataModel(ParameterPropertyInfo parameter)
	{
		return parameter.Name is nameof(UnionFromDataModelViewName) or nameof(UnionFromEntityNames);
    }

	/// <summary>
	/// Runs the base checks first, then adds errors for missing required paths and warnings for
	/// inputs the chosen action does not use.
	/// </summary>
	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);
		if (string.IsNullOrWhiteSpace(OutputDataModelFilePath?.UncPath))
		{
			verifier.AddError(nameof(OutputDataModelFilePath), "OutputDataModelFilePath is required.");
		}

		// Union and consolidation both need the model path to be set.
		if (Action is UnionOfDataModels or DataModelConsolidation && string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath))
		{
			verifier.AddError(nameof(OutputDataModelFilePath), "DataModelFilePath is required when Action is SyncEntities or UnionWithExistingModel or BuildModelForConsolidation.");
		}

		if (!string.IsNullOrWhiteSpace(TableNames))
		{
			verifier.AddWarning(nameof(TableNames), "Table names will be ignored for this action.");
		}
		
		if (Action == ReverseEngineer && !string.IsNullOrWhiteSpace(EntityNames))
		{
			verifier.AddWarning(nameof(EntityNames), "Entity names will be ignored for this action.");
		}

		// Entity names are checked against DataModel. If it is null, a load from DataModelFilePath
		// is tried first. If DataModel is still null after that, the conditional check yields null
		// rather than false, so no warnings are raised.
		if (!string.IsNullOrWhiteSpace(EntityNames))
		{
			var entities = EntityNames.Split(ItemSeparators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
			if (DataModel == null)
			{
				if(!string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath))
					LoadDataModel(DataModelFilePath.UncPath, verifier.Host, verifier?.Job.Archive, verifier.DocumentContext);
			}

			foreach (string entity in entities)
			{
				if (DataModel?.Actions.Contains(entity) == false)
				{
					verifier.AddWarning(nameof(EntityNames), "Entity '{0}' does not exist in the data model.", entity);
				}
			}
		}

		// Consolidation does not use a view name, so a set value only draws a warning.
		if (!string.IsNullOrWhiteSpace(DataModelViewName) && Action == DataModelConsolidation)
		{
			verifier.AddWarning(nameof(DataModelViewName), "DataModelViewName will be ignored for this action.");
		}

		// ReverseEngineer produces a new model, so a set DataModelFilePath only draws a warning,
		// as does a view name below.
		if (!string.IsNullOrWhiteSpace(DataModelFilePath?.UncPath) && Action == ReverseEngineer)
		{
			verifier.AddWarning(nameof(OutputDataModelFilePath), "This action creates a new data model. DataModelFilePath will be ignored for this action.");
		}

		if (Action == ReverseEngineer && !string.IsNullOrWhiteSpace(DataModelViewName))
		{
			verifier.AddWarning(nameof(DataModelViewName), "DataModelViewName will be ignored for this action.");
		}
		
		// A union also needs the path of the second model it takes data from.
		if (Action == UnionOfDataModels)
		{
			if (string.IsNullOrWhiteSpace(UnionFromDataModelFilePath?.UncPath))
			{
				verifier.AddError("SecondDataModelFilePath", "SecondDataModelFilePath is required when Action is UnionWithExistingModel.");
			}
		}		
	}
}
