/*
 * Keeps a queue message's object in a payload table as JSON, so the message itself carries only
 * that row's id, and lets exactly one reader consume it. SetObject serializes the object, inserts
 * a row through the persister and stores the new id in ObjectId. GetObject returns an object
 * already cached on the message; otherwise it loads the row by ObjectId, refuses a missing or
 * inactive row, marks the row inactive with a conditional update, and caches the deserialized
 * object on the message.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Newtonsoft.Json;
using System;
using System.Data;

namespace Selmerel.Oql.MessageQueue;

public class QueueMessagePayloadPersister<T> : DbPersisterWithParams<QueueMessagePayload> where T : class
{
    public QueueMessagePayloadPersister(DatabaseInfo dbInfo) : base(dbInfo) { }
    public long Save(T obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        // Name holds only the short type name of T, without its namespace; UpdateDtTm is left at
        // the default DateTime value.
        var payload = new QueueMessagePayload
        {
            CreateDtTm = DateTime.Now,
            UpdateDtTm = new DateTime(),
            IsActive = true,
            Name = typeof(T).Name,
            Data = JsonConvert.SerializeObject(obj)
        };
        base.Save(payload, connection, transaction);
        // The id is read from the payload after base.Save, so callers get whatever Id the base
        // save leaves on the object.
        return payload.Id;
    }
}

public static class QueueMessageWithPayloadExtensionMethods
{
    public static void SetObject<T>(this QueueMessageWithPayload<T> queueMessage, IServerComponentHost host, T obj) where T : class
    {
        var persister = new QueueMessagePayloadPersister<T>(host.DbInfo);
        using var connection = host.DbInfo.CreateAndOpenConnection();
        var payloadId = persister.Save(obj, connection);
        queueMessage.ObjectId = payloadId;
    }

    public static T GetObject<T>(this QueueMessageWithPayload<T> queueMessage, IServerComponentHost host) where T : class
    {
        // Once an object is cached on this message instance, later calls return it without
        // touching the database or the consumed check.
        if (queueMessage.Object is not null)
        { return queueMessage.Object; }

        var persister = new QueueMessagePayloadPersister<T>(host.DbInfo);
        using var connection = host.DbInfo.CreateAndOpenConnection();
        var payload = persister.Load(queueMessage.ObjectId, connection);
        if (payload is null)
        {
            throw new ServerException("Object not found in the payload table.");
        }
        if (!payload.IsActive)
        {
            throw new ServerException("Object is already consumed by another consumer.");
        }
        // The read-check-update runs without a transaction, so the update only matches while the
        // row is still active: a consumer that lost the race updates no row and is refused.
        payload.IsActive = false;
        var stillActive = SqlBinaryOperator.And(SqlBinaryOperator.Create(nameof(payload.Id), payload.Id),
            SqlBinaryOperator.Create(nameof(payload.IsActive), true));
        if (persister.Update(payload, connection, null, stillActive) == 0)
        {
            throw new ServerException("Object is already consumed by another consumer.");
        }

        // Caching here is what makes the early return above work on the next call.
        queueMessage.Object = JsonConvert.DeserializeObject<T>(payload.Data);
        return queueMessage.Object;
    }
}
