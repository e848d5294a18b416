/*
 * Builds the SQL text of triggers that copy each inserted, updated or deleted row of a data table
 * into a companion CDC table, along with bookkeeping columns. Generate walks the requested change
 * types in the fixed order insert, update, delete and asks the virtual GenerateCreateTrigger pair
 * for each script. Subclasses override the trigger header, row prefix, insert body or drop
 * statement for their database. GetColumnStr and GetValueStr must skip the same columns in the
 * same order, so that the INSERT column list lines up with the SELECT or VALUES list. All state
 * comes from the CdcTriggerOptions given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	/// <summary>
	/// Abstract class for generating CDC Triggers on database tables to be used for adding data and log rows
	/// to CDC tables.
	/// </summary>
	public abstract class CdcTriggerGenerator
	{
		/// <summary>
		/// Resolved once from the options' DbInfo. Supplies name quoting, sequence support and the
		/// current UTC date expression.
		/// </summary>
		private readonly IDbProvider Provider;

		protected Table CdcTable;
		protected ChangeTypes ChangeTypes;
		protected TableInfo DataTableInfo;
		protected DatabaseInfo DbInfo;

		public abstract DataProviderType DbProviderType { get; }
		/// <summary>
		/// Format string whose {0} receives the rejected change type.
		/// </summary>
		private readonly string InvalidChangeType = Selmerel.Localization.Localizable.Strings.InvalidChangeTypeP0;
		/// <summary>
		/// Public and writable. It follows both the drop script and the create script whenever a
		/// drop is produced.
		/// </summary>
		public string SqlServerBatchTerminator = "GO";

		protected CdcTriggerGenerator(CdcTriggerOptions options)
		{
			Provider = options.DbInfo.GetProvider();
			DbInfo = options.DbInfo;
			DataTableInfo = options.DataTable;
			CdcTable = options.CdcTable;
			ChangeTypes = options.ChangeTypes;
		}

		protected string DataTableName
		{
			get
			{
				return Provider.BuildTableName(DataTableInfo);
			}
		}

		protected string CdcTableName
		{
			get
			{
				return Provider.BuildTableName(CdcTable);
			}
		}

		/// <summary>
		/// Returns a flat list of script pieces. Example: ChangeTypes Insert|Delete with drops
		/// gives eight strings: drop, GO, create, GO for insert, then the same four for delete.
		/// Without drops, or when a subclass returns a null or blank drop, each type contributes
		/// only its create script.
		/// </summary>
		public string[] Generate(bool generateDrops = true)
		{
			var q = new List<string>();

			if (ChangeTypes.HasFlag(ChangeTypes.Insert))
				q.AddRange(GenerateCreateTrigger(CdcTable, ChangeTypes.Insert, generateDrops));

			if (ChangeTypes.HasFlag(ChangeTypes.Update))
				q.AddRange(GenerateCreateTrigger(CdcTable, ChangeTypes.Update, generateDrops));

			if (ChangeTypes.HasFlag(ChangeTypes.Delete))
				q.AddRange(GenerateCreateTrigger(CdcTable, ChangeTypes.Delete, generateDrops));

			return q.ToArray();
		}

		/// <summary>
		/// Uses the unquoted table name and the enum name, so table Orders with Update gives
		/// Trigger_Orders_Update. The create script and the drop script use the same name.
		/// </summary>
		protected string GetTriggerName(TableInfo tableInfo, ChangeTypes changeType)
		{
			return $"Trigger_{tableInfo.Name}_{changeType}";
		}

		protected string GetSequenceName(TableInfo tableInfo, ChangeTypes changeType)
		{
			return $"Sequence_{tableInfo.Name}_{changeType}";
		}

		/// <summary>
		/// Only the three single flags map to a keyword. A combined value such as Insert|Update
		/// falls to the default and throws TransferException.
		/// </summary>
		protected virtual string GetChangeTypeStr(ChangeTypes changeType)
		{
			switch (changeType)
			{
				case ChangeTypes.Insert:
					return "INSERT";
				case ChangeTypes.Update:
					return "UPDATE";
				case ChangeTypes.Delete:
					return "DELETE";
				default:
					throw new TransferException(string.Format(InvalidChangeType, changeType));
			}
		}

		/// <summary>
		/// Skips system-generated columns when the provider has no sequence objects. Always skips
		/// the processed-date column, which the trigger leaves unset. Example: a system-generated
		/// key, CpCdcAction and Id on a provider without sequences yield "CpCdcAction, Id".
		/// </summary>
		protected string GetColumnStr(Table cdcTable)
		{
			var builder = new StringBuilder();
			foreach (IColumn column in cdcTable.Columns)
			{
				if (column.IsSystemGenerated && !Provider.SupportsSequenceObjects)
					continue;

				if (column.Name == DataflowItemDataEventDbTableCdc.STR_ProcessedDt__)
					continue;

				if (builder.Length > 0)
					builder.Append(", ");

				builder.Append(column.Name);
			}

			return builder.ToString();
		}

		/// <summary>
		/// When generateDrop is false, or the drop script is null or whitespace, only the create
		/// script is returned. Otherwise the drop comes first, so an existing trigger of that name
		/// is removed before it is recreated.
		/// </summary>
		protected virtual string[] GenerateCreateTrigger(Table cdcTable, ChangeTypes changeType, bool generateDrop)
		{
			var name = GetTriggerName(DataTableInfo, changeType);
			var createTriggerQry = GenerateCreateTrigger(cdcTable, changeType, name);
			string dropTriggerQry = null;

			if (generateDrop)
			{
				dropTriggerQry = GenerateDropTrigger(cdcTable.Schema, name);
			}

			if (string.IsNullOrWhiteSpace(dropTriggerQry))
			{
				return new[] { createTriggerQry };
			}

			return new[] { dropTriggerQry, SqlServerBatchTerminator, createTriggerQry, SqlServerBatchTerminator };
		}

		/// <summary>
		/// Default shape: CREATE TRIGGER name ON table FOR action AS, followed by the body from
		/// GetInsert.
		/// </summary>
		protected virtual string GenerateCreateTrigger(Table cdcTable, ChangeTypes changeType, string name)
		{
			var query = $"CREATE TRIGGER {name}\nON {DataTableName}\nFOR {GetChangeTypeStr(changeType)} AS\n{GetInsert(cdcTable, changeType)}";
			return query;
		}

		/// <summary>
		/// Deleted rows are read from DELETED. Insert and update both read the new values from
		/// INSERTED.
		/// </summary>
		protected virtual string GetPrefix(ChangeTypes changeType)
		{
			return changeType == ChangeTypes.Delete ? "DELETED" : "INSERTED";
		}

		/// <summary>
		/// Selects from the pseudo-table named by GetPrefix, so each affected row produces one CDC
		/// row.
		/// </summary>
		protected virtual string GetInsert(Table cdcTabe, ChangeTypes changeType)
		{
			var query = $"INSERT INTO {CdcTableName} ( {GetColumnStr(cdcTabe)} )\n SELECT {GetValueStr(cdcTabe, GetPrefix(changeType), changeType)}\nFROM {GetPrefix(changeType)}";
			return query;
		}

		/// <summary>
		/// Walks the columns in the same order as GetColumnStr. The action column gets the
		/// upper-case first letter of the change type ('I', 'U' or 'D'). The processed flag gets
		/// 'N', and the created date gets the provider's current UTC expression. Every other column
		/// is read from the prefix row under its own name, so it is expected to exist in the source
		/// row.
		/// </summary>
		protected string GetValueStr(Table cdcTable, string prefix, ChangeTypes changeType)
		{
			var builder = new StringBuilder();
			foreach (TableColumn column in cdcTable.Columns)
			{
				if (column.IsSystemGenerated)
				{
					if (Provider.SupportsSequenceObjects)
					{
						if (builder.Length > 0)
							builder.Append(", ");

						// The sequence is named after the CDC table and the change type, e.g.
						// Sequence_OrdersCdc_Insert. It is only referenced here, not created.
						builder.Append(GenerateNextVal(GetSequenceName(cdcTable, changeType)));
					}
				}
				else if (column.Name != DataflowItemDataEventDbTableCdc.STR_ProcessedDt__)
				{
					if (builder.Length > 0)
						builder.Append(", ");

					if (column.Name == DataflowItemDataEventDbTableCdc.STR_CdcAction__)
					{
						builder.Append($"'{changeType.ToString().ToUpper()[0]}'");
					}
					else if (column.Name == DataflowItemDataEventDbTableCdc.STR_CdcProcessed__)
					{
						builder.Append("'N'");
					}
					else if (column.Name == DataflowItemDataEventDbTableCdc.STR_CreatedDt__)
					{
						builder.Append($"{Provider.CurrentUtcDateFunction}");
					}
					else
					{
						builder.Append(Provider.BuildColumnName(prefix, column.Name));
					}
				}
			}

			return builder.ToString();
		}

		private string GenerateNextVal(string sequenceName)
		{
			return $"{sequenceName}.NEXTVAL";
		}

		protected virtual string GenerateDropTrigger(string schema, string triggerName)
		{
			// Emits an existence check against sysobjects for a trigger (type 'TR'), then a DROP
			// whose name is prefixed with "schema." when a schema is given.
			var dropTriggerScript = string.Format("IF EXISTS \r\n  (\r\n    SELECT name \r\n    FROM sysobjects\r\n    WHERE name = '{0}' AND type = 'TR'\r\n  )\r\nDROP TRIGGER {1}{0}", triggerName, string.IsNullOrEmpty(schema) ? string.Empty : schema + ".");
			return dropTriggerScript;
		}
	}
}
