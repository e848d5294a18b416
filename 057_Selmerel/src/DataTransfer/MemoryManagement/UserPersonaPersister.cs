/*
 * Database persister for UserPersona rows, built on DbPersister2 with the given database info.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.DataTransfer.MemoryManagement;

public class UserPersonaPersister : DbPersister2<UserPersona>
{
    public UserPersonaPersister(DatabaseInfo dbInfo) : base(dbInfo, true) { }
}
