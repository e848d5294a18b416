/*
 * Reads and writes BotAssistant rows, each method opening its own host connection and disposing it
 * when done. A null host or a null connection makes lookups return null, listings an empty list
 * and writes do nothing, with no error raised. Lookups by type, id and app id use the Server
 * connection usage; listings, the name lookup and writes use Report.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using Selmerel.Transfer.AiAgent.Utils;

namespace Selmerel.DataTransfer;

public class BotAssistantPersister : DbPersisterWithParams<BotAssistant>
{
    /// <summary>
    /// May be null; every method goes through the null-conditional call and checks the connection
    /// it yields.
    /// </summary>
    private readonly IServerComponentHost _Host;

    public BotAssistantPersister(IServerComponentHost host) : base(host?.DbInfo, false, false, true)
    {
        _Host = host;
    }

    /// <summary>
    /// Returns the first assistant of that type in query order; other assistants of the same type
    /// are ignored.
    /// </summary>
    public BotAssistant GetBotAssistantByType(BotType botType)
    {
        var filter = new BotAssistantFilter
        {
            BotType = botType
        };

        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Server);

        if(connection == null)
        {
            return null;
        }

        return Query(filter, connection)
               .FirstOrDefault();
    }

    /// <summary>
    /// Returns null both when nothing matches the id and when no connection opens.
    /// </summary>
    public BotAssistant GetAssistantById(long id)
    {
        var filter = new BotAssistantFilter
        {
            Id = id
        };

        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Server);

        if (connection == null)
        {
            return null;
        }

        return Query(filter, connection)
               .FirstOrDefault();
    }

    public BotAssistant GetAssistantByAppId(string appId)
    {
        var filter = new BotAssistantFilter
        {
            AppId = appId
        };

        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Server);

        if (connection == null)
        {
            return null;
        }

        

        var assistant = Query(filter, connection).FirstOrDefault();

        if (assistant == null)
        {
            return null;
        }

        // MicrosoftTeams assistants keep the stored password; every other type gets the value
        // BotHelpers gives for its bot type.
        if (assistant.BotType == BotType.MicrosoftTeams)
        {
            assistant.AppPassword = assistant.AppPassword;
        }
		else
		{
			assistant.AppPassword = BotHelpers.GetAppPasswordByBotType(assistant.BotType);
		}

		return assistant;

	}

    /// <summary>
    /// Fetches every row without a filter.
    /// </summary>
    public List<BotAssistant> GetAssistants()
    {
        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Report);

        return connection == null ?
            new List<BotAssistant>() :
            FetchAll(connection).ToList();
    }

    public List<BotAssistant> GetAssistantsByFilter(BotAssistantFilter filter)
    {
        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Report);

        return connection == null ?
            new List<BotAssistant>() :
            Query(filter, connection).ToList();
    }

    public BotAssistant GetAssistantByName(string name)
    {
        var filter = new BotAssistantFilter { AssistantName = name };

        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Report);

        return connection == null ?
            null :
            Query(filter, connection).FirstOrDefault();
    }

    /// <summary>
    /// Returns silently when there is no connection, so the caller can't tell that nothing was
    /// saved.
    /// </summary>
    public void SaveAssistant(BotAssistant assistant)
    {
        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Report);

        if (connection == null)
            return;
        Save(assistant,connection);
    }

    public void UpdateAssistant(BotAssistant assistant)
    {
        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Report);

        if (connection == null)
            return;
        Update(assistant, connection);
    }

    public void DeleteAssistant(BotAssistant assistant)
    {
        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Report);

        if (connection == null)
            return;
        Delete(assistant, connection);
    }

    /// <summary>
    /// Deletes by key alone, without loading the row first.
    /// </summary>
    public void DeleteAssistantById(long Id)
    {
        using var connection = _Host?.CreateAndOpenConnection(HostConnectionUsage.Report);
        if (connection == null)
            return;
        DeleteWithKey(Id, connection);
    }
}
