/*
 * Persists AChatMessage entities through DbPersister2, passing true to its base constructor.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server.Chat;

public class ChatMessagePersister : DbPersister2<AChatMessage>
{
    public ChatMessagePersister(DatabaseInfo dbInfo) : base(dbInfo, true)
    {
    }
}
