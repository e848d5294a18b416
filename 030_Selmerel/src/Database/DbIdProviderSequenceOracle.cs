using Selmerel.Core;

namespace Selmerel.Database
{
	internal class DbIdProviderSequenceOracle : DbIdProviderSequence
	{
		public DbIdProviderSequenceOracle(DatabaseInfo dbInfo, TableInfo sequence) : base(dbInfo, sequence)
		{
		}

		protected override string CommandTextGetCurrentValue
		{
			get { return @"SELECT current_value FROM sys.sequences WHERE name = '" + Provider.BuildTableName(TableOrSequence) + @"'"; }
		}

		protected override string CommandTextSetCurrentValue(long number)
		{
			// Setting the value re-creates the sequence starting after number, using the OrReplace
			// create command.
			return BuildCommandTextCreateSequence(number + 1);
		}
	}
}
