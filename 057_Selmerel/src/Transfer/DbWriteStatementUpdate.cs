/*
 * Builds a parameterized UPDATE for the target table: SET assignments for each updateable non-key
 * field, followed by the key WHERE clause. For each record, the value parameters are filled first
 * and the where parameters for the Update port after them.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Selmerel.Transfer
{
	internal class DbWriteStatementUpdate : DbStatement
	{
		public DbWriteStatementUpdate(CommandSetBase commandSet) : base(commandSet, true)
		{ }

		public override void Build(IDbCommand command)
		{
			var stmt = new StringBuilder(string.Format("UPDATE {0} SET ", TableNameForSql));

			BuildSets(stmt, command);
			BuildKeyWhere(stmt, command);
			command.CommandText = stmt.ToString();
		}

		public override void SetParameters(IDbCommand command, RecordObject record)
		{
			SetValueParameters(command, record);
			SetWhereParameters(command, record, Dataflow.WritePorts.Update);
		}

		private void BuildSets(StringBuilder stmt, IDbCommand command)
		{
			bool isFirstField = true;

			for (int i = 0; i < Layout.Fields.Count; i++)
			{
				var field = Layout.Fields[i] as DbLayoutField;

				// Key fields are left out of SET because they identify the row in the WHERE
				// clause.
				if (ShouldBeSkipped(field))
					continue;

				if (isFirstField)
				{
					isFirstField = false;
				}
				else
				{
					// Assignments are joined by a bare comma; fields with index 1 and 2 give col1
					// = marker1,col2 = marker2, where the provider names each marker from the
					// field index.
					stmt.Append(",");
				}
				stmt.Append($"{DbProvider.BuildColumnName(field.ColumnName)} = {DbProvider.GetParameterMarker(field.Index.ToString(System.Globalization.CultureInfo.InvariantCulture))}");
				var param = CreateParameter(field);

				command.Parameters.Add(param);
				ParameterIndexes[i] = command.Parameters.Count - 1;

				if (AddSourceColumn)
				{
					param.SourceColumn = field.ColumnName;
				}
			}
		}

		public override bool ShouldBeSkipped(DbLayoutField field)
		{
			return !CommandSet.WriteStrategy.Writer.IsUpdateable(field.Index, true) ||
			       Layout.WriterOptions.KeyFields.Contains(field.Name);
		}
	}
}
