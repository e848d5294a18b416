/*
 * Reads the data governance URL for a named cluster. The query selects only DataGovernanceUrl from
 * ClusterSettings, filtered by Name, on a connection opened and disposed within the call. It
 * returns the first mapped DTO, or the default when no row matches.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataContracts.Server;
using Selmerel.Oql;
using System.Linq;

namespace Selmerel.Transfer;

public class DataGovernanceURLDTOPersister : DbPersisterWithParams<DataGovernanceURLDTO>
{
    public DataGovernanceURLDTOPersister(DatabaseInfo dbInfo) : base(
        dbInfo, true, true, true)
    {
    }

    public DataGovernanceURLDTO GetDataGovernanceUrl(string clusterName)
    {
        var query = new SqlQuery
        {
            Select = new SqlSelect()
        };

        query.Select.AddColumn("DataGovernanceUrl", "C");
        // The alias C must match the one given to the selected column and to the Name condition,
        // or they will not refer to this table.
        query.From = new SqlFrom(new TableInfo("ClusterSettings"), "C");

        query.Where.AddBinaryExpression("Name", clusterName, SqlBinaryOperatorType.Equal, "C");

        using var connection = DbInfo.CreateAndOpenConnection();
        return RunQuery(query, connection).FirstOrDefault();
    }
}
