/*
 * Builds a parameterized INSERT from the layout fields and leaves out fields the writer cannot
 * create. Each included column gets a marker named from its field index and a parameter whose
 * collection position is stored in ParameterIndexes, which lets SetValueParameters fill values per
 * record. Fields tied to a sequence object go through BuildSystemGeneratedKeyInsert unless
 * system-generated ids are preserved. The base version returns null, so such columns are dropped,
 * while provider subclasses supply a sequence expression instead.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace Selmerel.Transfer
{
	internal class DbWriteStatementInsert : DbStatement
	{
		public DbWriteStatementInsert(CommandSetBase commandSet) : base(commandSet, false)
		{ }

		public override void Build(IDbCommand command)
		{
			StringBuilder values = new StringBuilder(" VALUES (");
			StringBuilder stmt = new StringBuilder("INSERT INTO " + TableNameForSql + " ( ");

			command.Parameters.Clear();

			bool firstField = true;

			for (int i = 0; i < Layout.Fields.Count; i++)
			{
				var field = Layout.Fields[i] as DbLayoutField;

				var fieldInsert = BuildFieldInsert(command, field);

				// A null or nameless result drops the column, so commas are written only between
				// included fields.
				if (String.IsNullOrEmpty(fieldInsert?.FieldName))
					continue;

				if (firstField) firstField = false;
				else
				{
					stmt.Append(", ");
					values.Append(", ");
				}
				stmt.Append(fieldInsert.FieldName);
				values.Append(fieldInsert.ValueExpression);
			}

			stmt.Append(") ");
			values.Append(") ");
			stmt.Append(values);

			command.CommandText = stmt.ToString();
		}

		public override bool ShouldBeSkipped(DbLayoutField field)
		{
			return !CommandSet.WriteStrategy.Writer.IsCreatable(field.Index);
		}

		protected virtual FieldInsert BuildFieldInsert(IDbCommand command, DbLayoutField field)
		{
			// The sequence check comes before ShouldBeSkipped, so a sequence expression is used
			// even for a field the writer would not create.
			if (!string.IsNullOrEmpty(field.SequenceObjectName) && !CommandSet.Options.PreserveSystemGeneratedIds)
			{
				return BuildSystemGeneratedKeyInsert(command, field);
			}
			if (ShouldBeSkipped(field))
				return null;
			var inserted = new FieldInsert()
			{
				FieldName = DbProvider.BuildColumnName(field.ColumnName),
				ValueExpression = DbProvider.GetParameterMarker(field.Index.ToString(System.Globalization.CultureInfo.InvariantCulture)),
			};

			var param = CreateParameter(field);

			if (AddSourceColumn)
			{
				param.SourceColumn = field.ColumnName;
			}

			// With no command, only the text pieces are produced and no parameter is registered.
			if (command != null)
			{
				command.Parameters.Add(param);
				ParameterIndexes[field.Index] = command.Parameters.Count - 1;
			}
			return inserted;
		}

		protected virtual FieldInsert BuildSystemGeneratedKeyInsert(IDbCommand command, DbLayoutField field)
		{
			return null;
		}

		public override void SetParameters(IDbCommand command, RecordObject record)
		{
			SetValueParameters(command, record);
		}

		protected class FieldInsert
		{
			public string FieldName;
			public string ValueExpression;
		}
	}
}
