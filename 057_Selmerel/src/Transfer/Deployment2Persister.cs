/*
 * Persists Deployment2 rows: SaveDeployment checks the object with Verify, throws a
 * TransferException carrying the first message if there are any, and otherwise writes it through
 * UpdateElseInsertWithParams.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Data;

namespace Selmerel.Transfer;

public class Deployment2Persister : DbPersisterWithParams<Deployment2>
{
    public Deployment2Persister(DatabaseInfo dbInfo) : base(dbInfo, true, true, true)
    {
    }

    public void SaveDeployment(Deployment2 deployment, IDbConnection connection, IDbTransaction? transaction = null)
    {
        var msgs = deployment.Verify();
        if (msgs.Count > 0)
            throw new TransferException(msgs[0].Message);
        UpdateElseInsertWithParams(deployment, false, connection, transaction);
    }
}
