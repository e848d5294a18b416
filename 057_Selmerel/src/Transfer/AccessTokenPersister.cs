/*
 * Saves access tokens by choosing insert or update from the token's Id, using a connection and
 * optional transaction supplied by the caller.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Data;

namespace Selmerel.Transfer;

public class AccessTokenPersister : DbPersisterWithParams<AccessToken>
{
    public long SaveAccessToken(AccessToken accessToken, IDbConnection connection, IDbTransaction transaction = null)
    {
        // An Id of zero marks a new token, whose insert asks for the generated id (getId). Any
        // other Id updates the existing row, and either way the token's Id is returned.
        if (accessToken.Id == 0)
        {
            InsertWithParameters(accessToken, getId: true, connection: connection, transaction: transaction);
        }
        else
        {
            UpdateWithParameters(accessToken, connection: connection, transaction: transaction);
        }

        return accessToken.Id;
    }

    public AccessTokenPersister() : base(null) { }

    public AccessTokenPersister(IServerComponentHost host) : base(host.DbInfo) { }
}
