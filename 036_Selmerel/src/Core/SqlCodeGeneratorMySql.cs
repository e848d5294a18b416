/*
 * Turns the query tree into MySQL text by overriding base visitor steps while writing into the
 * shared Builder. Identifiers are escaped with backticks, booleans become True/False, and UPDATE
 * writes its FROM and joins before the SET part. Schema changes lean on MySQL idioms:
 * AUTO_INCREMENT, a trailing PRIMARY KEY clause, CHANGE COLUMN, and FOREIGN_KEY_CHECKS toggles.
 * Index, primary key and foreign key drops or adds become guarded scripts: an information_schema
 * lookup stores either the DDL or 'select 1' in @`var`, which is then prepared, executed and
 * deallocated. CreateIndex may call DropIndex first, so both share that same variable and
 * statement name.
 */
using System.Linq;

namespace Selmerel.Core
{
    /// <summary>
    /// code generator of sql queries
    /// </summary>
    public class SqlCodeGeneratorMySql : SqlCodeGenerator
    {
        /// <summary>
        /// construct SqlCodeGeneratorMySql
        /// </summary>
        public SqlCodeGeneratorMySql(SqlBase query, IDbProvider provider, DatabaseInfo dbInfo) : base(query, provider, dbInfo)
        {
            // The subclasses for MariaDB and Aurora set these same two values again in their own
            // constructors.
            SyntaxModifier = new SqlSyntaxModifierMySql(dbInfo);
            IncludeTableAliasInUpdateColumns = true;
        }

        /// <summary>
        /// OpenEscape and CloseEscape are used below to wrap index, table, column and constraint
        /// names in backticks.
        /// </summary>
        protected override string OpenEscape()
        {
            return "`";
        }

        protected override string CloseEscape()
        {
            return "`";
        }

        public override void Constant(SqlConstant constant)
        {
            // Non-null booleans are written as True or False; null values and other types go to
            // the base rendering.
            if (constant.Value != null && constant.DataType == DataType.Boolean)
            {
                Builder.Append((bool)constant.Value ? "True" : "False");
                return;
            }
            base.Constant(constant);
        }

        public override void Update(SqlUpdate update)
        {
            // Order matters: table, FROM, joins, then the SET part, then WHERE, ORDER BY and
            // output, so joins come before SET as in MySQL's multi-table UPDATE.
            BuildUpdateTable(update);

            Builder.Append(NewLine);

            update.From?.Accept(this);
            update.Joins?.Accept(this);

            // A values query selects the alternate SET builder; otherwise the standard assignment
            // list is written.
            if (update.ValuesQuery != null)
            {
                BuildUpdateWithValuesQuery(update);
            }
            else
            {
                BuildStandardUpdate(update);
            }

            update.Where?.CallAccept(this);
            update.OrderBy?.CallAccept(this);
            update.Output?.CallAccept(this);
        }

        protected override void AddIdentity(SqlCreateColumn column)
        {
            // Only identity columns get AUTO_INCREMENT; other columns add nothing here.
            if (column.IsIdentity)
            {
                Builder.Append("AUTO_INCREMENT ");
            }
        }

        protected override void CreateColumns(SqlCreateTable create)
        {
            // The primary key clause is appended after the base column list, inside the same
            // column section.
            base.CreateColumns(create);

            // Identity columns count as key columns even when not flagged IsPrimaryKey; with none,
            // no PRIMARY KEY clause is written.
            var pkColumns = create.Columns.Where(item => item.IsPrimaryKey || item.IsIdentity).ToArray();

            if (!pkColumns.Any())
                return;

            Builder.Append(CreatePrimaryKey(create));
        }

        /// <summary>
        /// Builds the clause from identity or primary key columns in declared order, e.g. Id
        /// (identity) and Code (key) give ",\nPRIMARY KEY (Id, Code)\n"; names are written
        /// unescaped.
        /// </summary>
        public string CreatePrimaryKey(SqlCreateTable create)
        {
            var pkColumns = create.Columns.Where(item => item.IsPrimaryKey || item.IsIdentity).ToArray();
            var primaryKeyPart = $",\nPRIMARY KEY (";

            for (var index = 0; index < pkColumns.Length; index++)
            {
                var column = pkColumns[index];

                if (index > 0)
                    primaryKeyPart += ", ";

                primaryKeyPart += column.Name;
            }

            primaryKeyPart += ")\n";

            return primaryKeyPart;
        }
        public override void DropTable(SqlDropTable table)
        {
            // Uses IF EXISTS so dropping an absent table does not fail.
            Builder.Append(" DROP TABLE IF EXISTS ");
            table.Name?.CallAccept(this);
            Builder.Append(NewLine);
        }

        public override void CreateIndex(SqlCreateIndex index)
        {
            // A drop is emitted first only for non-primary-key indexes; it carries the name, table
            // and constraint flags over to the drop.
            if (index.DropIfExists && !index.IsPrimaryKeyConstraint)
            {
                var dropIndex = new SqlDropIndex
                {
                    IndexName = index.IndexName,
                    TableName = index.TableName,
                    IsUniqueConstraint = index.IsUniqueConstraint,
                    IsPrimaryConstraint = index.IsPrimaryConstraint,
                    IsPkIndex = index.IsPrimaryKeyConstraint,
                };

                DropIndex(dropIndex);
            }

            // An index with no columns writes nothing beyond the optional drop above.
            if (index.Columns.Count > 0)
            {
                if (index.IsPrimaryKeyConstraint == false)
                {
                    // The plain index path: create keyword, attributes, INDEX name, ON table,
                    // column list, then extras, each part on its own line.
                    Builder.Append(GetCreateKeyword(index));
                    AppendIndexAttributes(index);
                    Builder.Append("INDEX ");
                    index.IndexName?.CallAccept(this);
                    Builder.Append(NewLine);
                    Builder.Append(" ON ");
                    index.TableName?.CallAccept(this);
                    Builder.Append(NewLine);

                    AppendIndexColumns(index);
                    Builder.Append(NewLine);
                    AppendCreateIndexExtras(index);
                }

                // For a primary key, a count of existing PRIMARY KEY columns on the table decides
                // the statement: zero gives ALTER TABLE ... ADD CONSTRAINT, anything else gives
                // 'select 1', so re-running does not add a second key.
                if (index.IsPrimaryKeyConstraint)
                {
                    Builder.Append(
                        "set @`var` =if ((SELECT COUNT( k.COLUMN_NAME) FROM information_schema.table_constraints t \n");

                    Builder.Append(
                        "LEFT JOIN information_schema.key_column_usage k USING(constraint_name,table_schema,table_name \n)");
                    Builder.Append(
                        "WHERE t.constraint_type='PRIMARY KEY' AND t.table_schema=DATABASE() AND t.table_name=");
                    Builder.Append($"'{index.TableName}') = 0,\n'ALTER TABLE ");
                    // The constraint name is the index name with "_Name" appended, e.g. index
                    // PK_Orders becomes `PK_Orders_Name`.
                    Builder.Append(
                        $"{OpenEscape()}{index.TableName}{CloseEscape()} ADD CONSTRAINT {OpenEscape()}{index.IndexName}_Name{CloseEscape()} PRIMARY KEY");
                    AppendIndexColumns(index);
                    Builder.Append(
                        " ','select 1');");
                    Builder.Append(NewLine);
                    // The chosen text is run as a prepared statement and then released, so the
                    // same statement name can be reused by later scripts.
                    Builder.Append("prepare stmt from @`var`;");
                    Builder.Append(NewLine);
                    Builder.Append("execute stmt;");
                    Builder.Append(NewLine);
                    Builder.Append("deallocate prepare stmt;");
                }
            }
        }

        protected override void AppendIndexAttributes(SqlCreateIndex index)
        {
            // CLUSTERED is dropped from the attribute list; every other attribute is written as-is
            // with a trailing space.
            foreach (var attribute in index.Attributes)
            {
                if (attribute == "CLUSTERED")
                    continue;

                Builder.Append(attribute + " ");
            }
        }

        public override void DropIndex(SqlDropIndex index)
        {
            // The lookup returns true only when information_schema.statistics has an index of this
            // name on the table in the current database; otherwise @`var` holds 'select 1' and
            // nothing is dropped.
            Builder.Append(
                "set @`var` =if ((SELECT true FROM information_schema.statistics WHERE \nTABLE_SCHEMA = DATABASE() AND TABLE_NAME = ");
            Builder.Append($"'{index.TableName}' AND \nindex_name = '{index.IndexName}'   GROUP BY INDEX_NAME) = true, \n " +
                            $"'DROP INDEX  {OpenEscape()}{index.IndexName}{CloseEscape()}  ON  {OpenEscape()}{index.TableName}{CloseEscape()}',");
            Builder.Append("'select 1');");
            Builder.Append(NewLine);
            Builder.Append("prepare stmt from @`var`;");
            Builder.Append(NewLine);
            Builder.Append("execute stmt;");
            Builder.Append(NewLine);
            Builder.Append("deallocate prepare stmt;");
            // Two line breaks separate this script from whatever CreateIndex writes next.
            Builder.Append(NewLine);
            Builder.Append(NewLine);
        }
        /// <inheritdoc />
        public override void AlterTable(SqlAlterTable sqlAlterTable)
        {
            // The first column's AlterAction selects the branch, and every column is then handled
            // with that action.
            var operation = sqlAlterTable.Columns.Select(s => s.AlterAction).FirstOrDefault();
            var table = sqlAlterTable.Table;
            var tableName = Provider.BuildTableName(table.Schema, table.Name);
            var tablemame = @"ALTER TABLE " + tableName + " ";
            bool addComma = false;
            switch (operation)
            {
                // Add writes one ALTER TABLE with comma-separated ADD COLUMN clauses, each later
                // clause on a new line.
                case AlterTableItemAction.Add:
                    Builder.Append($"{tablemame}");
                    foreach (var col in sqlAlterTable.Columns)
                    {
                        if (addComma)
                        {
                            Builder.Append(NewLine);
                            Builder.Append(", ");
                        }

                        Builder.Append(" ADD COLUMN ");
                        CreateColumn(col.Create);
                        addComma = true;
                    }
                    break;
                // Modify writes a separate ALTER TABLE statement per column, joined by semicolons,
                // with a final semicolon after the loop.
                case AlterTableItemAction.Modify:

                    foreach (var col in sqlAlterTable.Columns)
                    {
                        if (addComma)
                        {
                            Builder.Append(";");
                            Builder.Append(NewLine);
                        }
                        Builder.Append($"{tablemame}");

                        // Non-identity columns get MODIFY name type, NOT NULL when set, and a
                        // quoted DEFAULT when one is given; identity columns are rebuilt through
                        // CreateColumn instead.
                        if (!col.Create.IsIdentity)
                        {
                            AppendAlterColumn(col, false);

                            col.Create.ColumnType?.CallAccept(this);
                            Builder.Append(col.Create.IsNotNull ? " NOT NULL " : " ");
                            if (!string.IsNullOrEmpty(col.Create.DBDefaultValue))
                            {
                                Builder.Append(" DEFAULT ");
                                Builder.Append($" '{col.Create.DBDefaultValue}'");
                            }
                        }
                        else
                        {
                            Builder.Append(" MODIFY ");
                            CreateColumn(col.Create);
                        }

                        addComma = true;
                    }
                    Builder.Append(";");
                    break;
                case AlterTableItemAction.Drop:
                    // If any column names a default constraint, one DROP CONSTRAINT statement
                    // lists every column's constraint name in double quotes before the columns are
                    // dropped.
                    if (sqlAlterTable.Columns.Any(o => !string.IsNullOrEmpty(o.Create.DefaultConstraintName)))
                    {
                        Builder.Append($"{tablemame} DROP CONSTRAINT ");
                        Builder.Append(string.Join(", ",
                            sqlAlterTable.Columns.Select(o => "\"" + o.Create.DefaultConstraintName + "\"")));
                        Builder.Append(NewLine);
                    }

                    // All columns drop in one statement, e.g. A and B give "ALTER TABLE t   DROP
                    // COLUMN  `A` , DROP COLUMN  `B` ".
                    Builder.Append($"{tablemame}  DROP COLUMN ");
                    Builder.Append(string.Join(", DROP COLUMN ",
                        sqlAlterTable.Columns.Select(o => " " + OpenEscape() + o.Create.Name + CloseEscape() + " ")));

                    break;
                case AlterTableItemAction.Rename:
                    // MySQL-specific logic for renaming a column
                    foreach (var col in sqlAlterTable.Columns)
                    {
                        // CHANGE COLUMN restates the type as well as the new name, e.g. Nm to Name
                        // as varchar with length 50 gives "... CHANGE COLUMN `Nm`  `Name` varchar
                        // (50)"; the length is written even for types without one.
                        Builder.Append(
                                $"{tablemame} CHANGE COLUMN {OpenEscape()}{col.Create.PreviousName}{CloseEscape()}  " +
                                $"{OpenEscape()}{col.Create.Name}{CloseEscape()} {col.Create.ColumnType.TypeName} ({col.Create.ColumnType.Length})");
                        Builder.Append(NewLine);
                    }

                    break;
            }

            Builder.Append(NewLine);
        }

        /// <summary>
        /// Writes a line break, an optional comma, then MODIFY and the provider-built column name;
        /// the type is added by the caller.
        /// </summary>
        private void AppendAlterColumn(SqlAlterTableColumn column, bool appendComma)
        {
            var comma = appendComma ? "," : string.Empty;
            Builder.Append(NewLine);

            Builder.Append($"{comma} MODIFY ");
            Builder.Append(Provider.BuildColumnName(column.Create.Name) + " ");
        }

        /// <summary>
        /// Writes name, type and NOT NULL only; no default or identity text is added here.
        /// </summary>
        protected override void AddColumn(SqlCreateColumn column)
        {
            Builder.Append(Provider.BuildColumnName(column.Name));
            Builder.Append(" ");
            column.ColumnType?.CallAccept(this);
            Builder.Append(column.IsNotNull ? "NOT NULL " : "");
        }

        /// <inheritdoc />
        public override void CreateColumnType(SqlCreateColumnType columnType)
        {
            Builder.Append(columnType.TypeName);

            // Length is written when the type allows or needs one and it is non-negative, e.g.
            // DECIMAL, 18, 2 gives "DECIMAL(18,2) " and a length of -1 gives "DECIMAL ".
            if ((columnType.AllowsLength || columnType.RequiresLength) && columnType.Length >= 0)
            {
                Builder.Append("(");

                Builder.Append(columnType.Length);

                // A precision of zero is left out, so VARCHAR with length 50 gives "VARCHAR(50) ".
                if (columnType.AllowsPrecision && columnType.Precision != 0)
                {
                    Builder.Append(",");
                    Builder.Append(columnType.Precision);
                }

                Builder.Append(")");
            }

            Builder.Append(" ");
        }

        public override void CreateForeignKey(SqlCreateForeignKey fk)
        {
            var checkIfColumnExist = fk.CheckIfColumnExist;
            // Foreign key checks are turned off around the ALTER so MySQL does not check existing
            // rows against the new key, and are turned back on at the end.
            Builder.Append("SET FOREIGN_KEY_CHECKS = 0;");
            Builder.Append(NewLine);
            Builder.Append("ALTER TABLE ");
            fk.Table?.CallAccept(this);
            Builder.Append(" ADD CONSTRAINT ");
            Builder.Append(Provider.BuildTableName(fk.ConstraintName));
            Builder.Append(" FOREIGN KEY (");
            // Columns are paired by position: the i-th ForeignColumn here matches the i-th
            // PrimaryColumn in the REFERENCES list.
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
            var _ = fk.CheckIfColumnExist;
            Builder.Append(";");
            Builder.Append(NewLine);
            // This final SET has no trailing semicolon or line break; anything appended next
            // follows it directly.
            Builder.Append("SET FOREIGN_KEY_CHECKS = 1");
        }

        public override void DropForeignKey(SqlDropForeignKey dropForeignKey)
        {
            // Same guarded pattern as DropIndex: the drop runs only when TABLE_CONSTRAINTS lists a
            // FOREIGN KEY of this name on the table in the current database.
            Builder.Append("set @`var` =if ((SELECT true FROM information_schema.TABLE_CONSTRAINTS WHERE \nCONSTRAINT_SCHEMA = DATABASE() AND TABLE_NAME = ");
            Builder.Append($"'{dropForeignKey.Table.Name}' AND \nCONSTRAINT_NAME = '{dropForeignKey.Name.Name}' AND \nCONSTRAINT_TYPE = 'FOREIGN KEY') = true,\n'ALTER TABLE ");
            Builder.Append(
                $"{OpenEscape()}{dropForeignKey.Table.Name}{CloseEscape()} drop foreign key {OpenEscape()}{dropForeignKey.Name.Name}{CloseEscape()}','select 1');");
            Builder.Append(NewLine);
            Builder.Append("prepare stmt from @`var`;");
            Builder.Append(NewLine);
            Builder.Append("execute stmt;");
            Builder.Append(NewLine);
            Builder.Append("deallocate prepare stmt;");
            Builder.Append(NewLine);
        }
    }
}
