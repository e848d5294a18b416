/*
 * Adapts a DatabaseInfo into a connection source, resolving its provider once at construction and
 * handing connection opening to it.
 */
using Selmerel.Core;
using System.Data;

namespace Selmerel.DataTransfer.Server;

public class VectorRepo: ICreatesConnection
{
    public VectorRepo(DatabaseInfo dbInfo)
    {
        DbInfo = dbInfo;
        Provider = dbInfo.GetProvider();
    }
    public IDbConnection CreateAndOpenConnection(HostConnectionUsage usage)
    {
        return DbInfo.CreateAndOpenConnection(usage);
    }

    public DatabaseInfo DbInfo { get; }
    public IDbProvider Provider { get; }
}
