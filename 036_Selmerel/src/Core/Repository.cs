using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.Core;

/// <summary>
/// The SQL scripts that build the multitenant catalog and a tenant's repository. The scripts are
/// embedded resources named after the data provider, for example
/// Selmerel.DataContracts.Resources.CreateRepositoryPostgreSql.sql.
/// </summary>
public static partial class Repository
{
    private const string ResourcePrefix = "Selmerel.DataContracts.Resources.";

    /// <summary>
    /// Token in the repository scripts that is replaced by the tenant schema.
    /// </summary>
    public const string TenantSchemaPlaceholder = "<repo_db_schema>";

    /// <summary>
    /// Token in the multitenant catalog scripts that is replaced by
    /// MultiTenancyConstants.StrMultiTenantDbSchema.
    /// </summary>
    public const string MultitenantSchemaPlaceholder = "<multitenant_db_schema>";

    private static readonly Assembly ScriptAssembly = typeof(Repository).Assembly;

    /// <summary>
    /// A line holding only GO ends one command of a script.
    /// </summary>
    private static readonly Regex CommandSeparator = new(@"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);

    /// <summary>
    /// The multitenant catalog script: the create script for a new catalog, the upgrade script
    /// for an existing one.
    /// </summary>
    public static List<RepositoryGenerationDetails> GetMultitenantRepositoryScriptStreams(DataProviderType type, bool isUpgrade = false)
    {
        var script = isUpgrade
            ? $"{ResourcePrefix}UpgradeMultitenantRepository{type}.sql"
            : $"{ResourcePrefix}CreateMultitenantRepository{type}.sql";

        return new List<RepositoryGenerationDetails> { CreateRepositoryGenerationDetails(script) };
    }

    /// <summary>
    /// The tenant repository scripts: create and default data for a new repository, or the
    /// upgrade pair for an existing one.
    /// </summary>
    public static List<RepositoryGenerationDetails> GetRepositoryScriptStreams(DataProviderType type, bool isUpgrade = false)
    {
        var scripts = isUpgrade
            ? new[] { $"{ResourcePrefix}UpgradeRepository{type}.sql", $"{ResourcePrefix}UpgradeDefaultRepositoryData{type}.sql" }
            : new[] { $"{ResourcePrefix}CreateRepository{type}.sql", $"{ResourcePrefix}InsertDefaultRepositoryData{type}.sql" };

        return scripts.Select(CreateRepositoryGenerationDetails).ToList();
    }

    /// <summary>
    /// The commands that build (or upgrade) the multitenant catalog, in the order they must run,
    /// with the catalog schema filled in.
    /// </summary>
    public static List<string> GetMultitenantScriptCommands(DataProviderType type, bool isUpgrade)
    {
        var commands = new List<string>();

        foreach (var details in GetMultitenantRepositoryScriptStreams(type, isUpgrade))
        {
            var script = ReadScript(details, type)
                .Replace(MultitenantSchemaPlaceholder, MultiTenancyConstants.StrMultiTenantDbSchema);
            commands.AddRange(SplitScript(script));
        }

        return commands;
    }

    /// <summary>
    /// Runs the repository scripts against the tenant's database and schema. A new repository
    /// also gets the given user.
    /// </summary>
    public static void BuildTenantRepository(TenantInfo tenantInfo, User user, bool isUpgrade)
    {
        var dbInfo = tenantInfo.ServerDbInfo;
        var provider = dbInfo.GetProvider();
        var schema = string.IsNullOrEmpty(dbInfo.Schema) ? provider.GetDefaultSchema(dbInfo) : dbInfo.Schema;

        using var connection = dbInfo.CreateAndOpenConnection(HostConnectionUsage.Repository);

        foreach (var details in GetRepositoryScriptStreams(dbInfo.DataProvider, isUpgrade))
        {
            var script = ReadScript(details, dbInfo.DataProvider).Replace(TenantSchemaPlaceholder, schema);

            foreach (var command in SplitScript(script))
            {
                provider.ExecuteNonQuery(command, connection, dbInfo);
            }
        }

        if (!isUpgrade && user != null)
        {
            new UserInfoPersister(dbInfo).Save(user, connection);
        }
    }

    private static RepositoryGenerationDetails CreateRepositoryGenerationDetails(string script)
    {
        return new RepositoryGenerationDetails(ScriptAssembly.GetManifestResourceStream(script), GetFileName(script));
    }

    /// <summary>
    /// "Selmerel.DataContracts.Resources.CreateRepositoryX.sql" gives "CreateRepositoryX.sql".
    /// </summary>
    private static string GetFileName(string script)
    {
        var split = script.Split('.');
        return $"{split[split.Length - 2]}.{split[split.Length - 1]}";
    }

    private static string ReadScript(RepositoryGenerationDetails details, DataProviderType type)
    {
        if (details.Stream == null)
        {
            throw new CPException($"The repository script {details.Name} for {type} is missing.");
        }

        using var stream = details.Stream;
        return stream.ConvertToString();
    }

    private static IEnumerable<string> SplitScript(string script)
    {
        return CommandSeparator.Split(script)
            .Where(command => !string.IsNullOrWhiteSpace(command))
            .Select(command => command.Trim());
    }
}
