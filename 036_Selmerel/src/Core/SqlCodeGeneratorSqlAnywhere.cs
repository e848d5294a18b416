/*
 * Generates SQL Anywhere SQL by reusing the SAP HANA generator, changing only boolean constants
 * and the merge statement.
 */
using System.Linq;

namespace Selmerel.Core
{
    public class SqlCodeGeneratorSqlAnywhere : SqlCodeGeneratorSapHana
    {
        public SqlCodeGeneratorSqlAnywhere(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo)
              : base(query, provider, dbInfo)
        {
            SyntaxModifier = new SqlSyntaxModifierSqlAnywhere(dbInfo);
        }

        public override void Constant(SqlConstant constant)
        {
            if (constant.Value != null && constant.DataType == DataType.Boolean)
            {
                // SQL Anywhere booleans are written as 1 and 0 rather than the True and False used
                // by the parent.
                Builder.Append((bool)constant.Value ? "1" : "0");
                return;
            }
            base.Constant(constant);
        }

        public override void Merge(SqlMerge merge)
        {
            // The parent merge is not called, so the target alias and merge keys are written as
            // given; WHEN clauses still go through the inherited WhenMatched.
            Builder.Append("MERGE INTO ");
            merge.TargetTable?.CallAccept(this);
            Builder.Append(NewLine);
            if (merge.SourceTable != null)
            {
                Builder.Append("USING ");
                merge.SourceTable.CallAccept(this);
                Builder.Append(NewLine);
            }

            IndentLevel++;

            JoinKeys(merge.MergeKeys.ToArray());
            IndentLevel--;
            Builder.Append(NewLine);
            foreach (var action in merge.WhenMatchedActions)
            {
                action.CallAccept(this);
            }

            Builder.Append(";");
        }
    }
}
