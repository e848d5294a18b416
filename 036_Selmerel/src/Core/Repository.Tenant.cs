using System;
using System.Linq;
using Selmerel.DataContracts;

namespace Selmerel.Core;

public static partial class Repository
{
    /// <summary>
    /// The tenant repository upgrade script for SQL Server and for PostgreSQL, each the upgrade
    /// pair read as one batch, with the tenant schema placeholder left for the caller to fill in.
    /// </summary>
    public static (string SqlServerScript, string PostgreSqlScript) GetTenantUpgradeScript()
    {
        return (ReadUpgradeScript(DataProviderType.SqlServer), ReadUpgradeScript(DataProviderType.PostgreSql));
    }

    /// <summary>
    /// The script that drops the tenant's schema in dbInfo with everything in it.
    /// </summary>
    public static string GetSchemaTenantDeleteScript(DatabaseInfo dbInfo, DataProviderType type)
    {
        return GetDropSchemaScript(dbInfo.Schema, type);
    }

    /// <summary>
    /// The script that drops the tenant's action template (vector) schema in dbInfo with everything
    /// in it.
    /// </summary>
    public static string GetTemplateSchemaTenantDeleteScript(DatabaseInfo dbInfo, DataProviderType type)
    {
        return GetDropSchemaScript(dbInfo.Schema, type);
    }

    /// <summary>
    /// Null when the scripts for that provider are not shipped, so tenants on other providers can
    /// still be upgraded.
    /// </summary>
    private static string ReadUpgradeScript(DataProviderType type)
    {
        var scripts = GetRepositoryScriptStreams(type, isUpgrade: true);
        if (scripts.Any(details => details.Stream == null))
        {
            scripts.ForEach(details => details.Stream?.Dispose());
            return null;
        }

        return string.Join(Environment.NewLine, scripts.Select(details => ReadScript(details, type)));
    }

    /// <summary>
    /// PostgreSQL drops the schema with CASCADE; SQL Server drops its views, foreign keys, tables,
    /// procedures and functions first, then the schema. The schema name is quoted as an identifier.
    /// </summary>
    private static string GetDropSchemaScript(string schema, DataProviderType type)
    {
        if (string.IsNullOrWhiteSpace(schema))
        {
            throw new ArgumentException("The tenant schema is not set.", nameof(schema));
        }

        if (type == DataProviderType.PostgreSql)
        {
            return $"DROP SCHEMA IF EXISTS \"{schema.Replace("\"", "\"\"")}\" CASCADE";
        }

        var name = schema.Replace("'", "''");
        return $@"DECLARE @schema sysname = N'{name}';
DECLARE @sql nvarchar(max) = N'';
SELECT @sql += N'DROP VIEW ' + QUOTENAME(s.name) + N'.' + QUOTENAME(o.name) + N';' FROM sys.views o JOIN sys.schemas s ON o.schema_id = s.schema_id WHERE s.name = @schema;
SELECT @sql += N'ALTER TABLE ' + QUOTENAME(s.name) + N'.' + QUOTENAME(t.name) + N' DROP CONSTRAINT ' + QUOTENAME(f.name) + N';' FROM sys.foreign_keys f JOIN sys.tables t ON f.parent_object_id = t.object_id JOIN sys.schemas s ON t.schema_id = s.schema_id WHERE s.name = @schema;
SELECT @sql += N'DROP TABLE ' + QUOTENAME(s.name) + N'.' + QUOTENAME(o.name) + N';' FROM sys.tables o JOIN sys.schemas s ON o.schema_id = s.schema_id WHERE s.name = @schema;
SELECT @sql += N'DROP PROCEDURE ' + QUOTENAME(s.name) + N'.' + QUOTENAME(o.name) + N';' FROM sys.procedures o JOIN sys.schemas s ON o.schema_id = s.schema_id WHERE s.name = @schema;
SELECT @sql += N'DROP FUNCTION ' + QUOTENAME(s.name) + N'.' + QUOTENAME(o.name) + N';' FROM sys.objects o JOIN sys.schemas s ON o.schema_id = s.schema_id WHERE s.name = @schema AND o.type IN ('FN', 'IF', 'TF');
EXEC sp_executesql @sql;
IF SCHEMA_ID(@schema) IS NOT NULL EXEC (N'DROP SCHEMA ' + QUOTENAME(@schema));";
    }
}
