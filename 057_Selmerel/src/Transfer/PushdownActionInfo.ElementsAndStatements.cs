/*
 * Holds the containers that carry pushdown results: a collection of elements looked up by key, a
 * list of SQL commands that each have a description, and an execution info object filled from a
 * PushdownActionInfo. The internal constructor copies the before and after statements, sequences,
 * incremental files and DbInfo from that info, while DmlStatements stays empty there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class PushdownElementDictionary : KeyedCollection<string, PushdownElement>
{
    public PushdownElementDictionary() { }
    public PushdownElementDictionary(StringComparer comparer) : base(comparer) { }
    
    /// <summary>
    /// Each element is keyed by its own Key, compared with the comparer given to the constructor,
    /// or with the default string comparer, which is case-sensitive. A second element with an equal
    /// key makes Add throw.
    /// </summary>
    protected override string GetKeyForItem(PushdownElement item)
    {
        return item.Key;
    }

    /// <summary>
    /// Returns false and leaves item null when the key is absent; a present key costs two lookups.
    /// </summary>
    public bool TryGetValueEx(string key, out PushdownElement item)
    {
        item = null;
        
        if (!Contains(key))
        {
            return false;
        }
        
        item = this[key];

        return true;
    }

    /// <summary>
    /// A duplicate key throws partway through, and the elements added before it stay in the
    /// collection.
    /// </summary>
    public void AddRange(IEnumerable<PushdownElement> elements)
    {
        foreach (var element in elements)
        {
            Add(element);
        }
    }
}

public class PushdownSqlCommandList : List<SqlCommandWithDescription>
{
    /// <summary>
    /// Raw SQL text is wrapped in a SqlSnippet, so both overloads store a SqlBase command.
    /// </summary>
    public void Add(string description, string command)
    {
        Add(new SqlCommandWithDescription
        {
            Command = new SqlSnippet { Text = command },
            Description = description
        });
    }

    public void Add(string description, SqlBase command)
    {
        Add(new SqlCommandWithDescription
        {
            Command = command,
            Description = description
        });
    }
}

/// <summary>
/// Contains pushdown execution information, intended to be passed from the server to the client.
/// </summary>
public class PushdownExecutionInfo
{
    public readonly PushdownSqlCommandList AfterStatements = new();

    public readonly PushdownSqlCommandList BeforeStatements = new();

    public readonly PushdownSqlCommandList DmlStatements = new();

    /// <summary>
    /// Contains a list of incremental files registered during pushdown.
    /// </summary>
    public readonly List<IncrementalFile> IncrementalFiles = new();

    /// <summary>
    /// Gets a list of DB sequences updates performed during pushdown.
    /// </summary>
    public readonly List<PushdownPersistedSequenceUpdate> Sequences = new();

    public PushdownExecutionInfo() { }

    internal PushdownExecutionInfo(PushdownActionInfo info)
    {
        BeforeStatements.AddRange(info.BeforeStatements);
        AfterStatements.AddRange(info.AfterStatements);
        Sequences.AddRange(info.Sequences);
        IncrementalFiles.AddRange(info.IncrementalFiles);
        DbInfo = info.DbInfo;
    }

    public DatabaseInfo DbInfo { get; set; }
}
