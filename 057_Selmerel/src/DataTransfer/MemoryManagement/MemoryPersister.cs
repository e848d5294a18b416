/*
 * Database persister for MemoryEntry rows, built on DbPersister2 with the given database info.
 */
using Selmerel.Core;
using Selmerel.Oql;

namespace Selmerel.DataTransfer.MemoryManagement;

public class MemoryPersister : DbPersister2<MemoryEntry>
{
    public MemoryPersister(DatabaseInfo dbInfo) : base(dbInfo, true) { }
}
