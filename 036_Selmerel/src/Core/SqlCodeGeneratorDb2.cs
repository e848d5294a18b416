/*
 * Adapts the base generator for Db2 in three places: MERGE match wording, typed nulls and sequence
 * values.
 */
using System.Linq;

namespace Selmerel.Core
{
    public class SqlCodegeneratorDb2 : SqlCodeGenerator
    {
        public SqlCodegeneratorDb2(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo)
            : base(query, provider, dbInfo)
        {
        }

        protected override string GetMatchedClause(SqlWhenMatched whenMatched)
        {
            // NotFoundInTarget yields NOT MATCHED; every other FoundType yields MATCHED.
            return whenMatched.FoundType switch
            {
                FoundType.NotFoundInTarget or
                FoundType.NotFoundInTarget => "NOT MATCHED",
                _ => "MATCHED"
            };
        }

        public override void Null(SqlNull Null)
        {
            // Every null is written as a cast to VARCHAR(1), so the literal carries a type; the
            // argument is never read.
            Builder.Append("CAST(NULL AS VARCHAR(1))");
        }

        public override void SequenceNextValue(SqlSequenceNextValue sequenceNextValue)
        {
            Builder.Append("NEXT VALUE FOR ");
            sequenceNextValue.Name.CallAccept(this);
        }
    }
}
