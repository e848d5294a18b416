/*
 * Writes a script file that recreates every table of a source database for another provider. Each
 * table's schema and indexes are read from the source provider, optionally moved to a target
 * schema, handed to the target provider, and written out as drop, create and index scripts.
 */
using System.IO;
using static Selmerel.Localization.Localizable;
using DbProvider = Selmerel.Core.DataProviderType;

namespace Selmerel.Core
{
	public class DbSchemaGenerator
	{
		readonly DatabaseInfo DbInfo;
        readonly string FilePath;
        readonly IDbProvider Provider;
        readonly IDbProvider TargetProvider;
        readonly string TargetSchema;

        public DbSchemaGenerator(DatabaseInfo dbInfo, DataProviderType targetProviderType, string targetSchema, string filePath)
		{
			DbInfo = dbInfo;
			Provider = dbInfo.GetProvider();
			TargetProvider = JaldaLinContext.Client.DbProviders.GetDbProvider(targetProviderType);
			FilePath = filePath;
			TargetSchema = targetSchema;
		}

        public void Generate()
		{
			// This StreamWriter constructor replaces any existing file at FilePath.
			using (StreamWriter writer = new StreamWriter(FilePath))
			{
				foreach (TableInfo dbo in Provider.GetTables(DbInfo, TableObjectTypes.All))
				{
					var table = Provider.GetTableSchema(dbo, DbInfo);
					AddTable(table, writer);
				}
			}
		}

		private void AddTable(Table table, StreamWriter writer)
		{
			IndexList indexes = Provider.GetIndexes(table, DbInfo);

			if (!string.IsNullOrWhiteSpace(TargetSchema))
			{
				table.Schema = TargetSchema;
			}

			// Columns are passed to the target provider after the schema change and before any
			// script is built.
			TargetProvider.ChangeProvider(table.Columns, table);

			var scripts = new System.Collections.Generic.List<string>();
			scripts.Add(TargetProvider.GetDropTableScript(table));
			scripts.AddRange(TargetProvider.GetCreateTableScript(table, false, true));

			foreach (Index index in indexes)
			{
				// Indexes that are primary-key constraints get no separate script here.
				if (!index.IsPrimaryKeyConstraint)
				{
					if (!string.IsNullOrWhiteSpace(TargetSchema))
					{
						index.Schema = TargetSchema;
						index.TableSchema = TargetSchema;
					}
					string script = TargetProvider.GetCreateIndexScript(index);
					scripts.Add(script);
				}
			}

			foreach (string script in scripts)
			{
				string scr = script;
				if (!string.IsNullOrWhiteSpace(script))
				{
					if (!string.IsNullOrWhiteSpace(TargetProvider.CommandTerminator))
					{
						// With a terminator such as ';', a script is written with ';' and a line
						// break added, and WriteLine adds one more; empty scripts are skipped.
						scr = script + TargetProvider.CommandTerminator + "\n";
					}

					writer.WriteLine(scr);
				}
			}
		}
	}
}
