/*
 * In-memory persister that keeps rows in a dictionary keyed by their Id. Insert adds a row and
 * Delete removes one. GetNewItems and GetDeletedItems answer change-tracking questions from that
 * dictionary. None of these methods open or use a database connection, so the connection and
 * transaction arguments are ignored. The dictionary is instance state, so each mock starts empty
 * and only sees rows inserted through that same instance.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Oql;
public class MockInMemoryPersister<T> : IDbPersister2<T>, IObjectLoader<T>
    where T : PersistableTableBase
{
    /// <summary>
    /// Values are stored as PersistableTableBase, not T, so Insert accepts any object of that base
    /// type, even one that is not a T.
    /// </summary>
    private Dictionary<long, PersistableTableBase> _dictionary = new Dictionary<long, PersistableTableBase>();
    public T LoadWithNameValue(string columnName, object value, IDbConnection connection, IDbTransaction transaction = null)
    {
        throw new NotImplementedException();
    }

    public T Load(object primaryKeyValue, IDbConnection connection, IDbTransaction transaction = null) => throw new NotImplementedException();

    /// <summary>
    /// Casts to PersistableTableBase, so a non-persistable argument throws InvalidCastException.
    /// The method returns 1 even when no row with that Id was stored, because Dictionary.Remove
    /// simply returns false in that case.
    /// </summary>
    public int Delete(object obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        var removeable = (PersistableTableBase)obj;
        _dictionary.Remove(removeable.Id);
        return 1;
    }

    public int DeleteWithKey(object keyValue, IDbConnection connection, IDbTransaction transaction = null) =>
        throw new NotImplementedException();

    public T Dequeue(IDbConnection connection, IDbTransaction transaction, SqlExpression whereClause = null,
        OrderBy[] orderBys = null) => throw new NotImplementedException();

    public bool Exists(object primaryKey, IDbConnection connection, IDbTransaction transaction = null) =>
        throw new NotImplementedException();

    public void ExtractDataFromDb(object primaryKeyValue, BinaryWriter writer, string columnName,
        IDbConnection connection, IDbTransaction transaction) => throw new NotImplementedException();

    public void ExtractFileFromDb(object primaryKeyValue, string filePath, string columnName, IDbConnection connection,
        IDbTransaction transaction = null) => throw new NotImplementedException();

    public void Insert(System.Collections.IEnumerable objs, IDbConnection connection, IDbTransaction transaction = null) =>
        throw new NotImplementedException();

    /// <summary>
    /// Dictionary.Add throws ArgumentException when a row with the same Id is already stored, so
    /// inserting an Id twice fails rather than overwriting. On success the method always returns 1
    /// as the affected-row count.
    /// </summary>
    public int Insert(object obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        var insertable = ((PersistableTableBase)obj);
        _dictionary.Add(insertable.Id, insertable);
        return 1;
    }

    public T InsertAndLoad(object obj, IDbConnection connection, IDbTransaction transaction) =>
        throw new NotImplementedException();

    public bool IsModifiedSince(object primaryKey, DateTime updateDtTm, IDbConnection connection,
        IDbTransaction transaction = null) => throw new NotImplementedException();

    public void LoadFileToDb(object primaryKeyValue, BinaryReader reader, string columnName,
        IDbConnection connection, IDbTransaction transaction) => throw new NotImplementedException();

    public void LoadFileToDb(object primaryKeyValue, string columnName, string filePath, IDbConnection connection,
        IDbTransaction transaction = null) => throw new NotImplementedException();

    public T LoadFirst(SqlBase queryDom, IDbConnection connection, IDbTransaction transaction) =>
        throw new NotImplementedException();

    public T LoadFirst(IDbConnection connection, IDbTransaction transaction = null) =>
        throw new NotImplementedException();

    public T LoadFirst(string query, IDbConnection connection, IDbTransaction transaction) =>
        throw new NotImplementedException();

    public T LockAndLoad(IDbConnection connection, IDbTransaction transaction, SqlExpression whereClause = null,
        OrderBy[] orderBys = null) => throw new NotImplementedException();

    public IEnumerable<T> Query(IPersistableFilter filter, IDbConnection connection, IDbTransaction transaction = null) => 
        throw new NotImplementedException();

    public IEnumerable<T> Query(SqlExpression whereClause, IDbConnection connection,
        IDbTransaction transaction = null) => throw new NotImplementedException();

    public IEnumerable<T> FetchAll(IDbConnection connection, IDbTransaction transaction = null) =>
        throw new NotImplementedException();

    public bool NewItemsAvailable(DateTime after, IDbConnection connection, bool shouldBeActive = true,
        IDbTransaction transaction = null) => throw new NotImplementedException();

    public IEnumerable<T> GetNewItems(DateTime after, IDbConnection connection, bool shouldBeActive = true,
        IDbTransaction transaction = null)
    {
        // The LINQ query is lazy, so it reflects the dictionary at enumeration time, not at call
        // time. The lower bound is inclusive: with after = 10:00, a row updated at exactly 10:00
        // is returned. Cast<T> throws during enumeration if a matching stored row is not a T.
        return _dictionary.Values.Where(x => x.UpdateDtTm >= after && x.IsActive == shouldBeActive).Cast<T>();
    }

    public bool AnyItemsDeleted(IEnumerable<long> ids, IDbConnection connection, bool includeDeactivated = true,
        IDbTransaction transaction = null) => throw new NotImplementedException();

    public IEnumerable<long> GetDeletedItems(IEnumerable<long> ids, IDbConnection connection,
        bool includeDeactivated = true, string schema = null, IDbTransaction transaction = null)
    {
        // Yields each requested id that has no stored row, scanning all stored values once per id.
        // For example, ids [1, 2, 3] with rows 1 and 3 stored yields [2]. Duplicate ids are
        // yielded repeatedly. The includeDeactivated and schema arguments do not affect the
        // result. Non-array input is copied to an array first, so the source is enumerated only
        // once.
        return (ids as long[] ?? ids.ToArray()).Where(id => _dictionary.Values.All(item => item.Id != id));
    }

    public void Update(System.Collections.IEnumerable objs, IDbConnection connection, IDbTransaction transaction = null) =>
        throw new NotImplementedException();

    public int Update(object obj, IDbConnection connection, IDbTransaction transaction = null) =>
        throw new NotImplementedException();

    public int Update(object obj, IDbConnection connection, IDbTransaction transaction, SqlExpression whereClause) =>
        throw new NotImplementedException();

    public IEnumerable<T> UpdateAndLoad(object obj, SqlExpression whereClause, IDbConnection connection,
        IDbTransaction transaction) => throw new NotImplementedException();

    public T UpdateAndLoadFirst(object obj, SqlExpression whereClause, IDbConnection connection,
        IDbTransaction transaction) => throw new NotImplementedException();

    public int Upsert(object obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Reports T itself as the table type, whatever concrete type the stored rows have.
    /// </summary>
    public Type GetTableType() => typeof(T);
}
