using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Oql;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Represents a persister for performing CRUD operations on general configurations in the database.
/// </summary>
public class GeneralConfigurationsPersister : DbPersisterWithParams<GeneralConfigurations>
{
    /// <summary>
    /// The three flags passed to the base are all true here, unlike the log persister, which passes
    /// false, false, true.
    /// </summary>
    public GeneralConfigurationsPersister(DatabaseInfo dbInfo) : base(dbInfo, true, true, true)
    {
    }
}
