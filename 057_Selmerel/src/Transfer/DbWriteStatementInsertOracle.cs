/*
 * Oracle insert builder that keeps a field when the writer's port flags include Insert or Upsert,
 * rather than asking IsCreatable, and fills sequence-backed keys from the sequence itself.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using System;
using System.Data;

namespace Selmerel.Transfer
{
	internal class DbWriteStatementInsertOracle : DbWriteStatementInsert
	{
		public DbWriteStatementInsertOracle(CommandSetBase commandSet) : base(commandSet)
		{ }

		public override bool ShouldBeSkipped(DbLayoutField field)
		{
			var writeable = CommandSet.WriteStrategy.Writer.WriteableFields[field.Index];
			// A field flagged only for Update is therefore skipped.
			return !writeable.HasFlag(WritePorts.Insert) && !writeable.HasFlag(WritePorts.Upsert);
		}

		protected override FieldInsert BuildSystemGeneratedKeyInsert(IDbCommand command, DbLayoutField field)
		{
			if (string.IsNullOrEmpty(field.SequenceObjectName))
			{
				throw new TransferException(string.Format(Localizable.Messages.SequenceObjectMustBeProvidedForFieldP0BecauseItIsMarkedAsSystemGenerated.Text, field.Name));
			}
			// For example, sequence ORDERS_SEQ gives the value expression ORDERS_SEQ.NEXTVAL, with
			// no bound parameter.
			var inserted = new FieldInsert()
			{
				FieldName = DbProvider.BuildColumnName(field.ColumnName),
				ValueExpression = field.SequenceObjectName + ".NEXTVAL",
			};
			return inserted;
		}
	}
}
