/*
 * UPDATE builder whose SET list covers every field the writer can update, key fields included. It
 * binds each parameter's SourceColumn to its column name so values can be taken from data rows by
 * column. Its own BuildSets replaces the base one and does not record ParameterIndexes.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Selmerel.Transfer
{
	internal class DbWriteStatementUpdateAdapter : DbWriteStatementUpdate
	{
		public DbWriteStatementUpdateAdapter(CommandSetBase commandSet) : base(commandSet)
		{ }

		public override bool ShouldBeSkipped(DbLayoutField field)
		{
			// The skip decision here uses the check that includes key fields, unlike the base,
			// which also excludes keys.
			return !CommandSet.WriteStrategy.Writer.IsUpdateableIncludingKeys(field.Index);
		}

		private bool ShouldBeSkippedIncludingKeys(DbLayoutField field)
		{
			return !CommandSet.WriteStrategy.Writer.IsUpdateable(field.Index, true);
		}

		public override void Build(IDbCommand command)
		{
			var stmt = new StringBuilder(string.Format("UPDATE {0} SET ", TableNameForSql));

			BuildSets(stmt, command);
			BuildKeyWhere(stmt, command);
			command.CommandText = stmt.ToString();
		}

		private void BuildSets(StringBuilder stmt, IDbCommand command)
		{
			bool isFirstField = true;

			for (int i = 0; i < Layout.Fields.Count; i++)
			{
				var field = Layout.Fields[i] as DbLayoutField;

				if (ShouldBeSkippedIncludingKeys(field))
					continue;

				if (isFirstField)
				{
					isFirstField = false;
				}
				else
				{
					stmt.Append(",");
				}
				stmt.Append($"{DbProvider.BuildColumnName(field.ColumnName)} = {DbProvider.GetParameterMarker(field.Index.ToString(System.Globalization.CultureInfo.InvariantCulture))}");
				var param = CreateParameter(field);

				command.Parameters.Add(param);
				((System.Data.Common.DbParameter)command.Parameters[param.ParameterName]).SourceColumn = field.ColumnName;
			}
		}
	}
}
