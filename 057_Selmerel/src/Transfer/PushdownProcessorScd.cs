/*
 * Pushes a slowly changing dimension step down into SQL that runs through a generated database
 * destination. The constructor resolves the pushed-down source and names a temp table after the
 * step and job. It then gives that name to the helper, whose key columns become the matching keys.
 * PerformPushdown copies the source's before and after statements into the destination's execution
 * info. Its DML is, in order: create the temp table, an optional index, an insert of the source
 * rows into the temp table, then the helper's commands. A drop of the temp table is added after
 * the copied after statements, and the pushed source action is removed.
 */
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer.Dataflow;
using Index = Selmerel.Core.Index;

namespace Selmerel.Transfer
{
	[PushdownProcessor("SCD")]
	internal class PushdownProcessorScd : PushdownSyncProcessorBase
	{
		private readonly TableInfo _TableInfo;
        private readonly ScdEltHelper Helper;
        private readonly string TempTableName;
        private readonly string TempTableSchema;

		public PushdownProcessorScd(DataflowChainItemBase chainItem, PushdownContext context) : base(chainItem, context)
		{
			// PrecedingSource is overwritten with its pushed-down form, so every later read of
			// PrecedingSource in this class sees that form.
			PrecedingSource = context.PushdownSource(PrecedingSource);
			var scd = (DataflowItemDataScd)chainItem.Action.ItemData;
			// The step name and job id are part of the temp table name, so different SCD steps do
			// not share a table.
			TempTableName = $"{Provider.TempTablePrefix}{"Scd"}_{chainItem.Name}_{Context.JobId}";
			TempTableSchema = Provider.TempTableSchema;

			Helper = new ScdEltHelper(scd, TempTableName);
			MatchingKeys = Helper.KeyColumns;

			// A new TableInfo is built from the step's table info, and the next line fills in
			// Database on that instance only.
			_TableInfo = new TableInfo(scd.TableInfo);
			// The database from DbInfo is used only when the table info names no database.
			_TableInfo.Database ??= scd.DbInfo.Database;
		}

		protected override TableInfo TableInfo => _TableInfo;

		protected override bool PerformPushdown()
		{
			var dest = BuildDest();

			var destItemData = (DataflowItemDataDestinationDatabase)dest.ItemData;
			var pdInfo = PrecedingSource.GetPushdownInfo();
			var sqls = BuildSqlCommands();
			var exeInfo = destItemData.PushdownExecutionInfo;

			exeInfo.BeforeStatements.AddRange(pdInfo.BeforeStatements);
			exeInfo.AfterStatements.AddRange(pdInfo.AfterStatements);
			exeInfo.DmlStatements.AddRange(sqls);

			SqlCommandWithDescription dropSql = new SqlCommandWithDescription
			{
				Command = new SqlSnippet { Text = Provider.GetDropTableScript(new TableInfo
				{
					Name = TempTableName,
					Schema = TempTableSchema
				}) },
				Description = Strings.DroppingTempTable
			};
			exeInfo.AfterStatements.Add(dropSql);
			Document.Update(dest);
			RemoveAction(PushedSource.Name);

			return true;
		}

        /// <summary>
        /// Returns one command, or two when the provider supports indexes: the temp table creation
        /// and an index over the matching keys.
        /// </summary>
        private SqlCommandWithDescription[] BuildCreateTempTableCommands()
        {
            var layout   = Helper.CreateTempTableLayout();
            var table    = layout.CreateTable(new(){ Name = TempTableName, Schema = TempTableSchema });

            // Every temp column is made nullable, whatever the layout says.
            foreach (TableColumn column in table.Columns)
            {
                column.AllowsNull = true;
            }

            var index    = new Index
            {
                TableName = TempTableName,
                Name      = $"{ChainItem.Name}_{Context.JobId}_IDX",
            };

            foreach (var key in MatchingKeys)
            {
                index.Columns.Add(new IndexColumn { Name = key });
            }

            var insertToTemp = new SqlCommandWithDescription
            {
                Command     = new SqlCreateTemporaryTable(table),
                Description = Strings.CreatingTemporaryTable
            };

            if (Provider.SupportsIndexes)
            {
                var createIndex = new SqlCommandWithDescription
                {
                    Command     = new SqlCreateIndex(index),
                    Description = Strings.CreatingIndexOnTemporaryTableForSCD
                };
                return new[] { insertToTemp, createIndex };
            }
            return new[] { insertToTemp };
        }

        /// <summary>
        /// The temp table has to be created before rows are inserted into it, and the helper's
        /// commands, built with the same temp table name, come last.
        /// </summary>
        private SqlCommandWithDescription[] BuildSqlCommands()
		{
			var list = new List<SqlCommandWithDescription>();
			list.AddRange(BuildCreateTempTableCommands());
			list.Add(BuildInsertToTemp());
			list.AddRange(Helper.BuildDmlCommands());
			return list.ToArray();
		}

		private SqlCommandWithDescription BuildInsertToTemp()
		{
			var table = new TableInfo { Name = TempTableName, Schema = TempTableSchema };
			// The column predicate accepts every item, so nothing is filtered out of the insert.
			var sql = BuildInsertFromQuery(table, _ => true);
			return new SqlCommandWithDescription { Command = sql, Description = Strings.InsertingSourceDataIntoTempTable };
		}
	}
}
