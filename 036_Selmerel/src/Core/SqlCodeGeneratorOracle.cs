/*
 * Renders Oracle SQL by overriding base visitor steps while writing into the shared Builder. It
 * covers Oracle syntax: || for concatenation, CREATE OR REPLACE, name.NEXTVAL, CONNECT BY and
 * START WITH, and TO_DATE for date constants. Some DDL is taken from the provider: table drop
 * scripts, schema-qualified names and date strings. Sequence drops with an existence check are
 * wrapped in a PL/SQL block, and primary key or unique indexes are sent to the base constraint
 * builder instead of CREATE INDEX.
 */
using System;

namespace Selmerel.Core
{
    /// <summary>
    /// code generator of sql queries
    /// </summary>
    public class SqlCodeGeneratorOracle : SqlCodeGenerator
    {
        /// <summary>
        /// construct SqlCodeGeneratorOracle
        /// </summary>
        public SqlCodeGeneratorOracle(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo)
        {
            // Installs the Oracle syntax modifier used in place of the base one.
            SyntaxModifier = new SqlSyntaxModifierOracle(dbInfo);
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

        protected override string GetCreateKeyword(SqlCreate create)
        {
            // OrReplace on the create node adds OR REPLACE; otherwise a plain CREATE is written.
            return create.OrReplace ? "CREATE OR REPLACE " : "CREATE ";
        }

        protected override string GetBinaryOperatorTextWithSpaces(SqlBinaryOperator binaryOperator)
        {
            // Only concatenation is changed here; every other operator keeps its base text.
            if (binaryOperator.Operator == SqlBinaryOperatorType.Concatenate)
                return " || ";

            return base.GetBinaryOperatorTextWithSpaces(binaryOperator);
        }

        public override void SequenceNextValue(SqlSequenceNextValue sequenceNextValue)
        {
            sequenceNextValue.Name.CallAccept(this);
            // AppendLine puts a line break after .NEXTVAL, e.g. "SEQ_ORDERS.NEXTVAL" followed by a
            // newline.
            Builder?.AppendLine(".NEXTVAL");
        }

        public override void DropSequence(SqlDropSequence dropSequence)
        {
            // When CheckIfExists is false only the base DROP is written.
            if (dropSequence.CheckIfExists == false)
            {
                base.DropSequence(dropSequence);
                return;
            }

            // The sequence name is built from schema and name by the provider.
            var tableName = Provider.BuildTableName(dropSequence.Name.Schema, dropSequence.Name.Name);

            // EXECUTE IMMEDIATE runs the drop inside a PL/SQL block; the handler ignores the error
            // whose SQLCODE is -2289 and re-raises any other error.
            var dropscript = "BEGIN\r\n    EXECUTE IMMEDIATE 'DROP SEQUENCE " + tableName + "';\r\n    EXCEPTION\r\n        WHEN OTHERS THEN\r\n        IF SQLCODE != -2289 THEN\r\n            RAISE;\r\n        END IF;\r\n END;";

            Builder.AppendLine(dropscript);
        }

        public override void ConnectBy(SqlConnectBy connectBy)
        {
            // AppendLine puts the condition on the next line; PRIOR is added on each side whose
            // flag is set, e.g. PriorLeft with Id and ParentId gives "PRIOR Id = ParentId".
            Builder.AppendLine("CONNECT BY ");

            if (connectBy.PriorLeft)
                Builder.Append("PRIOR ");

            if (connectBy.Left != null)
                connectBy.Left.Accept(this);

            // The equals sign is always written, even when one side is null.
            Builder.Append(" = ");

            if (connectBy.PriorRight)
                Builder.Append("PRIOR ");

            connectBy.Right?.Accept(this);
            Builder.Append(NewLine);
        }

        public override void StartWith(SqlStartWith startWith)
        {
            // Writes START WITH followed by the root condition, if any, and a line break.
            Builder.Append("START WITH ");
            if (startWith.Expression != null)
                startWith.Expression.Accept(this);

            Builder.Append(NewLine);
        }

        public override void Parameter(SqlCommandParameter parameter)
        {
            // Writes the provider's parameter prefix on its own; the parameter node is not read.
            Builder.Append(Provider.ParameterPrefix);
        }

        public override void DropTable(SqlDropTable table)
        {
            // The whole drop text comes from the provider, built from the table's TableInfo.
            var drop = Provider.GetDropTableScript(table.Name.TableInfo);
            Builder.Append(drop);
            Builder.Append(NewLine);
        }

        public override void Constant(SqlConstant constant)
        {
            // Non-null dates are formatted by the provider and wrapped as
            // TO_DATE(value,'yyyy-MM-dd HH24:MI:SS'), so the provider string must match that mask;
            // other constants use the base rendering.
            if (constant.Value != null && constant.DataType == DataType.Date)
            {
                var dt = Provider.GetDateTimeString(Convert.ToDateTime(constant.Value));
                dt = "TO_DATE (" + dt + ",'yyyy-MM-dd HH24:MI:SS')";
                Builder.Append(dt);
                return;
            }
            base.Constant(constant);
        }

        public override void CreateForeignKey(SqlCreateForeignKey fk)
        {
            // Unlike the MySQL version, there is no foreign key check toggle and no trailing
            // semicolon; the table name is schema-qualified by the provider.
            var tablename = Provider.BuildTableName(fk.Table.Schema, fk.Table.Name);
            Builder.Append($"ALTER TABLE {tablename} \n");
            Builder.Append(
                $" ADD CONSTRAINT {Provider.BuildTableName(fk.Name)} \n");
            Builder.Append(" FOREIGN KEY (");
            // Columns are paired by position: the i-th ForeignColumn matches the i-th
            // PrimaryColumn in REFERENCES.
            for (int i = 0; i < fk.Columns.Count; i++)
            {
                SqlForeignKeyColumn col = fk.Columns[i];
                if (i != 0)
                {
                    Builder.Append(", ");
                }

                Builder.Append(Provider.BuildColumnName(col.ForeignColumn));
            }

            Builder.Append(")");
            Builder.Append(NewLine);

            Builder.Append("REFERENCES ");
            fk.References?.CallAccept(this);

            Builder.Append("(");
            for (int i = 0; i < fk.Columns.Count; i++)
            {
                SqlForeignKeyColumn col = fk.Columns[i];
                if (i != 0)
                {
                    Builder.Append(", ");
                }

                Builder.Append(Provider.BuildColumnName(col.PrimaryColumn));
            }

            Builder.Append(")");

            Builder.Append(NewLine);
        }

        public override void CreateIndex(SqlCreateIndex index)
        {
            // Primary key and unique indexes become constraints through the base builder instead
            // of CREATE INDEX.
            if (index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
            {
                CreateConstraint(index);
            }
            else
            {
                Builder.Append(GetCreateKeyword(index));
                AppendIndexAttributes(index);
                // The index name is qualified with the table's schema, not the index name's own
                // schema.
                var indexName = Provider.BuildTableName(index.TableName.Schema, index.IndexName.Name);
                Builder.Append("INDEX ");

                Builder.Append(indexName);
                Builder.Append(NewLine);

                Builder.Append(" ON ");
                index.TableName?.CallAccept(this);
                Builder.Append(NewLine);

                AppendIndexColumns(index);

                // INCLUDE is written only when the provider supports it and the list is not empty,
                // e.g. A and B give INCLUDE (A,B) with each name escaped; the first column opens
                // the clause and later ones are comma-separated.
                if (Provider.SupportsIndexIncludeColumns)
                {
                    for (int i = 0; i < index.IncludeColumns.Count; i++)
                    {
                        string column = index.IncludeColumns[i];

                        if (i != 0)
                        {
                            Builder.Append(",");
                        }
                        else
                        {
                            Builder.Append(NewLine);
                            Builder.Append("INCLUDE (");
                        }

                        Builder.Append(OpenEscape());
                        Builder.Append(column);
                        Builder.Append(CloseEscape());
                    }

                    if (index.IncludeColumns.Count > 0)
                    {
                        Builder.Append(")");
                    }
                }
            }

            // Both paths end with a line break and the index extras.
            Builder.Append(NewLine);
            AppendCreateIndexExtras(index);
        }

        public override void DropIndex(SqlDropIndex index)
        {
            // Drops the schema-qualified index with no existence check.
            var indexName = Provider.BuildTableName(index.IndexName.Schema, index.IndexName.Name);
            Builder.Append($"DROP INDEX {indexName}");
            Builder.Append(NewLine);
        }
    }
}
