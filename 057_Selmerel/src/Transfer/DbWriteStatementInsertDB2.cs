/*
 * For DB2, a sequence-backed field is inserted with an expression made by formatting a localized
 * template with the sequence name, so no parameter is bound for it. Without a sequence name the
 * column is left out.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Data;

namespace Selmerel.Transfer
{
	internal class DbWriteStatementInsertDB2 : DbWriteStatementInsert
	{
		public DbWriteStatementInsertDB2(CommandSetBase commandSet) : base(commandSet)
		{ }

		protected override FieldInsert BuildSystemGeneratedKeyInsert(IDbCommand command, DbLayoutField field)
		{
			if (string.IsNullOrEmpty(field.SequenceObjectName))
			{
				return null;
			}

			var inserted = new FieldInsert()
			{
				FieldName = DbProvider.BuildColumnName(field.ColumnName),
				ValueExpression = string.Format(Localizable.Strings.NEXTVALUEFORP0, field.SequenceObjectName),
			};
			return inserted;
		}
	}
}
