/*
 * Caches AI responses in the current tenant's database, keyed by a hash of a message's role and
 * content, and purges entries on a timer. Every operation opens its own connection. It does
 * nothing when the tenant has no context to open one from.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.Localization;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using System;
using System.Data;
using System.Threading;
using Selmerel.Oql;

namespace Selmerel.DataTransfer.AIFeatures;

public class ChatMessageCache
{
    private ChatMessagePersister _Persister;

    private readonly TimeSpan _ExpiryTime;

    private readonly Timer _ExpiryTimer;

    public ChatMessageCache(TimeSpan expiryTime)
    {
        _Persister = new ChatMessagePersister();

        _ExpiryTime = expiryTime;

        // First fires one expiry period after construction, then repeats at that interval.
        _ExpiryTimer = new Timer(RemoveUnused, null, _ExpiryTime, _ExpiryTime);
    }

    private void RemoveUnused(object state)
    {
        using var connection = CreateAndOpenConnection();

        if (connection is null)
            return;

        // Passes a cutoff of now minus the expiry, so with a one-hour expiry the cutoff is one
        // hour before the purge runs. The persister decides which rows go.
        _Persister.DeleteUnused(DateTime.Now.Subtract(_ExpiryTime), connection);
    }

    public void Add(ChatMessage message, string response)
    {
        var hash = GenerateHash(message);
        using var connection = CreateAndOpenConnection();

        if (connection is null)
            return;

        var item = _Persister.GetByHash(hash, connection);

        // An existing entry for the same hash is kept, so the first stored response wins.
        if (item != null)
            return;

        var newItem = new ChatMessageCacheItem
        {
            Hash = hash,
            Role = message.Role,
            Content = message.Content,
            Response = response
        };

        _Persister.Save(newItem, connection);
    }

    public string GetResponse(ChatMessage message)
    {
        var hash = GenerateHash(message);

        using var connection = CreateAndOpenConnection();

        if (connection is null)
            return null;

        var item = _Persister.GetByHash(hash, connection);

        // Null on a miss, and also when no connection could be opened.
        return item?.Response;
    }

    private static IDbConnection CreateAndOpenConnection()
    {
        return JaldaLinContext.GetInstance(TenantContext.TenantName)?.CreateAndOpenConnection();
    }

    public void Remove(ChatMessage message)
    {
        var hash = GenerateHash(message);

        using var connection = CreateAndOpenConnection();

        if (connection is null)
            return;

        _Persister.DeleteByHash(hash, connection);
    }

    private string GenerateHash(ChatMessage message)
    {
        // Only role and content feed the key; a null content concatenates as empty.
        var rawInput = message.Role + message.Content;

        return rawInput.ToSha256();
    }
}
