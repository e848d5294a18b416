using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Base for database-backed cached lookups: adds the lookup database, an optional shared connection
/// and a persistent cache file to the cached lookup map.
/// </summary>
public abstract class DataflowItemDataCachedLookupMapDb : DataflowItemDataCachedLookupMap,
    IContainsReferenceToAction,
    IHasDbInfo,
    IPersistedCachedLookup,
    IAppliesSharedConnectionInfo
{
    /// <summary>
    /// Name of the persistent cache
    /// </summary>
    [Parameterize("PersistedCacheName")]
    public override string PersistentCacheFileName
    {
        get => PersistentCacheFileNameResolved.UncPath;
        // The UNC path is updated with the path, so the getter can return a
        // fuller UNC path than the one that was set.
        set => PersistentCacheFileNameResolved.SetPath(value, true);
    }

    public override IEnumerable<FilePath> FilePaths
    {
        get
        {
            // With no persistent cache path, no empty entry is added to the file list.
            if (string.IsNullOrWhiteSpace(PersistentCacheFileNameResolved?.UncPath))
                return base.FilePaths;

            return base.FilePaths.Concat(new[] { PersistentCacheFileNameResolved });
        }
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        // With a shared connection the connection is checked where it is defined, so the database
        // check below is skipped; the detached and ReturnAll checks still run.
        if (verifier.VerifyDbItems && !SharingConnection)
        {
            try
            {
                // A provider failure becomes a verifier message rather than stopping verification.
                DbInfo?.GetProvider().VerifyDatabaseInfo(DbInfo, true);
            }
            catch (DbProviderException ex)
            {
                verifier.AddMessage(name, ex.Message);
            }
        }

        if (IsDetached && MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnAll)
            verifier.AddMessage(Name,
                Localizable.Messages.DetachedLookupCannotBeUsedWithReturnAllOptionForMultipleMatches.Text);

        if (MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnAll
            && !verifier.Document.AllowsSetTransformations)
            verifier.AddMessage(Name, Localizable.Messages.ReturnAllIsNotPermittedInWorkflow.Text);
    }


    public bool SharingConnection { get; set; }
    public string SharedConnectionName { get; set; }
    public ServerSharedConnectionType ConnectionType => ServerSharedConnectionType.Database;

    /// <summary>
    /// Number of database command to create in pool, so that we need not to create them repeatedly many times.
    /// </summary>
    public int CommandPoolSize { get; set; } = 5;

    /// <summary>
    /// Connection to Lookup Database
    /// </summary>
    [ParameterContainer("DatabaseTable")]
    public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo();
}
