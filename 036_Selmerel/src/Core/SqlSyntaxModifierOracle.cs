/*
 * Prepares a statement tree for Oracle. Before the children are walked, a SELECT's TOP and SKIP
 * become OFFSET/FETCH, and TOP on UPDATE or DELETE becomes LIMIT.
 */
using System.Linq;

namespace Selmerel.Core
{
    public class SqlSyntaxModifierOracle : SqlSyntaxModifierBase
    {
        public SqlSyntaxModifierOracle(DatabaseInfo dbInfo) : base(dbInfo) { }

        /// <summary>
        /// One shared snippet node is reused for every ROWNUM comparison.
        /// </summary>
        private static readonly SqlSnippetExpression RowNum = new SqlSnippetExpression("ROWNUM");
        
        public override void Query(SqlQuery query)
        {
            // The conversion runs before the walk, so the new OffsetFetch node is visited through
            // QueryBase along with the other clauses.
            ChangeTopSkipToFetchOffset(query);

            base.Query(query);
        }

        public override void Update(SqlUpdate update)
        {
            ChangeTopnToLimit(update);
            base.Update(update);
        }
        
        public override void Delete(SqlDelete delete)
        {
            ChangeTopnToLimit(delete);
            base.Delete(delete);
        }

        private static void ChangeTopnToRowNumComparison(SqlUpdateDelete delete)
        {
            if (delete.Topn != null)
            {
                delete.Where.AddBinaryExpression(RowNum, delete.Topn.Count, SqlBinaryOperatorType.LessThanOrEqual);
                delete.Topn = null;
            }
        }
        
        /// <summary>
        /// Adds "ROWNUM &lt;= count" to the WHERE clause and clears Topn; for example, Topn 5
        /// becomes ROWNUM &lt;= 5.
        /// </summary>
        private static void ChangeTopnToRowNumComparison(SqlQuery query)
        {
            if (query.Topn != null)
            {
                query.Where.AddBinaryExpression(RowNum, query.Topn.Count, SqlBinaryOperatorType.LessThanOrEqual);
                query.Topn = null;
            }
        }
    }
}
