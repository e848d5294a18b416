/*
 * Stores an object as a queue message payload row: it serializes the object to JSON, names the row
 * after the object's type and returns the payload's Id once the base save finishes.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Oql;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer.MessageQueue.Persisters;

public class QueueMessagePayloadPersister<T> : DbPersisterWithParams<QueueMessagePayload>
    where T : class
{
    /// <summary>
    /// Only insert commands are built; update and delete commands are turned off.
    /// </summary>
    public QueueMessagePayloadPersister(DatabaseInfo dbInfo) : base(dbInfo, buildUpdateCommand: false, buildDeleteCommand: false, addUpdateDtTmToWhereClause: true)
    {
    }

    public long Save(T obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        // CreateDtTm is local time, and UpdateDtTm is left at its default.
        var parameters = new QueueMessagePayload
        {
            CreateDtTm = DateTime.Now,
            UpdateDtTm = default,
            IsActive = true,
            Name = typeof(T).Name,
            Data = JsonConvert.SerializeObject(obj)
        };

        base.Save(parameters, connection, transaction);

        return parameters.Id;
    }
}
