/*
 * Builds the project files for syncing a data model. These are a source SQL script of CDC tables
 * and triggers for trigger-table entities, a target create-table script, and a workflow that runs
 * one dataflow per entity, linked in dependency order. GenerateAsync fixes the sequence: the
 * parameter file is loaded or created first, then the scripts and the workflow are produced, and
 * the parameter file is saved last. Scripts are written under the temp path and handed to the
 * shared context, which adds them to the project folders. The context's file-replace prompts are
 * forwarded to this class's ShowConfirmation event.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using IndirectWorkflow = Selmerel.Transfer.Workflow.WorkflowDocument2;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Selmerel.Transfer;

public class DataModelSyncGenerator
{
	/// <summary>
	/// Raised through the context when a generated file would replace an existing one in the given
	/// folder.
	/// </summary>
	public delegate ReplaceFileDialogResult FileReplaceConfirmation(string fileName, string folderName);

	public event FileReplaceConfirmation ShowConfirmation;

	private const string STR_DataflowFolder = "Dataflows";
	private const string STR_WorkflowFolder = "Workflows";
	private const string STR_SourceSchema = "Source SQL Scripts";
	private const string STR_TargetSchema = "Target SQL Scripts";
	private readonly DataModelSyncGeneratorContext _context;
	private readonly IDbDataModel _dataModel;
	private readonly DataModelSyncSetting _settings;
	private readonly Action<string> _updateProgress;

	/// <summary>
	/// Looked up by entity name in GenerateWorkflowAsync to give each RunDataflow job its file
	/// path.
	/// </summary>
	private readonly Dictionary<string, string> _entityDataflows = new();

	/// <summary>
	/// The progress callback defaults to a no-op, so the generation steps call it without null
	/// checks.
	/// </summary>
	public DataModelSyncGenerator(DataModelSyncSetting settings)
	{
		_settings = settings;
		_dataModel = settings.DestinationDataModel;
		_context = new DataModelSyncGeneratorContext(settings);
		_updateProgress = _ => { };
		// The lambda reads ShowConfirmation only when the context raises its event, so handlers
		// attached after construction are still reached.
		_context.ShowConfirmation += (fileName, folderName) => ShowConfirmation(fileName, folderName);
	}

	public DataModelSyncGenerator(DataModelSyncSetting settings, Action<string> updateUICallBack)
	{
		_settings = settings;
		_dataModel = settings.DestinationDataModel;
		_context = new DataModelSyncGeneratorContext(settings);
		_updateProgress = updateUICallBack;
		_context.ShowConfirmation += (fileName, folderName) => ShowConfirmation(fileName, folderName);
	}

	/// <summary>
	/// The parameter file must be loaded before the workflow step adds parameters to it, and saved
	/// after that step so those additions are kept. The target script path is passed on as a bare
	/// file name, or as null when no script was made.
	/// </summary>
	public async Task GenerateAsync()
	{
		_updateProgress(Localizable.Strings.CreatingParameterFile);
		_context.LoadOrCreateParameterFile();

		GenerateSourceCdcObjects();
		var targetSchemaName = GenerateTargetSchema();

		await GenerateWorkflowAsync(string.IsNullOrEmpty(targetSchemaName) ? null : Path.GetFileNameWithoutExtension(targetSchemaName));
		_context.SaveParameterFile();
	}

	private void GenerateSourceCdcObjects()
	{
		_updateProgress(Localizable.Strings.CreatingCDCTableScripts);

		// No source script is created when no entity uses trigger-table sync.
		if (!_settings.Entities.Any(o => o.SyncType == DataModelEntitySyncSourceType.TriggerTable))
		{
			return;
		}

		var fileName = GenerateSourceCdcTempFile();
		var tempPath = FilePath.Combine(TempFileManager.GetTempPath(), fileName);

		// All trigger-table entities share one script file. Each entity contributes its CDC table
		// statements followed by its triggers.
		using (var stream = CPFileStream.CreateWrite(tempPath))
		using (var writer = new StreamWriter(stream))
		{
			foreach (var entity in _settings.Entities.Where(o => o.SyncType == DataModelEntitySyncSourceType.TriggerTable))
			{
				GenerateCdcTable(entity, writer);
				GenerateCdcTrigger(entity, writer);
			}
		}

		_context.AddFileToProject(STR_SourceSchema, tempPath);
	}

	/// <summary>
	/// For a settings Name of "Sales.dms" this gives "Sales_SourceSchema.sql"; the other file names
	/// are built the same way.
	/// </summary>
	private string GenerateSourceCdcTempFile()
	{
		return $"{Path.GetFileNameWithoutExtension(_settings.Name)}_SourceSchema.sql";
	}

	/// <summary>
	/// Rebuilds the same CDC table definition as GenerateCdcTable from the destination meta
	/// object's primary key elements, so the triggers target that table. The factory picks the
	/// generator from the options. Each script is ended with ";" and followed by a blank line.
	/// </summary>
	private void GenerateCdcTrigger(DataModelEntitySync entity, TextWriter writer)
	{
		var table = _settings.SourceDataModel.TableInfos.FirstOrDefault(item => item.Name == entity.SourceEntity);

		var options = new CdcTriggerOptions
		{
			DbInfo = _settings.SourceDataModel.DbInfo,
			CdcTable =
				new CdcTableGenerator(_settings.SourceDataModel.DbInfo, table,
						_dataModel.MetaObjects[entity.Name].PrimaryKeyElements)
					.BuildTable(),
			ChangeTypes = entity.TriggerActions,
			DataTable = table
		};

		var triggerGenerator = TriggerGeneratorFactory.Create(options);

		var scripts = triggerGenerator.Generate(true);

		foreach (var script in scripts)
		{
			writer.WriteLine("" + script + ";");
			writer.WriteLine();
		}
	}

	private void GenerateCdcTable(DataModelEntitySync entity, TextWriter writer)
	{
		var table = _settings.SourceDataModel.TableInfos.FirstOrDefault(item => item.Name == entity.SourceEntity);

		var cdcTableGenerator = new CdcTableGenerator(_settings.SourceDataModel.DbInfo, table,
			_dataModel.MetaObjects[entity.Name].PrimaryKeyElements);
		// Unlike the triggers, these statements are rendered through the source DbInfo and written
		// one per line with no added separator.
		var scripts = cdcTableGenerator.GetCreateScript(true);

		foreach (var script in scripts)
		{
			writer.WriteLine(_settings.SourceDataModel.DbInfo.GenerateSql(script));
		}
	}

	private string GenerateTargetSchema()
	{
		// Returns null when create-table output is turned off or there is no destination model. In
		// that case GenerateAsync passes null on to the workflow step.
		if (!_settings.TargetSchemaOptions.GenerateCreateTable || _dataModel == null)
		{
			return null;
		}

		_updateProgress(Localizable.Strings.CreatingDestinationSchema);
		var targetSchemaFileName = GenerateTargetSchemaFileName();
		var path = FilePath.Combine(TempFileManager.GetTempPath(), targetSchemaFileName);

		var dataModelSchemaGenerator = new DataModelSchemaGenerator((DataModelDocumentBase)_dataModel, path);

		var typesToGenerate = new List<string>();

		foreach (var tableInfo in _settings.DestinationDataModel?.TableInfos)
		{
			if (tableInfo.DimensionType == DimensionType.LookupTable ||
			    tableInfo.DimensionType == DimensionType.Composite)
			{
				typesToGenerate.Add(tableInfo.Name);
			}
		}

		// Entity names are added after the lookup and composite table names, so a name in both
		// groups appears twice in the list.
		typesToGenerate.AddRange(_settings.Entities.Select(item => item.Name));

		var generatedKeyFields = dataModelSchemaGenerator.GenerateCreateToFile(typesToGenerate);

		// When the generator returns false, the temp file is deleted instead of being added to the
		// project.
		if (generatedKeyFields)
		{
			_context.AddFileToProject(STR_TargetSchema, path);
		}
		else
		{
			FilePath.DeleteFile(path);
		}

		return path;
	}

	private string GenerateTargetSchemaFileName()
	{
		return $"{Path.GetFileNameWithoutExtension(_settings.Name)}_TargetSchema.sql";
	}

	private void CreateAndAddDataflow(DataModelEntitySync entity)
	{
	}

	private async Task GenerateWorkflowAsync(string targetSchemaName = null)
	{
		var document = ReadWorkflowTemplate();

		var wfName = BuildWorkflowName(targetSchemaName);

		var builder = new DataModelDocumentDependencyListBuilder(_dataModel);
		// Contains is a substring match on ActionName, so an entity named "Order" also matches a
		// table action named "OrderLine".
		var dependencies = builder.BuildDependencies(_settings.Entities
			.Where(o => _dataModel.TableInfos.Any(t => t.ActionName.Contains(o.Name)))
			.Select(item => item.Name))
			.Where(item => CanGenerate(item.Key));

		// The first pass adds one pushdown RunDataflow action per entity. It runs before any links
		// are made, so every link endpoint already exists.
		foreach (var dependencyPair in dependencies)
		{
			var currentEntity = _settings.Entities[dependencyPair.Key];

			CreateAndAddDataflow(currentEntity);

			var dfName = _entityDataflows[dependencyPair.Key];

			var action = new FlowDocumentItemAction("RunDataflow", dependencyPair.Key);

			var jobData = (WorkflowItemDataStartDataflowJobBase)action.ItemData;

			jobData.FilePath = dfName;
			jobData.IsPushdown = true;

			action.NodeBounds = new NodeBoundsInfo();

			document.Actions.Add(action);

			// This is awaited once for every action added, with the whole document each time.
			await _context.AddParametersAndSharedConnectionAsync(document);
		}

		_updateProgress(string.Format(Localizable.Strings.GeneratingWorkflow, wfName));

		foreach (var dependencyPair in dependencies)
		{
			var dependency = dependencyPair.Value;

			// A dependency that fails CanGenerate has no action, so it is left out of the links
			// instead of producing a dangling DataJump.
			document.Links.AddRange(dependency.DependsOn
				.Where(CanGenerate)
				.Select(dependsOn =>
					new FlowDocumentItemLink(dependsOn, dependencyPair.Key, FlowDocumentLinkType.DataJump)));
		}

		// Hacky way to pass auto-layout info to the document.
		document.AutoLayoutOnNextLoad = true;

		_context.AddToProject(STR_WorkflowFolder, wfName, document);
	}

	private string BuildWorkflowName(string targetSchemaName = null)
	{
		return $"{Path.GetFileNameWithoutExtension(_settings.Name)}_Workflow.wfs";
	}

	/// <summary>
	/// Returns false for an unknown entity, for an entity with no map that has a non-blank Source,
	/// and for one whose destination table is a lookup or composite table.
	/// </summary>
	public bool CanGenerate(string entityName)
	{
		if (!_settings.Entities.TryGet(entityName, out var entity))
		{
			return false;
		}
			
		if (entity.Maps.Count(item => !string.IsNullOrWhiteSpace(item.Source)) == 0)
		{
			return false;
		}
			
		return !IsDateOrTimeDimension(entity);
	}
		
	private bool IsDateOrTimeDimension(DataModelEntitySync entity)
	{
		// The first test uses a substring match, but the DimensionType is read from the table
		// whose ActionName equals the entity name exactly. A substring-only match therefore yields
		// null, and the method returns false.
		if (_settings?.DestinationDataModel is not { } ||
		    !_settings.DestinationDataModel.TableInfos.Any(o => o.ActionName.Contains(entity.Name)))
		{
			return false;
		}

		var actionName = _settings.DestinationDataModel.TableInfos.FirstOrDefault(o => (o.ActionName == entity.Name))?.DimensionType;

		return actionName is DimensionType.LookupTable or DimensionType.Composite;
	}

	/// <summary>
	/// Loads the workflow template embedded in this assembly as a WorkflowDocument2. A missing
	/// resource raises TransferException instead of reaching the reader with a null stream.
	/// </summary>
	private static WorkflowDocumentBase ReadWorkflowTemplate()
	{
		using var stream = Assembly.GetExecutingAssembly()
			.GetManifestResourceStream(
				"Selmerel.DataTransfer.Dataflow_and_Workflow.Data_Model.Sync_and_Load.TemplateWorkflow.Wfs");
		using var reader = new StreamReader(stream ?? throw new TransferException(Localizable.Messages.DatabaseInformationIsEitherNotProvidedOrIncomplete_SystemCannotConnectToDatabaseServer.Text, null));
		var document = new WorkflowPersister(typeof(IndirectWorkflow)).LoadXml(reader, null);
		return document;
	}
}
