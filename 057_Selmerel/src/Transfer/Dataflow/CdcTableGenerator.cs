/*
 * Builds the layout and the CREATE script, optionally preceded by a DROP, for a change-capture
 * table named "Cdc_" plus the source table name, in the source schema. BuildCdcTableLayout reads
 * the source schema through the database provider, copies key columns as plain fields, appends the
 * action and created-date fields, and lets the provider adjust the field types. BuildTable and
 * GetCreateScript both build through that method. Any exception raised while building the layout
 * is wrapped in a TransferException.
 */
using System;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	internal class CdcTableGenerator
	{
		public const string STR_CdcAction__ = "CpCdcAction";
		public const string STR_CreatedDt__ = "CpCdcCreatedDt";

		private DatabaseInfo DbInfo { get; }

		private string[] KeyColumnNames { get; }

		private TableInfo TableInfo { get; }

		public CdcTableGenerator(DatabaseInfo dbInfo, TableInfo tableInfo, string[] keyColumnNames)
		{
			DbInfo = dbInfo;
			TableInfo = tableInfo;
			KeyColumnNames = keyColumnNames;
		}

		public CdcTableGenerator(DatabaseInfo dbInfo, TableInfo tableInfo, IDbMetaElementList keyColumns)
		{
			// Key names are taken from each element's Name, in list order.
			var keys = keyColumns.Cast<IDbMetaElement>().Select(c => c.Name).ToArray();

			DbInfo = dbInfo;
			TableInfo = tableInfo;
			KeyColumnNames = keys;
		}

		public Table BuildTable()
		{
			var layout = BuildCdcTableLayout();
			// The table name is the "Cdc_" TableInfo that BuildCdcTableLayout placed on the reader
			// options.
			return layout.CreateTable(layout.ReaderOptions.DbInfo.TableInfo);
		}

		public SqlBase[] GetCreateScript(bool generateDrop)
		{
			var table = BuildTable();

			var create = new SqlCreateTable(table);

			// The DROP comes first so that running the script in order replaces any existing
			// table.
			if(generateDrop)
			{
				var drop = new SqlDropTable(table);
				return new SqlBase[] { drop, create };
			}
			else
			{
				return new SqlBase[] { create };
			}
		}

		public DbLayout BuildCdcTableLayout()
		{
			try
			{
				var layout = new DbLayout();
				// A source without a usable table name yields no layout.
				if(string.IsNullOrWhiteSpace(TableInfo?.Name))
					return null;

				var table = DbInfo.GetProvider().GetTableSchema(TableInfo, DbInfo);

				layout.DbInfo = new DatabaseInfo(DbInfo);
				layout.ReaderOptions.DbInfo.TableInfo = new TableInfo(("Cdc_" + TableInfo.Name), TableInfo.Schema);

				// Only the given key columns (or the source primary key columns when none are given)
				// are copied, followed by a one-character action and a creation time.
				foreach(var columnName in KeyColumnNames ?? table.PrimaryKeyColumns.Select(c => c.Name))
				{
					AddField(layout, table, columnName);
				}

				var fieldAction = new DbLayoutField { Name = STR_CdcAction__, DataType = DataType.String, Length = 1 };
				var createdDT = new DbLayoutField { Name = STR_CreatedDt__, DataType = DataType.Date };

				layout.Fields.AddRange(new BaseField[] { fieldAction, createdDT });

				// The provider gets the source table schema so it can adjust the layout fields to
				// its own types.
				DbInfo.GetProvider().ChangeProvider(layout.Fields, table);

				return layout;
			}
			catch(Exception ex)
			{
				throw new TransferException(ex);
			}
		}

		private static void AddField(DbLayout layout, Table table, string columnName)
		{
			// The column keeps its source definition, but its key and system flags are cleared, so
			// it becomes an ordinary column of the change table.
			DbLayoutField field = new DbLayoutField(table.Columns[columnName])
			{
				IsSystemGenerated = false,
				IsPrimaryKey = false,
				IsForeignKey = false
			};

			layout.Fields.Add(field);
		}
	}
}
