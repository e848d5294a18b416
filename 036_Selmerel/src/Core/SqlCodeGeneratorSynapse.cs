/*
 * Adapts the SQL Server generator to Synapse by overriding only its index and constraint DDL.
 * Primary key and unique constraints are marked NOT ENFORCED, index creation is skipped for '#'
 * temp tables, and a plain index is dropped with DROP INDEX name ON table. Everything else,
 * including the existence checks, comes from the SQL Server generator.
 */
using System.Linq;

namespace Selmerel.Core;

public class SqlCodeGeneratorSynapse : SqlCodeGeneratorSqlServer
{
    public SqlCodeGeneratorSynapse(SqlBase query,
        IDbProvider provider,
        DatabaseInfo dbInfo) :
        base(query, provider, dbInfo)
    {
    }

    protected override void CreateConstraint(SqlCreateIndex index)
    {
        base.CreateConstraint(index);

        if (index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
        {
            // The NOT ENFORCED suffix is added only to primary key and unique constraints, after
            // the base has written the constraint text.
            Builder.Append(" NOT ENFORCED");
        }
    }

    protected override void GetCreateIndexScript(SqlCreateIndex index)
    {
        if (index.IsPrimaryKeyConstraint || index.IsUniqueConstraint)
        {
            CreateConstraint(index);
            return;
        }
        else if (index.TableName.Name[0] == '#') //check for temp tables
            return;

        Builder.Append(GetCreateKeyword(index));

        AppendIndexAttributes(index);

        Builder.Append("INDEX ");
        index.IndexName?.CallAccept(this);
        Builder.Append(NewLine);
        Builder.Append(" ON ");
        Builder.Append(Provider.BuildTableName(index.TableName.Schema, index.TableName.Name));
        Builder.Append(NewLine);

        AppendIndexColumns(index);

        if (Provider.SupportsIndexIncludeColumns && !index.IsClustered)
        {
            CreateIncludeColumnScript(index);
        }
    }

    public override void DropIndex(SqlDropIndex index)
    {
        Builder.Append("DECLARE @IsPrimary BIT, @IsUnique BIT, @IsExist BIT");
        Builder.Append(NewLine);
        Builder.Append(
            $"SELECT @IsExist = 1, @IsUnique = is_unique_constraint, @IsPrimary = is_primary_key FROM sys.indexes WHERE name = '{index.IndexName?.Name}' AND object_id = OBJECT_ID('{index.TableName.Schema}.{index.TableName.Name}')");
        Builder.Append(NewLine);
        Builder.Append("IF (@IsExist = 1)");
        Builder.Append(NewLine);
        Builder.Append("BEGIN");
        IndentLevel++;
        Builder.Append(NewLine);
        Builder.Append("IF (@IsPrimary = 1 OR @IsUnique = 1)");
        Builder.Append(NewLine);
        Builder.Append("BEGIN");
        IndentLevel++;
        Builder.Append(NewLine);
        Builder.Append("ALTER TABLE ");
        Builder.Append(Provider.BuildTableName(index.TableName.Schema, index.TableName.Name));
        Builder.Append(" DROP CONSTRAINT ");
        index.IndexName?.CallAccept(this);
        IndentLevel--;
        Builder.Append(NewLine);
        Builder.Append("END");
        Builder.Append(NewLine);
        Builder.Append("ELSE");
        Builder.Append(NewLine);
        Builder.Append("BEGIN");
        IndentLevel++;
        Builder.Append(NewLine);
        Builder.Append(" DROP INDEX ");
        // Unlike the SQL Server form (table.index), the index name comes first here and the table
        // follows after ON.
        Builder.Append(Provider.BuildTableName(index.IndexName.Name));
        Builder.Append(" ON ");
        Builder.Append(Provider.BuildTableName(index.TableName.Schema, index.TableName.Name));
        IndentLevel--;
        Builder.Append(NewLine);
        Builder.Append("END");
        Builder.Append(NewLine);
        IndentLevel--;
        Builder.Append(NewLine);
        Builder.Append("END");
        Builder.Append(NewLine);
    }
}
