using Selmerel.Core;

namespace Selmerel.Database
{
	internal class DbIdProviderSequenceSqlAnywhere : DbIdProviderSequence
	{
		public DbIdProviderSequenceSqlAnywhere(DatabaseInfo dbInfo, TableInfo sequence) : base(dbInfo, sequence)
		{
		}

		protected override string CommandTextGetCurrentValue
		{
			// resume_at in SYSSEQUENCE holds the next value but is read as the current value: the
			// first claim leaves a gap of one and never repeats the number an earlier close set.
			get { return $"SELECT resume_at FROM sys.SYSSEQUENCE WHERE sequence_name = '{TableOrSequence}'"; }
		}

		protected override string CommandTextSetCurrentValue(long number)
		{
			// RESTART WITH sets the value the sequence resumes at.
			return $"ALTER SEQUENCE {Provider.BuildTableName(TableOrSequence)} RESTART WITH {number + 1}";
		}
	}
}
