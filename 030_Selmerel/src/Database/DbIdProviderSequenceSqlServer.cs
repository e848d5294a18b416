using Selmerel.Core;

namespace Selmerel.Database
{
	internal class DbIdProviderSequenceSqlServer : DbIdProviderSequence
	{
		public DbIdProviderSequenceSqlServer(DatabaseInfo dbInfo, TableInfo sequence) : base(dbInfo, sequence)
		{
		}

		protected override string CommandTextGetCurrentValue
		{
			// Reads current_value from the sys.sequences catalog view by name.
			get { return $"SELECT current_value FROM sys.sequences WHERE name = '{TableOrSequence}'"; }
		}

		protected override string CommandTextSetCurrentValue(long number)
		{
			// RESTART WITH makes the value after number the next value the sequence returns.
			return $"ALTER SEQUENCE {Provider.BuildTableName(TableOrSequence)} RESTART WITH {number + 1}";
		}
	}
}
