/*
 * Runs save, delete and load requests for one persistable entity type. Each call creates a new
 * TPersister bound to the host's DbInfo and opens a ServerConfigDatabase connection that is
 * disposed before the method returns. Exceptions are caught into the response's ErrorInfo instead
 * of being thrown. When raiseEvents is set, a successful save or delete logs an info server event
 * on the host and publishes that same event through the global event manager. Only the single-item
 * load checks the repository connect error first.
 */
using Selmerel.Core;
using Selmerel.Events;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Provides a unified interface for persisting and managing server configuration entities.
/// This class centralizes all CRUD operations for server components, using the <see cref="Selmerel.Oql.DbPersister2{T}"/> API.
/// </summary>
/// <typeparam name="TItem">Our entity type</typeparam>
/// <typeparam name="TPersister">Type of our DB persister</typeparam>
internal class ServerConfigUISupportPersister<TItem, TPersister>
    where TItem : PersistableTableBase
    where TPersister : DbPersister2<TItem>, new()
{
    private readonly IServerComponentHost Host;
    /// <summary>
    /// This flag is fixed at construction and controls both the logging and the publishing of
    /// events after a save or delete.
    /// </summary>
    private readonly bool RaiseEvents;

    public ServerConfigUISupportPersister(IServerComponentHost host, bool raiseEvents)
    {
        Host = host;
        RaiseEvents = raiseEvents;
    }

    public Response<long> Save(TItem item, UserInfo userInfo)
    {
        var retVal = new Response<long>();

        try
        {
            // The new() constraint lets every call build its own persister. DbInfo is taken from
            // the host so that it matches the connection opened next.
            var persister = new TPersister { DbInfo = Host.DbInfo };
            using (var connection = Host.DbInfo.CreateAndOpenConnection(HostConnectionUsage.ServerConfigDatabase))
            {
                persister.Save(item, connection);
                // Result takes item.Id after Save returns, so it shows any change Save made to the
                // item.
                retVal.Result = item.Id;
            }

            // Events are raised only after the write finished and the connection was disposed. If
            // raising or formatting the event throws, the data is already written but the response
            // still carries ErrorInfo.
            if (RaiseEvents)
            {
                // The event is assigned inside the argument so that the instance logged on the
                // host is the same one published. The message uses the entity type name, the item
                // name and the user's full name, so a null userInfo fails here.
                ServerEvent @event;
                //log the event
                Host.RaiseServerEvent(
                    @event = new ServerEvent
                    {
                        Severity = ServerEventSeverity.Info,
                        Message = string.Format(Localizable.Messages.P0P1WasSavedByUserP2.Text,
                            typeof(TItem).Name, item.Name, userInfo.FullUserName)
                    });
                // publish the event
                JaldaLinContext.EventManager.RaiseEvent(@event);
            }
        }
        catch (Exception e)
        {
            retVal.ErrorInfo = new ErrorInfo(e);
        }

        return retVal;
    }

    public Response Delete(string name, UserInfo userInfo)
    {
        var retVal = new Response();

        try
        {
            var persister = new TPersister { DbInfo = Host.DbInfo };
            using (var connection = Host.DbInfo.CreateAndOpenConnection(HostConnectionUsage.ServerConfigDatabase))
            {
                // Deletion is by name, and that same name fills the name placeholder of the
                // deleted message.
                persister.Delete(name, connection);
            }

            if (RaiseEvents)
            {
                ServerEvent @event;
                //log the event
                Host.RaiseServerEvent(
                    @event = new ServerEvent
                    {
                        Severity = ServerEventSeverity.Info,
                        Message = string.Format(
                            Localizable.Messages.P0P1WasDeletedByUserP2.Text,
                            typeof(TItem).Name, name, userInfo.FullUserName)
                    });
                // publish the event
                JaldaLinContext.EventManager.RaiseEvent(@event);
            }
        }
        catch (Exception e)
        {
            retVal.ErrorInfo = new ErrorInfo(e);
        }

        return retVal;
    }

    public Response Delete(long id, UserInfo userInfo)
    {
        var retVal = new Response();

        try
        {
            var persister = new TPersister { DbInfo = Host.DbInfo };
            using (var connection = Host.DbInfo.CreateAndOpenConnection(HostConnectionUsage.ServerConfigDatabase))
            {
                // Deletion is by key, so the deleted message shows the numeric id in the place of
                // the name.
                persister.DeleteWithKey(id, connection);
            }

            if (RaiseEvents)
            {
                ServerEvent @event;
                //log the event
                Host.RaiseServerEvent(
                    @event = new ServerEvent
                    {
                        Severity = ServerEventSeverity.Info,
                        Message = string.Format(
                            Localizable.Messages.P0P1WasDeletedByUserP2.Text,
                            typeof(TItem).Name, id, userInfo.FullUserName)
                    });
                // publish the event
                JaldaLinContext.EventManager.RaiseEvent(@event);
            }
        }
        catch (Exception e)
        {
            retVal.ErrorInfo = new ErrorInfo(e);
        }

        return retVal;
    }

    public Response<TItem> Load(string name)
    {
        var filter = new PersistableFilterBase();
        // The filter matches on name only, and the shared LoadImp does the rest.
        filter.SetNameFilter(name);

        return LoadImp(filter);
    }

    public Response<TItem> Load(long id)
    {
        PersistableFilterBase filter = new PersistableFilterBase();
        // The filter matches on id only, and the shared LoadImp does the rest.
        filter.SetIdFilter(id);

        return LoadImp(filter);
    }

    public Response<TItem> LoadImp(PersistableFilterBase filter)
    {
        var retVal = new Response<TItem>();

        // A repository connect error is returned as the response's ErrorInfo without any
        // connection being opened.
        var error = Host.GetRepositoryConnectError();
        if (error != null)
        {
            retVal.ErrorInfo = error;
            return retVal;
        }

        try
        {
            var persister = new TPersister { DbInfo = Host.DbInfo };
            using (var connection = Host.DbInfo.CreateAndOpenConnection(HostConnectionUsage.ServerConfigDatabase))
            {
                // When no row matches the filter, Result is null and ErrorInfo stays unset.
                retVal.Result = persister.Query(filter, connection).FirstOrDefault();
            }
        }
        catch (Exception e)
        {
            retVal.ErrorInfo = new ErrorInfo(e);
        }

        return retVal;
    }

    /// <summary>
    /// The filter, null by default, is passed unchanged to Query. There is no connect-error check
    /// here, so a repository problem surfaces only as the caught exception's ErrorInfo.
    /// </summary>
    public Response<TItem[]> Load(IPersistableFilter filter = null)
    {
        var retVal = new Response<TItem[]>();

        try
        {
            var persister = new TPersister { DbInfo = Host.DbInfo };
            using (var connection = Host.DbInfo.CreateAndOpenConnection(HostConnectionUsage.ServerConfigDatabase))
            {
                retVal.Result = persister.Query(filter, connection).ToArray();
            }
        }
        catch (Exception e)
        {
            retVal.ErrorInfo = new ErrorInfo(e);
        }

        return retVal;
    }
}
