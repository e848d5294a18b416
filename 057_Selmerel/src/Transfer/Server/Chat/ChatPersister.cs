/*
 * Persists Chat entities the same way, through DbPersister2 with the flag true.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server.Chat;

public class ChatPersister : DbPersister2<Chat>
{
    public ChatPersister(DatabaseInfo dbInfo) : base(dbInfo, true)
    {
    }
}
