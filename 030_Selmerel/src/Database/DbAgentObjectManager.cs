/*
 * Cache of live ADO.NET objects (commands, connections, transactions, adapters, readers) keyed by
 * Guid, so callers can refer to them by id. The typed Add overloads all go through AddObject. The
 * typed getters go through GetObject, which throws for unknown ids, refreshes the access time and
 * returns the object for the caller to cast. Entries leave through Dispose, which also disposes
 * the object, or through Remove, which does not. Each add raises debug events through the event
 * manager.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Localization;

namespace Selmerel.Database;

internal class DbAgentObjectManager
{
    public Guid Add(IDbCommand command, DbClientInfo client)
    {
        return AddObject(command, client);
    }

    public Guid Add(DbTransaction transaction, DbClientInfo client)
    {
        return AddObject(transaction, client);
    }

    public Guid Add(DbConnection connection, DbClientInfo client)
    {
        return AddObject(connection, client);
    }

    public Guid Add(DbDataAdapter adapter, DbClientInfo client)
    {
        return AddObject(adapter, client);
    }

    public Guid Add(IDataReader reader, DbClientInfo client)
    {
        return AddObject(reader, client);
    }

    internal Guid AddObject(IDisposable obj, DbClientInfo client)
    {
        // The key is the client's Id when that Id is non-empty. A client whose Id is Guid.Empty
        // gets a fresh key on every call, so two adds from it produce two entries.
        var item = new AgentCacheItem
        {
            Guild = client.Id != Guid.Empty ? client.Id : Guid.NewGuid(),
            DbObject = obj,
            LastAccessed = DateTime.Now,
            ProviderType = client.ProviderType,
            ClientSessionId = client.SessionId
        };

        // If the key is already present, the new object is not stored and the existing entry is
        // kept, yet the same key is still returned. TryAdd can still fail if another thread adds
        // the key between this check and the add.
        if(!Items.TryGetValue(item.Guild, out _))
        {
            if(Items.TryAdd(item.Guild, item))
            {
                LogEvent(item.Guild, "Added object to cache");
            }
            else
            {
                LogEvent(item.Guild, "Failed to add object to cache", EventVerbosity.Error);
            }
        }
        else
        {
            LogEvent(item.Guild, "Object already exists in cache");
        }
        
        // Writes every cache entry into the log message, so the text built on each add grows with
        // the cache size.
        var itemDetails = string.Join(Environment.NewLine, Items.Select(kvp => $" - GUID: {kvp.Key}, Provider: {kvp.Value.ProviderType}, Session: {kvp.Value.ClientSessionId}, LastAccessed: {kvp.Value.LastAccessed}"));
        LogEvent(item.Guild, $"Current items in cache:{Environment.NewLine}{itemDetails}");

        return item.Guild;
    }

    public DbCommand GetCommand(Guid guid)
    {
        return (DbCommand)GetObject(guid);
    }

    /// <summary>
    /// Returns a new object holding only the session and provider type, with Id left unset. An
    /// unknown id returns null.
    /// </summary>
    public DbClientInfo GetClientInfo(Guid id)
    {
        if(!Items.TryGetValue(id, out var item))
        {
            return null;
        }

        return new DbClientInfo
        {
            SessionId = item.ClientSessionId,
            ProviderType = item.ProviderType
        };
    }
        
    public DbDataReader GetReader(Guid guid)
    {
        return (DbDataReader)GetObject(guid);
    }

    public DbConnection GetConnection(Guid guid)
    {
        return (DbConnection)GetObject(guid);
    }

    /// <summary>
    /// Unknown ids map to NullProvider instead of throwing. AgentObjectBase.ProviderType relies on
    /// this to look the id up again on its next read.
    /// </summary>
    public DataProviderType GetProviderType(Guid guid)
    {
        return Items.TryGetValue(guid, out var item) ? item.ProviderType : DataProviderType.NullProvider;
    }

    public DbTransaction GetTransaction(Guid guid)
    {
        return (DbTransaction)GetObject(guid);
    }

    public DbDataAdapter GetAdapter(Guid guid)
    {
        return (DbDataAdapter)GetObject(guid);
    }

    public void Touch(Guid guid)
    {
        if(Items.TryGetValue(guid, out var item))
        {
            item.Touch();
        }
    }

    /// <summary>
    /// Only the caller whose TryRemove succeeds disposes the item. A second call with the same id
    /// does nothing.
    /// </summary>
    public void Dispose(Guid guid)
    {
        if(Items.TryRemove(guid, out var item))
        {
            item.Dispose();
        }
    }

    /// <summary>
    /// Drops the entry without disposing its object, which stays with the caller.
    /// </summary>
    public void Remove(Guid guid)
    {
        Items.TryRemove(guid, out _);
    }

    public void Remove(AgentCacheItem obj)
    {
        Remove(obj.Guild);
    }
        
    /// <summary>
    /// The typed getters cast the result, so an id that holds a different kind of object makes
    /// their cast throw InvalidCastException.
    /// </summary>
    private IDisposable GetObject(Guid guid)
    {
        if(!Items.TryGetValue(guid, out var item))
        {
            throw new DBConnectionNotFoundException(string.Format(Localizable.Messages.ItemP0NotFoundInDatabaseObjects.Text, guid));
        }

        // Every successful lookup counts as an access and refreshes LastAccessed.
        item.Touch();
        return item.DbObject;
    }

    private void LogEvent(Guid guid, string message, EventVerbosity verbosity = EventVerbosity.Debug)
    {
        var eventLog = new DBConnectionEvent { ConnectionGuid = guid.ToString(), Message = message, Verbosity = verbosity };
        // Log the event
        JaldaLinContext.EventManager.RaiseEvent(eventLog);
    }

    /// <summary>
    /// The manager takes no locks of its own and relies on the atomic single-key operations of
    /// ConcurrentDictionary.
    /// </summary>
    public readonly ConcurrentDictionary<Guid, AgentCacheItem> Items = new();
}
