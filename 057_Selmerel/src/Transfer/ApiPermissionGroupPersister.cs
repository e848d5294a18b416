/*
 * Gives ApiPermissionGroup records a persister bound to the host's database info, or to none
 * through the parameterless constructor. It keeps the host and two alias strings but adds no
 * methods of its own.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.Oql;

namespace Selmerel.Transfer;

public class ApiPermissionGroupPersister : DbPersisterWithParams<ApiPermissionGroup>
{
    private readonly IServerComponentHost _Host;
    private readonly string GroupAlias = "GR";
    private readonly string ApiPermissionAlias = "AP";

    public ApiPermissionGroupPersister() : base(null) { }
    public ApiPermissionGroupPersister(IServerComponentHost host) : base(host.DbInfo)
    {
        _Host = host;
    }
}
