/*
 * Subclass of DbPersister2 that sets the KeepIdentity copy option on every bulk-insert options
 * object the base class builds.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Oql;

public class KeepIdentityDbPersister<T> : DbPersister2<T> where T : class
{
    public KeepIdentityDbPersister(DatabaseInfo dbInfo) : base(dbInfo, true)
    {
    }

    protected override BulkInsertOptions CreateBulkInsertOptions(DataTable dataTable)
    {
        var options = base.CreateBulkInsertOptions(dataTable);
        options.CopyOptions = BulkCopyOptions.KeepIdentity;
        return options;
    }
}
