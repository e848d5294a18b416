/*
 * Builds and removes the cached-entity dataflows and scheduled jobs of one virtual data model.
 * Build() picks the model's dataflow actions whose cache info is active and schedulable, then
 * lazily runs Build(entityName) for each. Build(entityName) creates the caching dataflow, loads
 * the entity's schedule, builds a job, points the dataflow's name at the job's file path, converts
 * its paths to client form and writes it to disk. The delete methods open their own connection
 * only when database info is available and otherwise do nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Data;

namespace Selmerel.Transfer.Server;

internal class VirtualDataModelEntityCacheScheduleBuilder
{
	private const string STR_VirtualModelDirectory = "VirtualModel";

	private const string STR_CachingSubdirectory = "Caching";

	internal const string STR_CdcSubdirectory = "cdc";

	internal const string STR_Flows = "Flows";

	private readonly string DbName;

	private readonly IServerComponentHost Host;

	private readonly VirtualDataModelInfo ModelInfo;

	private readonly DataModelDocumentVirtual Model;

	private readonly DatabaseInfo TestRepositoryDbInfo;

	/// <summary>
	/// Uses TestRepositoryDbInfo when it is set, otherwise the host's database.
	/// </summary>
	private DatabaseInfo DbInfo => TestRepositoryDbInfo ?? Host.DbInfo;

	public VirtualDataModelEntityCacheScheduleBuilder(IServerComponentHost host, VirtualDataModelInfo info, DataModelDocumentVirtual model)
	{
		Model = model;
		DbName = info.Name;
		ModelInfo = info;
		Host = host;
	}

	public void DeleteJobSchedules()
	{
		if (DbInfo != null)
		{
			using IDbConnection connection = DbInfo.CreateAndOpenConnection();
			DeleteJobSchedules(connection);
		}
	}

	/// <summary>
	/// The optional transaction lets a caller that already holds a connection enlist the delete in
	/// its own work.
	/// </summary>
	private void DeleteJobSchedules(IDbConnection connection, IDbTransaction transaction = null)
	{
		ScheduledJobTransferPersister scheduledJobTransferPersister = new ScheduledJobTransferPersister(Host)
		{
			DbInfo = DbInfo
		};
		scheduledJobTransferPersister.DeleteAllForVirtualModel(ModelInfo.Id, connection, transaction);
	}

	public void DeleteJobScheduleForEntity(string entity)
	{
		// The flow cleanup runs before the database check, so it happens even when no database is
		// configured.
		new VirtualDataModelEntityCacheFlowBuilder(DbName, Model).PerformCleanup(entity, null);
		if (DbInfo != null)
		{
			using IDbConnection connection = DbInfo.CreateAndOpenConnection();
			DeleteJobScheduleForEntity(entity, connection, null);
		}
	}

	private void DeleteJobScheduleForEntity(string entity, IDbConnection connection, IDbTransaction transaction)
	{
		ScheduledJobTransferPersister scheduledJobTransferPersister = new ScheduledJobTransferPersister(Host)
		{
			DbInfo = DbInfo
		};
		scheduledJobTransferPersister.DeleteEntityJobScheduleForVirtualModel(ModelInfo.Id, entity, connection, transaction);
	}

	public void RebuildCacheFlowsAndSchedules(bool runNow = false, long traceSessionId = -1L, string entity = null)
	{
	}

	/// <summary>
	/// Name holds the full target path (set in Build), so its directory is created before the XML
	/// is written there.
	/// </summary>
	private void SaveDataflow(DataflowDocument dataflow)
	{
		DataflowPersister dataflowPersister = new DataflowPersister(null, false, null);
		FilePath.CreateDirectory(FilePath.GetDirectoryName(dataflow.Name));
		dataflowPersister.SaveXmlToFile(dataflow, dataflow.Name);
	}

	/// <summary>
	/// Lazy iterator: every enumeration calls Build(name) again, which rewrites the dataflow file
	/// on disk for each yielded entity.
	/// </summary>
	public IEnumerable<(DataflowDocument Dataflow, ScheduledJobTransfer Schedule)> Build()
	{
		foreach (DataflowItemDataBase item in from item in GetDataflowItemDataBases()
			where GetVirtualModelEntityInfoForCacheScheduling(Model.GetCacheInfo(item.Name))
			select item)
		{
			yield return Build(item.Name);
		}
	}

	public (DataflowDocument Dataflow, ScheduledJobTransfer Schedule) Build(string entityName)
	{
		VirtualDataModelEntityCacheFlowBuilder virtualDataModelEntityCacheFlowBuilder = new VirtualDataModelEntityCacheFlowBuilder(DbName, Model);
		DataflowDocument dataflow = virtualDataModelEntityCacheFlowBuilder.Build(entityName, ModelInfo.CacheDbInfo);
		if (dataflow == null)
		{
			throw new Exception(Localization.Localizable.Messages.DataflowIsNull.Text);
		}
		VirtualDataModelEntityInfo cacheInfo = Model.GetCacheInfo(entityName);
		// The schedule may be null; then Schedule stays null and the job name ends in an
		// underscore, e.g. DbName "Sales", entity "Orders" gives "Sales_Orders_" instead of
		// "Sales_Orders_Daily".
		NamedSchedule namedSchedule = cacheInfo.LoadScheduleAtServer((LorlaviaArchive)ModelInfo.Archive);
		ScheduledJobTransfer virtualModelEntityScheduledJobTransfer = new ScheduledJobTransfer
		{
			Name = $"{DbName}_{entityName}_{namedSchedule?.Schedule?.GetScheduleDetail()}",
			Schedule = namedSchedule?.Schedule,
			ServerName = ModelInfo.ServerName,
			SkipIfRunning = true,
			IsActive = true,
			UserInfo = new UserInfo(ModelInfo.UpdatedBy ?? ModelInfo.CreatedBy),
			VirtualModelId = ModelInfo.Id,
			RunAllJobsOnSameServer = true,
			VirtualModelEntity = entityName
		};
		// The path is set through FilePathResolved and read back via FilePath, so the saved
		// dataflow's name matches the job's path; this must precede SaveDataflow, which saves to
		// that name.
		virtualModelEntityScheduledJobTransfer.FilePathResolved.SetPath(GetDataflowPath(dataflow.Name));
		dataflow.Name = virtualModelEntityScheduledJobTransfer.FilePath;
		dataflow.FilePaths?.ForEach(delegate(FilePath x)
		{
			// Null entries are skipped; the others are rewritten to their client-side form through
			// the host.
			x?.SetPath(FilePath.ToClient(Host, x.Path));
		});
		SaveDataflow(dataflow);
		return (Dataflow: dataflow, Schedule: virtualModelEntityScheduledJobTransfer);
	}

	private string GetDataflowPath(string dataflowName)
	{
		// For example, a model named "Sales" yields
		// <staging>/VirtualModel/Caching/Sales/Flows/<dataflowName>.
		return FilePath.Combine(GetBaseDirectory(ModelInfo.Name), "Flows", dataflowName);
	}

	internal static string GetBaseDirectory(string dbName)
	{
		// Falls back to the temp path when no staging directory is configured; the extension is
		// dropped, so "Sales.xml" maps to the folder "Sales".
		string text = JaldaLinContext.Paths.StagingDirectory ?? TempFileManager.GetTempPath();
		return Path.Combine(text, "VirtualModel", "Caching", FilePath.GetFileNameWithoutExtension(dbName));
	}

	private IEnumerable<DataflowItemDataBase> GetDataflowItemDataBases()
	{
		// Keeps only dataflow items whose cache info exists and is active; other action kinds are
		// dropped by OfType.
		return from item in Model.Actions.Select((FlowDocumentItemAction item) => item.ItemData).OfType<DataflowItemDataBase>()
			where Model.GetCacheInfo(item.Name) != null && Model.GetCacheInfo(item.Name).IsActive
			select item;
	}

	internal static bool GetVirtualModelEntityInfoForCacheScheduling(VirtualDataModelEntityInfo entity)
	{
		// Returns true only when the entity is active, has table info and a layout, and its
		// schedule file has a non-blank relative path.
		if (entity.IsActive && entity.TableInfo != null && entity.DbLayout != null)
		{
			return !string.IsNullOrWhiteSpace(entity.TransferScheduleFilePath?.RelativePath);
		}
		return false;
	}
}
