
/*
 * Generates SQLite SQL: row locking is dropped from queries, and insert output is moved to a
 * trailing RETURNING clause whose columns are written through a flag that switches the
 * select-column path.
 */
namespace Selmerel.Core
{
    public class SqlCodeGeneratorSqlite : SqlCodeGenerator
    {
        private bool inOutput;

        public SqlCodeGeneratorSqlite(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo)
              : base(query, provider, dbInfo)
        {
            SyntaxModifier = new SqlSyntaxModifierSqlite(dbInfo);
        }

        public override void Query(SqlQuery query)
        {
            query.ForUpdate = false;
            base.Query(query);
        }

        public override void Insert(SqlInsert insert)
        {
            // Output is hidden from the base insert so it is not emitted in its usual place, then
            // restored and written at the end as RETURNING.
            var output = insert.Output;
            insert.Output = null;
            base.Insert(insert);
            insert.Output = output;

            insert.Output?.CallAccept(this);
        }

        public override void Output(SqlOutput output)
        {
            Builder.Append(" RETURNING "); 

            // Resetting the shared column counter means the first RETURNING column gets no leading
            // comma; the flag must be cleared afterwards so later select lists take the base path.
            selectColumnIndex = 0;
            inOutput = true;
            output.SelectItems?.ForEach(CallAccept);
            inOutput = false;
        }

        public override void SelectItemColumn(SqlSelectItemColumn selectItemColumn)
        {
            if (!inOutput)
            {
                base.SelectItemColumn(selectItemColumn);
                return;
            }

            if (selectColumnIndex > 0)
            {
                Builder.Append(", "); 
            }

            // Columns in RETURNING are written without a table prefix.
            Builder.Append(GetColumnName(selectItemColumn.Column, false));
            
            if (!string.IsNullOrEmpty(selectItemColumn.Alias))
            {
                Builder.Append(" AS "); 
                Builder.Append(GetAlias(selectItemColumn.Alias));
            }
            
            selectColumnIndex++;
        }   
    }
}
