/*
 * Database persister for SharedContext rows, built on DbPersister2 with the given database info.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.MemoryManagement;
using Selmerel.Oql;

namespace Selmerel.DataTransfer.MemoryManagement.ContextSharing.Persistence;

public class SharedContextPersister: DbPersister2<SharedContext>
{
    public SharedContextPersister (DatabaseInfo dbInfo) : base(dbInfo, true) { }
}
