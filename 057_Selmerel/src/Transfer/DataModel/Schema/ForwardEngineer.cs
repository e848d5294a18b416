/*
 * Compares a data model against a target database schema, turns the difference into SQL schema
 * commands, and either writes them to a script file or runs them on the target inside one
 * transaction. Each public entry point rebuilds the diff from Options, so no result is kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.DataModel.Schema;

public class ForwardEngineer : DataModelOperation
{
	public enum StartCommandType
	{
		WriteSynSql = 0,
		ApplySyncSql = 1
	}

	private readonly ForwardEngineeringOptions Options;

	public override string Description => "Forward Engineer";

	public ForwardEngineer(ForwardEngineeringOptions options)
	{
		Options = options;
	}

	public DbSchemaDiff BuildDiff()
	{
		return Options.CreateDiffBuilder(this).Build();
	}

	public IEnumerable<SqlSchemaCommand> BuildSync()
	{
		// A fresh diff is built on every call, so calling WriteDiff and then BuildSync runs the
		// full comparison twice.
		SchemaGenerator schemaGenerator = new SchemaGenerator(BuildDiff());
		return schemaGenerator.Build();
	}

	public void WriteDiff(string filePath)
	{
		XmlConverter.ClassObjectToXmlFile(BuildDiff(), filePath);
	}

	public void WriteSyncSql()
	{
		// Cast throws InvalidCastException if any generated command is not a
		// SqlCommandWithDescription.
		var value = BuildSync().Cast<SqlCommandWithDescription>().ToList();
		SqlCommandWithDescription.WriteStatementsToFile(Options.OutputFilePath, value, "Schema synchronization", Options.TargetDbInfo);
		RaiseProgressEvent(string.Format("The script has been created and written to the  {0}{1} ", "file://", Options.OutputFilePath), true);
	}

	public void ApplySyncToTarget()
	{
		try
		{
			// The command list is built before a connection is opened, so any error in the diff or
			// in generating commands appears first.
			List<SqlSchemaCommand> list = BuildSync().ToList();
			using (IDbConnection connection = Options.TargetDbInfo.CreateAndOpenConnection())
			{
				_ = Options.TargetDbInfo.GetProvider().ProviderType;
				using (IDbTransaction transaction = Options.TargetDbInfo.GetProvider().BeginTransaction(connection, "SchemaSync"))
				{
					foreach (SqlSchemaCommand item in list)
					{
						item.Run(Options.TargetDbInfo, Options.TraceWriter, connection, transaction);
						RaiseProgressEvent(item.Description, false);
					}
					// The commit runs only after every command has run; an exception from any Run
					// skips it and goes to the catch.
					Options.TargetDbInfo.GetProvider().CommitTransaction(transaction, "SchemaSync");
					RaiseProgressEvent("Synchronization completed.", true);
				}
			}
		}
		catch (Exception ex)
		{
			RaiseProgressEvent("Synchronization Failed.", true);
			throw new TransferException(ex);
		}
	}

	public override void StartTask()
	{
		// Any other command type matches no case and does nothing.
		switch (Options.CommandType)
		{
		case ForwardEngineerBackgroundTaskProcessor.StartCommandType.WriteSynSql:
			WriteSyncSql();
			break;
		case ForwardEngineerBackgroundTaskProcessor.StartCommandType.ApplySyncSql:
			ApplySyncToTarget();
			break;
		}
	}
}
