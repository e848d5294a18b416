/*
 * Chooses the single-row insert command for the provider type. MS Access and Google BigQuery get
 * their own classes. OLE DB gets the parameterized command only when AllowsParameterizedQueries
 * allows it, and otherwise the Access variant. Every other provider gets the generic command.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

internal static class DbWriterCommandInsertFactory
{
    public static DbWriterCommandSingle Create(CommandSetBase commandSet)
    {
        var provider = commandSet.Options.DbInfo.GetProvider();

        switch (provider.ProviderType)
        {
            case DataProviderType.MSAccess:
                return new DbWriterCommandInsertAccess(commandSet);
            case DataProviderType.GoogleBigQuery:
                return new DbWriterCommandInsertBigQuery(commandSet);
            case DataProviderType.Oledb:
                return CommandSetFactory.AllowsParameterizedQueries(commandSet.Options.DbInfo)
                    ? new DbWriterCommandInsert(commandSet)
                    : new DbWriterCommandInsertAccess(commandSet);
            default:
                return new DbWriterCommandInsert(commandSet);
        }
    }
}
