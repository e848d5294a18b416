/*
 * Defines the event item that watches a database table through a trigger-fed CDC table. It holds
 * the data table, the CDC table, the change types and the connection info. It rebuilds its record
 * layout whenever the designer reports a change: the layout reads from the CDC table and carries
 * the chosen data columns followed by five bookkeeping fields. At run time it hands itself to
 * DbTableCdcEventProcessor, which polls through that layout. The five name constants are shared
 * with the trigger generator, processor and reader, so renaming one changes the SQL that all of
 * them emit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	[FlowTemplateName("DBTableCDC")]
	public class DataflowItemDataEventDbTableCdc
		: DataflowItemDataEventBase, IContainsReferenceToAction, IHasDbInfo, IAppliesSharedConnectionInfo, ISupportsViewTableDataAndSchema
	{
		/// <summary>
		/// The only system-generated, primary-key field in the layout. The reader tracks its lowest
		/// and highest value, and the processor marks rows processed by that range.
		/// </summary>
		public const string STR_CdcKeyField__ = "CpCdcKeyField";
		/// <summary>
		/// The action column holds 'I', 'U' or 'D'. The processed flag is 'N' from the trigger
		/// until the processor sets 'Y'.
		/// </summary>
		public const string STR_CdcAction__ = "CpCdcAction";
		public const string STR_CdcProcessed__ = "CpCdcProcessed";
		public const string STR_CreatedDt__ = "CpCdcCreatedDt";
		public const string STR_ProcessedDt__ = "CpCdcProcessedDt";

		public TableInfo DataTableInfo { get; set; }

		public TableInfo CdcTableInfo { get; set; }
		public ChangeTypes ChangeTypes { get; set; }

		/// <summary>
		/// Runs the base handling first, then rebuilds the layout so it reflects the edit.
		/// </summary>
		public override void ActionModified(DesignerContext context)
		{
			base.ActionModified(context);
			BuildCdcTableLayout();
		}

		/// <summary>
		/// Explicit interface member returning a new DatabaseInfo built from DbInfo. Its TableInfo
		/// is built from DataTableInfo, so viewing data and schema targets the source table, not
		/// the CDC table.
		/// </summary>
		DatabaseInfo ISupportsViewTableDataAndSchema.DbInfo => new DatabaseInfo(DbInfo)
		{
			TableInfo = new TableInfo(DataTableInfo),
		};

		protected override IProcessor CreateEventListener(DataflowRuntimeContext context)
		{
			return new DbTableCdcEventProcessor(this) 
			{
				Context = context,
			};
		}

		/// <summary>
		/// Replaces Layout at the start, so with no data table name the item is left with an empty
		/// DbLayout. The column schema is fetched from the data table, while the reader is pointed
		/// at the CDC table. Any failure is rethrown as a TransferException carrying the item's
		/// Name.
		/// </summary>
		public void BuildCdcTableLayout()
		{
			try
			{
				var layout = new DbLayout();
				Layout = layout;

				if (string.IsNullOrWhiteSpace(DataTableInfo?.Name))
				{
					return;
				}

				var table = DbInfo.GetProvider().GetTableSchema(DataTableInfo, DbInfo);

				// Source Layout
				layout.DbInfo = new DatabaseInfo(DbInfo);
				layout.ReaderOptions.DbInfo.TableInfo = new TableInfo(CdcTableInfo);

				// Keeps CdcColumnNames order and silently drops names the table lacks. Example:
				// [Id, Gone, Amount] against a table with Id and Amount gives Id, Amount, then the
				// five CDC fields.
				foreach (var columnName in CdcColumnNames.Where(columnName => table.Columns.Contains(columnName)))
				{
					AddField(layout, table, columnName);
				}

				// Target Layout
				const string STR_CdcKeyField__ = DataflowItemDataEventDbTableCdc.STR_CdcKeyField__;
				const string STR_CdcAction__ = DataflowItemDataEventDbTableCdc.STR_CdcAction__;
				const string STR_CdcProcessed__ = DataflowItemDataEventDbTableCdc.STR_CdcProcessed__;
				const string STR_CreatedDt__ = DataflowItemDataEventDbTableCdc.STR_CreatedDt__;
				const string STR_ProcessedDt__ = DataflowItemDataEventDbTableCdc.STR_ProcessedDt__;

				var fieldCdcKeyField = new DbLayoutField
				{
					Name = STR_CdcKeyField__,
					DataType = DataType.Integer,
					IsSystemGenerated = true,
					IsPrimaryKey = true
				};

				var fieldCdcAction = new DbLayoutField
				{
					Name = STR_CdcAction__,
					DataType = DataType.String,
					Length = 1
				};

				var fieldCdcProcessed = new DbLayoutField
				{
					Name = STR_CdcProcessed__,
					DataType = DataType.String,
					Length = 1
				};

				var fieldCreatedDt = new DbLayoutField
				{
					Name = STR_CreatedDt__,
					DataType = DataType.Date
				};

				var fieldProcessedDt = new DbLayoutField
				{
					Name = STR_ProcessedDt__,
					DataType = DataType.Date,
				};

				layout.Fields.AddRange(new BaseField[]
				{
					fieldCdcKeyField,
					fieldCdcAction,
					fieldCdcProcessed,
					fieldCreatedDt,
					fieldProcessedDt,
				});

				DbInfo.GetProvider().ChangeProvider(layout.Fields, table);
			}
			catch (Exception ex)
			{
				throw new TransferException(ex, Name);
			}
		}

		/// <summary>
		/// Copies the column definition but clears its key and system-generated flags. Source keys
		/// therefore do not carry over, and the CDC key field added later is the layout's key.
		/// </summary>
		private static void AddField(DbLayout layout, Table table, string columnName)
		{
			var column = table.Columns[columnName];

			var newField = new DbLayoutField(column)
			{
				IsSystemGenerated = false,
				IsPrimaryKey = false,
				IsForeignKey = false,
			};

			layout.Fields.Add(newField);
		}

		/// <summary>
		/// Get-only list filled by callers. Its order sets the order of the data fields in the
		/// layout.
		/// </summary>
		public List<string> CdcColumnNames { get; } = new List<string>();


		[ParameterContainer(parameterOrder: 101)]
		public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo();

		#region IAppliesSharedConnectionInfo Members

		public bool SharingConnection { get; set; }

		public string SharedConnectionName { get; set; }

		public ServerSharedConnectionType ConnectionType =>
			ServerSharedConnectionType.Database;
		#endregion


	}
}
