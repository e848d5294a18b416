/*
 * Id generator whose provider draws values from a database sequence. The TableInfo given here
 * names that sequence.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
	internal class DbIdGeneratorSequence : DbIdGenerator
	{
		public DbIdGeneratorSequence(DatabaseInfo dbInfo, TableInfo sequenceInfo, bool resetOnTerminate) : base(dbInfo, sequenceInfo, resetOnTerminate)
		{
		}

		protected override IDbIdProvider CreateIdProvider()
		{
			return DbInfo.GetProvider().CreateIdProviderSequence(DbInfo, TableInfo);
		}
	}
}
