/*
 * Maps each relational join type to the matching SQL join type, and any other value falls back to
 * an inner join.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
    public static class RelationalJoinTypeExtensionMethods
    {
        public static SqlJoinType GetSqlJoinType(this RelationalJoinType type)
        {
            switch (type)
            {
                case RelationalJoinType.Inner: return SqlJoinType.Inner;
                case RelationalJoinType.LeftOuter: return SqlJoinType.LeftOuter;
                case RelationalJoinType.RightOuter: return SqlJoinType.RightOuter;
                case RelationalJoinType.FullOuter: return SqlJoinType.FullOuter;
                default: return SqlJoinType.Inner;
            }
        }
    }
}
