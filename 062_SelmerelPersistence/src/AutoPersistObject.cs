/*
 * Wraps a CPTopObject with database load, save and delete calls, and gives it lazy loading through
 * an AutoPersister attached in the constructor. Each call builds a new DbPersister from the stored
 * DatabaseInfo, optionally bound to a caller's connection and transaction. Loading fetches a
 * separate instance by primary key and then moves its state into this one, so references already
 * held to this object stay valid.
 */
using System.Collections;
using System.Data;
using Selmerel.Core;

namespace Selmerel.Persistence;

[Serializable()]
public class AutoPersistObject : CPTopObject
{
    readonly DatabaseInfo DbInfo;
    private AutoPersister _AutoPersister;
    public AutoPersistObject(DatabaseInfo dbInfo, string objectName)
        : base(objectName)
    {
        DbInfo = dbInfo;
        // The persister subscribes to this object's access and change events. Setting AutoLoad
        // just after makes those handlers act instead of returning early.
        _AutoPersister = new AutoPersister(this, dbInfo);
        this.AutoLoad = true;
    }

    public AutoPersistObject Load(CPPrimaryKey pk)
    {
        var loadedObject = new DbPersister(DbInfo).Load(pk);
        SetToLoadedObject(loadedObject);
        return this;
    }

    public AutoPersistObject Load()
    {
        var loadedObject = new DbPersister(DbInfo).Load(this.PrimaryKey);
        SetToLoadedObject(loadedObject);
        return this;
    }

    public AutoPersistObject Load(CPPrimaryKey pk, IDbConnection connection, IDbTransaction transaction)
    {
        var persister = new DbPersister(DbInfo, connection, transaction);
        var loadedObject = persister.Load(pk);
        SetToLoadedObject(loadedObject);
        return this;
    }

    public AutoPersistObject Load(CPPrimaryKey pk, IDbTransaction transaction)
    {
        // Uses the connection that the transaction belongs to.
        return Load(pk, transaction.Connection, transaction);
    }

    /// <summary>
    /// Assigns the loaded object's AutoLoad, Children, Flags and Elements to this instance. Any
    /// other state of this object is left as it was.
    /// </summary>
    private void SetToLoadedObject(AutoPersistObject obj)
    {
        this.AutoLoad = obj.AutoLoad;
        this.Children = obj.Children;
        this.Flags = obj.Flags;
        this.Elements = obj.Elements;
    }

    public void Save()
    {
        new DbPersister(DbInfo).Save(this);
    }

    public void Save(IDbTransaction transaction)
    {
        Save(transaction.Connection, transaction);
    }

    public void Save(IDbConnection connection)
    {
        new DbPersister(DbInfo, connection).Save(this);
    }

    public void Save(IDbConnection connection, IDbTransaction transaction)
    {
        new DbPersister(DbInfo, connection, transaction).Save(this);
    }

    public void DeleteAndSave()
    {
        // The BitArray copy keeps the flags as they were before IsDeleted is set. If Save throws a
        // CPException, the copy is put back so the object is not left marked deleted; other
        // exception types skip this restore.
        var backupFlags = new BitArray(this.Flags);
        try
        {
            this.IsDeleted = true;
            Save();
        }
        catch (CPException)
        {
            this.Flags = backupFlags;
            throw;
        }
    }

    public void DeleteAndSave(IDbTransaction transaction)
    {
        var backupFlags = new BitArray(this.Flags);
        try
        {
            this.IsDeleted = true;
            Save(transaction);
        }
        catch (CPException)
        {
            this.Flags = backupFlags;
            throw;
        }
    }

    public void DeleteAndSave(IDbConnection connection, IDbTransaction transaction)
    {
        var backupFlags = new BitArray(this.Flags);
        try
        {
            this.IsDeleted = true;
            Save(connection, transaction);
        }
        catch (CPException)
        {
            this.Flags = backupFlags;
            throw;
        }
    }
}
