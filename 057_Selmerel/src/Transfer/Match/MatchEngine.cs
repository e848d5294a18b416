/*
 * Runs record matching against a database: input records go to a preprocessor, and each processed
 * result is combined with its input into an engine record and handed to a persister. When the
 * preprocessor reports completion, the persister is closed and indexes are built on the match
 * database. Results are read back through a MatchDbReader, pass by pass in the order of
 * Settings.MatchPasses, either as matching pairs or as lookup results. Closing the engine blocks
 * until the preprocessor has finished, so persisting ends before the base close step runs.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Match;

public class MatchEngine : FlowProcessor
{
    private readonly DatabaseInfo DbInfo;
    private MatchDbCreator DbCreator;

    public int ErrorCount = 0;
    public int RecordCount { get; set; }
    public TimeSpan ProcessingTime { get; set; }

    MatchDbPersisterBase Persister = null;
    MatchDataPreprocessor Preprocessor = null;

    public MatchEngine(DatabaseInfo dbInfo, MatchSettings settings)
    {
        DbInfo = dbInfo;
        Settings = settings;
    }

    private MatchSettings Settings { get; }

    /// <summary>
    /// The preprocessor's result is cast to a FieldValue array, so any other result type throws
    /// here instead of reaching the persister.
    /// </summary>
    private void Preprocessor_RecordProcessed(object sender, QueuedProcessorEventArgs<MatchInputRecord> e)
    {
        var record = new MatchEngineRecord
        {
            InputValues = e.Item.InputValues,
            RecordType = e.Item.RecordType,
            EngineValues = (FieldValue[])e.Result
        };

        Persister.Process(record);
    }
    
    private void CreateDatabaseIfNeeded()
    {
        // A new index database is built unless an existing one is reused, but MatchesFound is
        // ensured and truncated on every call, so earlier matches never mix with this run's.
        DbCreator = new MatchDbCreator(DbInfo, Settings);
        
        if (!Settings.UseExistingMatchIndexDb)
        {
            DbCreator.Create();
        }
        
        DbCreator.CreateMatchesFoundTableIfNeeded();
        
        DbInfo.GetProvider().ExecuteNonQuery(DbInfo.GetProvider().GetTruncateTableScript(
            new TableInfo
            {
                Name = "MatchesFound", 
                Schema = DbInfo.Schema
            }), DbInfo);
    }
    
    /// <summary>
    /// Get the largest cluster information.
    /// </summary>
    /// <returns>The information about the largest found cluster.</returns>
    public MatchClusterInfo GetMaxClusterInfo(MatchPass pass, int index)
    {
        using var reader = new MatchDbReader(Settings, DbInfo);
        reader.Initialize();
        return reader.GetLargestCluster(pass, index);
    }

    /// <summary>
    /// Returns null when no cluster is found; the cluster-size check is used for its throw. With
    /// the default limit of 200, a cluster of 201 aborts the run and a cluster of 200 passes.
    /// </summary>
    private MatchClusterInfo CheckForMaxClusterSize(MatchPass pass, int index)
    {
        var info = GetMaxClusterInfo(pass, index);

        if (info == null)
        {
            return null;
        }

        if (info.Count > Settings.MaximumClusterSize)
        {
            const string msg =
                "Match pass {0} produces cluster that exceed maximum specified size of {1}. " +
                "Found a cluster with values {2} and count {3}. " +
                "Please adjust match keys to create smaller clusters.";

            throw new TransferException(string.Format(msg, pass.Name, Settings.MaximumClusterSize, info.ValueStr, info.Count), null);
        }

        return info;
    }

    public void Process(MatchInputRecord record)
    {
        // Only CPException is caught and reported through RaiseUnhandledException; any other
        // exception propagates to the caller.
        try
        {
            Preprocessor.Process(record);
        }
        catch (CPException ex) //to avoid double wrapping
        {
            RaiseUnhandledException(ex);
        }
    }

    public IEnumerable<MatchInputRecord> FindAll(MatchInputRecord record)
    {
        yield break;
    }

    public MatchInputRecord FindFirst(MatchInputRecord record)
    {
        return null;
    }

    private void Preprocessor_Completed(object sender, EventArgs e)
    {
        ClosePersister();
    }

    protected override void OnClose()
    {
        if (Preprocessor != null)
        {
            Preprocessor.Close();

            //wait until all tasks are done before closing persister
            while (!Preprocessor.IsCompleted)
            {
                // Polls every 100 ms with no timeout, so closing takes as long as the preprocessor
                // needs to drain.
                Thread.Sleep(100);
            }
        }

        base.OnClose();
    }

    protected override void OnTerminate()
    {
        base.Close();

        base.OnTerminate();
    }

    public void EndOfInput()
    {
        Preprocessor?.Close();
    }

    /// <summary>
    /// Persister is nulled after closing so a repeated call skips it, but CreateIndexes runs on
    /// every call and needs DbCreator, which only CreateDatabaseIfNeeded assigns.
    /// </summary>
    private void ClosePersister()
    {
        if (Persister != null)
        {
            Persister.Close();
            Persister = null;
        }

        DbCreator.CreateIndexes();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            base.Close();
        }

        base.Dispose(disposing);
    }

    public IEnumerable<MatchGroup> GetMatchGroups()
    {
        yield break;
    }

    /// <summary>
    /// Runs lazily: the reader opens only when iteration starts and is disposed when it ends or is
    /// abandoned. An oversized cluster throws before its pass is processed, and pairs are returned
    /// only after all passes are done.
    /// </summary>
    public IEnumerable<MatchingPair> GetMatchingPairs()
    {
        using var reader = new MatchDbReader(Settings, DbInfo);

        reader.Initialize();
        
        for (var i = 0; i < Settings.MatchPasses.Count; ++i)
        {
            var pass = Settings.MatchPasses[i];
            CheckForMaxClusterSize(pass, i);
            reader.ProcessPass(pass, i);
        }

        foreach (var pair in reader.GetMatchingPairs())
        {
            yield return pair;
        }
    }
    
    /// <summary>
    /// No cluster-size check is made here, and results stream out pass by pass, in pass order.
    /// </summary>
    public IEnumerable<MatchingPair> GetLookupResults()
    {
        using var reader = new MatchDbReader(Settings, DbInfo);
        reader.Initialize();

        for (var i = 0; i < Settings.MatchPasses.Count; ++i)
        {
            var pass = Settings.MatchPasses[i];

            foreach (var matchingPair in reader.GetLookupResults(pass, i, true))
            {
                yield return matchingPair;
            }
        }
    }

    private void OnError(object a, UnhandledErrorEventArgs info) => RaiseUnhandledException(info);
    private void PersisterOnUnhandledException(object a, UnhandledErrorEventArgs info) => RaiseUnhandledException(info);
}
