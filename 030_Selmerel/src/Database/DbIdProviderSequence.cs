/*
 * Base for id providers backed by a named sequence rather than a table column, so no column name
 * is passed on. Create and drop statements are built as SQL command objects, rendered by the
 * database info, and each is run on its own connection.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
	internal abstract class DbIdProviderSequence : DbIdProvider
	{
		protected DbIdProviderSequence(DatabaseInfo dbInfo, TableInfo sequence) : base(dbInfo, sequence)
		{
		}

		public void CreateSequence(TableInfo sequence, long startValue)
		{
			using (IDbConnection connection = DbInfo.CreateAndOpenConnection())
			{
				// The sequence argument only names the sequence in the trace description; the
				// command itself uses the sequence given at construction.
				RunNonQuery(connection, BuildCommandTextCreateSequence(startValue),
					string.Format(Localizable.Strings.CreateSequenceP0, sequence.FullName));
			}
		}

		public void DropSequence(TableInfo sequence, long startValue)
		{
			using (IDbConnection connection = DbInfo.CreateAndOpenConnection())
			{
				RunNonQuery(connection, BuildCommandTextDropSequence(),
					string.Format(Localizable.Strings.DropSequenceP0, sequence.FullName));
			}
		}

		public virtual string BuildCommandTextDropSequence()
		{
			var command = new SqlDropSequence()
			{
				CheckIfExists = true,
				Name = new SqlTable(TableOrSequence),
			};
			return DbInfo.GenerateSql(command);
		}

		protected virtual string BuildCommandTextCreateSequence(long startValue)
		{
			// OrReplace lets this statement replace an existing sequence; the Oracle setter relies
			// on it to restart numbering.
			var command = new SqlCreateSequence()
			{
				Name = new SqlTable(TableOrSequence),
				StartWith = startValue,
				OrReplace = true
			};

			return DbInfo.GenerateSql(command);
		}
	}
}
