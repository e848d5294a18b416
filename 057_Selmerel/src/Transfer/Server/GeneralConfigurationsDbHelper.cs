/*
 * Reads and writes the general configurations record in the repository database, one connection
 * per call. Any failure, including one raised inside the method, is rethrown as a ServerException
 * that carries the original exception as its inner exception.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server;

public static class GeneralConfigurationsDbHelper
{
    public static GeneralConfigurations Load(IServerComponentHost host)
    {
        try
        {
            using var connection = host.CreateAndOpenConnection();
            var persister = new GeneralConfigurationsPersister(host.DbInfo);
            // A null SqlExpression queries without a condition and only the first row is used. An
            // empty table yields a default configuration that is not stored here.
            var item = persister.Query((SqlExpression)null, connection).FirstOrDefault();
            return item ?? GeneralConfigurations.CreateDefaultConfiguration();
        }
        catch (Exception e)
        {
            throw new ServerException("Failed to load general configurations from database", e);
        }
    }

    public static void Save(IServerComponentHost host, GeneralConfigurations configurations, UserInfo userInfo)
    {
        try
        {
            // A repository connect error stops the save before the write connection is opened. The
            // ServerException thrown for it is wrapped again by the catch below.
            var val = host.GetRepositoryConnectError();
            if (val != null)
            {
                throw new ServerException(val);
            }

            using var connection = host.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
            var persister = new GeneralConfigurationsPersister(host.DbInfo);

            // An Id of 0 marks a record that has never been stored, such as the default returned
            // by Load, so it is inserted. Any other Id updates the existing row.
            if (configurations.Id == 0)
            {
                persister.InsertWithParameters(configurations, false, connection);
            }
            else
            {
                persister.UpdateWithParameters(configurations, connection);
            }
        }
        catch (Exception e)
        {
            throw new ServerException("Failed to save general configurations to database", e);
        }
    }
}
