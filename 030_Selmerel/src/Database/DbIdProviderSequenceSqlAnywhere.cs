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
			// resume_at in SYSSEQUENCE is read as the current value.
			get { return $"SELECT resume_at FROM sys.SYSSEQUENCE WHERE sequence_name = '{TableOrSequence}'"; }
		}

		protected override string CommandTextSetCurrentValue(long number)
		{
			// RESTART WITH sets the value the sequence resumes at.
			return $"ALTER SEQUENCE {Provider.BuildTableName(TableOrSequence)} RESTART WITH {number}";
		}
	}
}
