/*
 * Stores and loads objects of type T in a database: almost every operation asks SqlDomBuilder for
 * a SQL tree, turns it into text and runs it through Provider on the caller's connection and
 * transaction. Writes end in RunSqlNonQuery. Most row reads go through the RunSqlQuery chain,
 * which reads rows lazily and builds one T per row by setting each mapped property from the column
 * of the same name. Counts and existence checks use scalar queries instead. Save and Upsert first
 * call PreprocessEntity and then, when exactly one row was written, copy the generated key back
 * into the object. Subclasses can hook in through PreprocessEntity, UpdateFilterQueryDom and
 * GetObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Selmerel.Core;

namespace Selmerel.Oql;

public partial class DbPersister2<T> : DisposableBase, IDbPersister2<T>, IObjectLoader<T>
    where T : class
{
    /// <summary>
    /// Builds SQL for T; when dbInfo is null the provider comes from the host's database info,
    /// which must then be set or the provider stays null. allowIdentityKeyInsertion makes bulk
    /// inserts keep the values of the system-generated column set on the objects.
    /// </summary>
    public DbPersister2(DatabaseInfo dbInfo = null, bool addUpdateDtTmToWhere = true,
        bool allowIdentityKeyInsertion = false)
    {
        // Provider is fixed here, once, while ActiveDbInfo below looks the host up again on every
        // use. If the host is later given other database info, SQL text follows the new info but
        // execution stays on this provider.
        Provider = dbInfo == null ? JaldaLinContext.Host?.DbInfo.GetProvider() : dbInfo.GetProvider();

        // The builder gets the same possibly-null dbInfo, so without explicit info it works from
        // whatever it resolves itself.
        SqlDomBuilder = new PersisterSqlCodeDomBuilder(
            typeof(T),
            dbInfo)
        {
            AddUpdateDtTmToWhereClause = addUpdateDtTmToWhere
        };
        // Left null when no info is passed; ActiveDbInfo then falls back to the host each time it
        // is read.
        DbInfo = dbInfo;
        AllowIdentityKeyInsertion = allowIdentityKeyInsertion;
    }

    public DatabaseInfo DbInfo { get; set; }

    public bool AllowIdentityKeyInsertion { get; set; }

    private DatabaseInfo ActiveDbInfo => DbInfo ?? JaldaLinContext.Host.DbInfo;

    /// <summary>
    /// Selects where CreateAndOpenConnection gets its connection from.
    /// </summary>
    public bool IsRepository { get; set; }

    #region IPersister members

    protected virtual IDbConnection CreateAndOpenConnection(HostConnectionUsage usage = HostConnectionUsage.RepositoryRead)
    {
        // The usage argument reaches only the host path; the non-repository path opens from DbInfo
        // itself, not from the ActiveDbInfo fallback.
        return IsRepository ? JaldaLinContext.Host.CreateAndOpenConnection(usage) : DbInfo.CreateAndOpenConnection();
    }

    /// <summary>
    /// Protected internal so that DbPersisterTester can read the mapped columns.
    /// </summary>
    protected internal readonly PersisterSqlCodeDomBuilder SqlDomBuilder;

    protected IDbProvider Provider;

    #endregion

    #region IDbPersister2 members.

    /// <summary>
    /// The object-typed interface members cast to T, so an object of another type throws
    /// InvalidCastException before any SQL runs.
    /// </summary>
    int IDbPersister2<T>.Insert(object obj, IDbConnection connection, IDbTransaction transaction)
        => Save((T)obj, connection, transaction);

    public virtual int Save(T obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        PreprocessEntity(obj, connection, transaction);
        // The insert statement is built from the object's current property values after
        // PreprocessEntity has had a chance to change them.
        int result = RunSqlNonQuery(SqlDomBuilder.BuildInsertCodeDom, obj,
            connection,
            transaction);
        // The key is read back only when exactly one row was inserted; with 0 rows the object
        // keeps whatever key value it had.
        if (result == 1)
        {
            // The key query runs on the same connection and transaction as the insert, so it
            // concerns the row just written.
            SetSystemGeneratedKey(obj, connection, transaction);
        }

        return result;
    }

    public SqlInsert BuildInsert(T obj) => SqlDomBuilder.BuildInsertCodeDom(obj);

    void IDbPersister2<T>.Insert(IEnumerable objs, IDbConnection connection, IDbTransaction transaction)
        => Insert((IEnumerable<T>)objs, connection, transaction);

    /// <summary>
    /// Saves each object in turn on the given connection and transaction.
    /// </summary>
    public void Insert(IEnumerable<T> objs, IDbConnection connection, IDbTransaction transaction = null)
    {
        // One statement per object, in order; an exception stops the loop, and rows already sent
        // stay written unless the caller rolls the transaction back.
        foreach (var obj in objs)
            Save(obj, connection, transaction);
    }

    int IDbPersister2<T>.Update(object obj, IDbConnection connection, IDbTransaction transaction)
        => Update((T)obj, connection, transaction);

    public int Update(T obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        PreprocessEntity(obj, connection, transaction);
        // Unlike Save, no key is read back, and the row is picked by the object's key.
        int result = RunSqlNonQuery(SqlDomBuilder.BuildUpdateCodeDomWithKey, obj, connection, transaction);

        return result;
    }

    void IDbPersister2<T>.Update(IEnumerable objs, IDbConnection connection, IDbTransaction transaction)
        => Update((IEnumerable<T>)objs, connection, transaction);

    /// <summary>
    /// Updates each object in turn, by its key, on the given connection and transaction.
    /// </summary>
    public void Update(IEnumerable<T> objs, IDbConnection connection, IDbTransaction transaction = null)
    {
        foreach (var obj in objs)
            Update(obj, connection, transaction);
    }

    int IDbPersister2<T>.Update(object obj, IDbConnection connection, IDbTransaction transaction,
        SqlExpression whereClause) => Update((T)obj, connection, transaction, whereClause);

    public T CreateInstance(params object[] args) => (T)Activator.CreateInstance(typeof(T), args);

    public int Update(T obj, IDbConnection connection, IDbTransaction transaction, SqlExpression whereClause)
    {
        // This overload does not call PreprocessEntity. The caller's condition is added to the
        // Where the builder produced.
        var codeDom = SqlDomBuilder.BuildUpdateCodeDom(obj);
        codeDom.Where.AddExpression(whereClause);

        string sql = SqlDomBuilder.GenerateSqlText(codeDom);
        return RunSqlNonQuery(sql, connection, transaction);
    }

    int IDbPersister2<T>.Delete(object obj, IDbConnection connection, IDbTransaction transaction)
        => Delete((T)obj, connection, transaction);

    public int Delete(T obj, IDbConnection connection, IDbTransaction transaction = null)
        => RunSqlNonQuery(SqlDomBuilder.BuildDeleteCodeDom, obj, connection, transaction);

    public int Delete(string name, IDbConnection connection, IDbTransaction transaction = null)
        => RunSqlNonQuery(SqlDomBuilder.BuildDeleteCodeDomWithName(typeof(T), name), connection, transaction);

    /// <summary>
    /// Deletes every row that matches the where clause; returns the affected row count.
    /// </summary>
    public int Delete(SqlWhere whereClause, IDbConnection connection, IDbTransaction transaction = null)
    {
        var delete = SqlDomBuilder.BuildDeleteCodeDom(typeof(T));
        // Assigning replaces any Where the builder set rather than adding to it, so exactly the
        // caller's condition picks the rows.
        delete.Where = whereClause;
        return RunSqlNonQuery(delete, connection, transaction);
    }

    public int DeleteWithKey(object keyValue, IDbConnection connection, IDbTransaction transaction = null)
    {
        // The row is found by the key value alone; no object is needed.
        var codeDom = SqlDomBuilder.BuildDeleteWithPrimryKeyValue(typeof(T), keyValue);
        string sql = SqlDomBuilder.GenerateSqlText(codeDom);
        return RunSqlNonQuery(sql, connection, transaction);
    }

    int IDbPersister2<T>.Upsert(object obj, IDbConnection connection, IDbTransaction transaction)
        => Upsert((T)obj, connection, transaction);

    public int Upsert(T obj, IDbConnection connection, IDbTransaction transaction = null)

    {
        // Same sequence as Save, with the upsert statement in place of the insert.
        PreprocessEntity(obj, connection, transaction);
        int result = RunSqlNonQuery(SqlDomBuilder.BuildUpsertCodeDom, obj,
            connection,
            transaction);
        if (result == 1)
        {
            SetSystemGeneratedKey(obj, connection, transaction);
        }

        return result;
    }

    public int UpdateElseInsert(T obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        // Index 0 holds the update and index 1 the insert. The insert runs only when the update
        // touched no row. The returned count is the update's, so 0 means the insert path ran and
        // its own count is discarded. Example: the row is absent, the update returns 0, the insert
        // runs, and the method returns 0. No PreprocessEntity call and no key read-back happen
        // here.
        var sqlBases = SqlDomBuilder.BuildUpdateAndInsert(obj);
        int result = RunSqlNonQuery(sqlBases[0], connection, transaction);
        if (result == 0)
            RunSqlNonQuery(sqlBases[1], connection, transaction);
        return result;
    }

    public T DequeueWithSelectAndDelete(IDbConnection connection, IDbTransaction transaction,
        SqlExpression whereClause, OrderBy[] orderBys = null)
    {
        SqlBase[] sqlBases = SqlDomBuilder.BuildDequeueWithLoadAndDelete(typeof(T), whereClause, orderBys);
        // Only the select of the built pair is run; the row is then deleted through the loaded
        // object's own delete statement.
        var recieved = LoadFirst(sqlBases[0], connection, transaction);
        if (recieved is null)
            return null;

        // If the delete does not affect exactly one row, for instance because another caller
        // already removed it, the loaded object is discarded and null is returned.
        return Delete(recieved, connection, transaction) == 1 ? recieved : default(T);
    }

    public T Dequeue(IDbConnection connection, IDbTransaction transaction, SqlExpression whereClause = null,
        OrderBy[] orderBys = null)
    {
        var dom = SqlDomBuilder.BuildDequeueCodeDom(typeof(T), whereClause, orderBys);
        // The whole dequeue is one statement from the builder; its first output row becomes the
        // result.
        return LoadFirst(dom, connection, transaction);
    }

    IEnumerable<T> IDbPersister2<T>.UpdateAndLoad(object obj, SqlExpression whereClause, IDbConnection connection,
        IDbTransaction transaction) => UpdateAndLoad((T)obj, whereClause, connection, transaction);

    public IEnumerable<T> UpdateAndLoad(T obj, SqlExpression whereClause, IDbConnection connection,
        IDbTransaction transaction)
    {
        // RunSqlQuery returns a deferred iterator, so the update runs only when the caller
        // enumerates the result, and it runs again on each further enumeration.
        var dom = SqlDomBuilder.BuildUpdateAndOutputCodeDom(obj, whereClause);
        return RunSqlQuery(dom, connection, transaction);
    }

    T IDbPersister2<T>.UpdateAndLoadFirst(object obj, SqlExpression whereClause, IDbConnection connection,
        IDbTransaction transaction) => UpdateAndLoadFirst((T)obj, whereClause, connection, transaction);

    public T UpdateAndLoadFirst(T obj, SqlExpression whereClause, IDbConnection connection, IDbTransaction transaction)
    {
        var dom = SqlDomBuilder.BuildUpdateAndOutputCodeDom(obj, whereClause);
        // Limiting the statement to one row keeps the update to a single row, matching the single
        // object returned.
        dom.Topn = new SqlTopn
        {
            Count = 1
        };
        return LoadFirst(dom, connection, transaction);
    }

    T IDbPersister2<T>.InsertAndLoad(object obj, IDbConnection connection, IDbTransaction transaction)
        => InsertAndLoad((T)obj, connection, transaction);

    public T InsertAndLoad(T obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        var dom = SqlDomBuilder.BuildInsertAndOutputCodeDom(obj);
        // LoadFirst enumerates at once, so the insert runs here and the first output row is
        // returned.
        return LoadFirst(dom, connection, transaction);
    }

    public T LockAndLoad(IDbConnection connection, IDbTransaction transaction, SqlExpression filter = null,
        OrderBy[] orderBys = null)
    {
        // These are SQL Server table hints. Locked rows are skipped, and an update lock is taken
        // on single rows. The lock lasts only as long as the caller's transaction, so without one
        // it is released when the statement ends.
        var queryDom = SqlDomBuilder.BuildQueryCodeDom(typeof(T), filter, orderBys,
            new[] { "READPAST", "ROWLOCK", "UPDLOCK" });
        queryDom.Topn = new SqlTopn
        {
            Count = 1
        };

        return LoadFirst(queryDom, connection, transaction);
    }

    public T LoadFirst(IDbConnection connection, IDbTransaction transaction = null)
    {
        var queryDom = SqlDomBuilder.BuildQueryCodeDom(typeof(T), false);
        return LoadFirst(queryDom, connection, transaction);
    }

    public T Load(object primaryKeyValue, IDbConnection connection, IDbTransaction transaction = null)
    {
        var queryDom = SqlDomBuilder.BuildQueryDomWithPrimaryKeyValue(typeof(T), primaryKeyValue);
        return LoadFirst(queryDom, connection, transaction);
    }

    public T LoadWithNameValue(string columnName, object value, IDbConnection connection, IDbTransaction transaction = null)
    {
        // A null column name falls back to "Name".
        var queryDom = SqlDomBuilder.BuildQueryDomWithNameValue(typeof(T), columnName ?? "Name", value);
        return LoadFirst(queryDom, connection, transaction);
    }

    public T LoadFirst(SqlBase queryDom, IDbConnection connection, IDbTransaction transaction)
    {
        // FirstOrDefault stops after one row and disposes the enumerator, which closes the reader
        // and the command inside the iterator.
        return RunSqlQuery(queryDom, connection, transaction).FirstOrDefault();
    }

    public T LoadFirst(string query, IDbConnection connection, IDbTransaction transaction)
    {
        return RunSqlQuery(query, connection, transaction, false).FirstOrDefault();
    }

    public T LoadFirst(IDbCommand command)
    {
        // Only the reader is disposed by the iterator; the caller keeps ownership of the command.
        return RunSqlQuery(command).FirstOrDefault();
    }

    public int QueryCount(IPersistableFilter filter, IDbConnection connection, IDbTransaction transaction = null)
    {
        var queryDom = SqlDomBuilder.BuildQueryDomForCount(typeof(T), filter);
        string sqlStatement = ActiveDbInfo?.CreateSqlCodeGenerator(queryDom).GenerateSql();
        // The scalar is unboxed straight to int, so the provider must return a boxed Int32; a long
        // or decimal count would throw InvalidCastException.
        return (int)Provider.ExecuteScalar(sqlStatement, connection, transaction);
    }

    public IEnumerable<T> Query(IPersistableFilter filter, IDbConnection connection, IDbTransaction transaction = null)
    {
        var queryDom = SqlDomBuilder.BuildQueryDomForFilter(typeof(T), filter);
        // Paging uses TOP plus skipping in the reader. Example: StartAt 20 and MaxItems 10 give
        // TOP 30; RunSqlQuery skips the first 20 rows and returns rows 21 to 30. With MaxItems 0
        // there is no TOP, and every row after StartAt is returned.
        int startAt = filter?.StartAt ?? 0;
        int maxItems = filter?.MaxItems ?? 0;
        if (maxItems != 0)
        {
            queryDom.Topn = new SqlTopn
            {
                Count = startAt + maxItems
            };
        }

        // Subclass hook that can still change the query after paging has been set.
        UpdateFilterQueryDom(queryDom);
        return RunQuery(queryDom, connection, transaction, startAt, maxItems);
    }

    protected IEnumerable<T> RunQuery(SqlQuery queryDom, IDbConnection connection, IDbTransaction transaction = null,
        int startAt = 0, int maxItems = 0)
    {
        // The rows are copied into a list, so the query has run and the reader is closed before
        // the caller gets the result.
        var returnVal = new List<T>();

        var dbResult = RunSqlQuery(queryDom, connection, transaction, true, startAt, maxItems);
        if (dbResult.GetCount() > 0)
        {
            returnVal.AddRange(dbResult);
        }

        return returnVal;
    }

    public IEnumerable<T> Query(SqlExpression whereClause, IDbConnection connection, IDbTransaction transaction = null)
    {
        var queryDom = SqlDomBuilder.BuildQueryCodeDom(typeof(T), true);
        // A null clause adds no condition, which is how FetchAll gets every row.
        if (whereClause != null)
        {
            queryDom.Where.AddExpression(whereClause);
        }

        return RunQuery(queryDom, connection, transaction);
    }

    /// <summary>
    /// Every row of the table.
    /// </summary>
    public virtual IEnumerable<T> FetchAll(IDbConnection connection, IDbTransaction transaction = null)
        => Query((SqlExpression)null, connection, transaction);

    /// <summary>
    /// Rows whose last-update column is at or after the given time and, when T has an IsActive
    /// column, whose IsActive equals shouldBeActive. A type without a last-update column gives all
    /// its rows of that activity.
    /// </summary>
    public virtual IEnumerable<T> GetNewItems(DateTime after, IDbConnection connection, bool shouldBeActive = true,
        IDbTransaction transaction = null)
    {
        // The command is disposed when the method returns, so the rows are read with ToList below
        // before that happens.
        using var command = Provider.CreateCommand();
        var query = SqlDomBuilder.BuildNewItemsQueryWithParams(typeof(T), command);
        command.CommandText = SqlDomBuilder.GenerateSqlText(query);
        command.Connection = connection;
        command.Transaction = transaction;

        // Parameters are filled by position, in the order the builder added them. The time goes
        // first when there is a last-update column, and the activity flag goes next. Example: a
        // type with only IsActive gets shouldBeActive at index 0.
        var index = 0;
        if (SqlDomBuilder.GetUpdateDtTm(typeof(T)) != null)
            Provider.SetParameterValue(command, index++, after);
        if (SqlDomBuilder.GetIsActive(typeof(T)) != null)
            Provider.SetParameterValue(command, index, shouldBeActive);

        return RunSqlQuery(command).ToList();
    }

    /// <summary>
    /// The ids, of those given, that have no row in the table (in the given schema, when one is
    /// named). With includeDeactivated an id whose row has IsActive false counts as deleted too.
    /// </summary>
    public virtual IEnumerable<long> GetDeletedItems(IEnumerable<long> ids, IDbConnection connection,
        bool includeDeactivated = true, string schema = null, IDbTransaction transaction = null)
    {
        var type = typeof(T);
        // First throws InvalidOperationException when the type has no primary-key column.
        var key = SqlDomBuilder.GetColumns(type).First(SqlDomBuilder.IsPrimaryKey);
        // Null either when deactivated rows need not count or when the type has no IsActive
        // column; either way only presence is checked.
        var isActive = includeDeactivated ? SqlDomBuilder.GetIsActive(type) : null;

        var query = SqlDomBuilder.BuildQueryCodeDom(type, false, schema);
        // The select list is cut down to the key, then the optional activity flag, so reader[0] is
        // the key and reader[1] the flag.
        query.Select.SelectItems.Clear();
        query.Select.SelectItems.Add(new SqlSelectItemColumn { Column = SqlDomBuilder.GetColumn(key) });
        if (isActive != null)
            query.Select.SelectItems.Add(new SqlSelectItemColumn { Column = SqlDomBuilder.GetColumn(isActive) });

        var present = new HashSet<long>();
        using (var command = Provider.CreateCommand(SqlDomBuilder.GenerateSqlText(query), connection, transaction))
        using (var reader = Provider.ExecuteReader(command))
        {
            // Every key in the table is read into memory, not only the ones asked about.
            while (reader.Read())
            {
                // Example: ids {1, 2, 3}, with row 1 active and row 2 inactive. With
                // includeDeactivated the result is {2, 3}; without it the result is {3}.
                if (isActive == null || Convert.ToBoolean(reader[1]))
                    present.Add(Convert.ToInt64(reader[0]));
            }
        }

        // Keeps the order of the given ids, and any duplicates among them.
        return ids.Where(id => !present.Contains(id)).ToList();
    }

    public void LoadFileToDb(object primaryKeyValue, string columnName, string filePath, IDbConnection connection,
        IDbTransaction transaction = null)
    {
        // The file is read through a BinaryReader using the serializer's default encoding, and
        // both are disposed when the write finishes.
        using var stream = CPFileStream.CreateRead(filePath);
        using var reader = new BinaryReader(stream, ArraySerializer.DefaultEncoding);
        LoadFileToDb(primaryKeyValue, reader, columnName, connection, transaction);
    }

    public void LoadFileToDb(object primaryKeyValue, BinaryReader reader, string columnName,
        IDbConnection connection, IDbTransaction transaction)
    {
        var table = SqlDomBuilder.GetTableInfo(typeof(T));
        // The key condition is turned into SQL text; the image writer uses it with the table's
        // full name to find the row whose column receives the data.
        var primaryKeyCondition = SqlDomBuilder.BuildPrimaryKeyConditionCodeDom(typeof(T), primaryKeyValue);
        string query = ActiveDbInfo.CreateSqlCodeGenerator(primaryKeyCondition).GenerateSql();

        var imgPersister = new ImagePersisterBase(ActiveDbInfo, connection, transaction);
        imgPersister.WriteImage(query, table.FullName, reader, columnName);
    }

    public void ExtractFileFromDb(object primaryKeyValue, string filePath, string columnName,
        IDbConnection connection, IDbTransaction transaction = null)
    {
        using var stream = CPFileStream.CreateWrite(filePath);
        using var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding);
        ExtractDataFromDb(primaryKeyValue, writer, columnName, connection, transaction);
    }

    public void ExtractDataFromDb(object primaryKeyValue, BinaryWriter writer, string columnName,
        IDbConnection connection, IDbTransaction transaction)
    {
        var table = SqlDomBuilder.GetTableInfo(typeof(T));

        // Builds the same key condition text that LoadFileToDb builds inline.
        string query = GetPrimaryKeyWhere(primaryKeyValue);
        var imgPersister = new ImagePersisterBase(ActiveDbInfo, connection, transaction);
        imgPersister.ReadImage(query, table.FullName, writer, columnName);
    }

    public bool IsModifiedSince(object primaryKey, DateTime updateDtTm, IDbConnection connection,
        IDbTransaction transaction = null)
    {
        var whereClause = SqlDomBuilder.BuildModifiedSinceCodeDom(typeof(T), primaryKey, updateDtTm);
        string condExpression = ActiveDbInfo.CreateSqlCodeGenerator(whereClause).GenerateSql();
        // Any non-null scalar means a row matched the key and was changed since the given time.
        return Provider.ExecuteScalar(condExpression, connection, transaction) != null;
    }

    public bool Exists(object primaryKey, IDbConnection connection, IDbTransaction transaction = null)
    {
        var queryDom = SqlDomBuilder.BuildExistsCodeDom(typeof(T), primaryKey);
        string query = ActiveDbInfo.CreateSqlCodeGenerator(queryDom).GenerateSql();
        return Provider.ExecuteScalar(query, connection, transaction) != null;
    }

    /// <summary>
    /// Lets the write methods pass a builder method such as BuildInsertCodeDom, so the SQL tree is
    /// built from the object at call time.
    /// </summary>
    private int RunSqlNonQuery(Func<object, SqlBase> cdBuilderFunc, object obj, IDbConnection connection,
        IDbTransaction transaction)
    {
        var queryDom = cdBuilderFunc(obj);

        return RunSqlNonQuery(queryDom, connection, transaction);
    }

    public int RunSqlNonQuery(SqlBase codeDom, IDbConnection connection, IDbTransaction transaction = null)
    {
        string code = SqlDomBuilder.GenerateSqlText(codeDom);
        return RunSqlNonQuery(code, connection, transaction);
    }

    public int RunSqlNonQuery(string sql, IDbConnection connection, IDbTransaction transaction = null)
        => Provider.ExecuteNonQuery(sql, connection, transaction);

    public object RunSqlScalar(string sql, IDbConnection connection, IDbTransaction transaction)
        => Provider.ExecuteScalar(sql, connection, transaction);

    protected void SetSystemGeneratedKey(T obj, IDbConnection connection, IDbTransaction transaction)
    {
        // Uses the runtime type of the object, which may be a subclass of T, to find the field.
        var sysGeneratedField = SqlDomBuilder.GetSystemGeneratedField(obj.GetType());
        if (sysGeneratedField == null)
            return;

        long? systemGeneratedKey = Provider.GetSystemGeneratedKey(connection, transaction);
        // The key is passed as a boxed long or null, so the property must accept a long, for
        // example a long or long? property.
        sysGeneratedField.SetValue(obj, systemGeneratedKey, null);
    }

    public IEnumerable<T> RunSqlQuery(SqlBase queryDom, IDbConnection connection, IDbTransaction transaction,
        bool forList = false, int startAt = 0, int maxCount = 0)
    {
        string queryText = SqlDomBuilder.GenerateSqlText(queryDom);

        return RunSqlQuery(queryText, connection, transaction, forList, startAt, maxCount);
    }

    protected virtual void UpdateFilterQueryDom(SqlQuery queryDom)
    {
    }

    /// <summary>
    /// Called with each object before it is inserted, updated or upserted, e.g. to fill computed
    /// columns.
    /// </summary>
    protected virtual void PreprocessEntity(T entity, IDbConnection connection, IDbTransaction transaction)
    {
    }

    /// <summary>
    /// Called with each batch before a bulk insert writes it.
    /// </summary>
    protected virtual void PreprocessEntities(IReadOnlyList<T> entities, IDbConnection connection,
        IDbTransaction transaction)
    {
    }

    public Type GetTableType() => typeof(T);

    /// <summary>
    /// As an iterator, this creates the command only when enumeration starts and disposes it when
    /// enumeration ends or the enumerator is disposed. Each new enumeration runs the query again.
    /// </summary>
    protected IEnumerable<T> RunSqlQuery(string query, IDbConnection connection, IDbTransaction transaction,
        bool forList = false, int startAt = 0, int maxCount = 0)
    {
        using var command = Provider.CreateCommand(query, connection, transaction);

        foreach (var item in RunSqlQuery(command, forList, startAt, maxCount))
            yield return item;
    }

    public IEnumerable<T> RunSqlQuery(IDbCommand command, bool forList = false, int startAt = 0, int maxCount = 0)
    {
        using var reader = Provider.ExecuteReader(command);

        // index counts every row read and count counts only rows returned. Example: with startAt 2
        // and maxCount 2, rows 1 and 2 are skipped, rows 3 and 4 are yielded, and at row 5 count
        // is already 2, so the loop stops. A maxCount of 0 means no limit.
        int index = 0, count = 0;
        while (reader.Read())
        {
            if (index++ < startAt)
                continue;

            if (maxCount != 0 && count++ >= maxCount)
                break;

            yield return BuildObject(reader, forList);
        }
    }

    private T BuildObject(IDataReader reader, bool forList)
    {
        var objType = typeof(T);
        // The column list for the type is fetched again for every row.
        return GetObject(reader, objType, SqlDomBuilder.GetColumns(objType, forList).ToList());
    }

    /// <summary>
    /// Makes one object of the type from the current row, setting each of the given columns.
    /// </summary>
    protected virtual T GetObject(IDataReader reader, Type type, List<PropertyInfo> columnInfos)
    {
        // The type needs a public parameterless constructor and must be castable to T.
        var obj = (T)Activator.CreateInstance(type);

        foreach (var column in columnInfos)
        {
            SetValue(obj, reader, column);
        }

        return obj;
    }

    protected void SetValue(object obj, IDataReader reader, PropertyInfo info)
    {
        var column = SqlDomBuilder.GetColumn(info);
        // Values are found by the mapped column name, not by position, so the order of the select
        // list does not matter.
        object val = reader[column.Name];

        // A null or DBNull value leaves the property at whatever the constructor set.
        if (val == null || val is DBNull)
            return;

        object convertedVal;
        // Checks run in this order, and the first match wins: XML text, then values stored as
        // strings, then enums, then DateTime read into a DateTimeOffset, then nullable types
        // converted to their underlying type, then a plain ChangeType. Example: a long 5 for an
        // int? property becomes int 5, which can be assigned to int?.
        if (PersisterSqlCodeDomBuilder.IsXml(info))
            convertedVal = GetXmlValue(val as string, info);
        else if (PersisterSqlCodeDomBuilder.IsToString(info))
            convertedVal = val.ToString();
        else if (info.PropertyType.IsEnum)
            convertedVal = GetEnumValue(val, info);
        else if (info.PropertyType == typeof(DateTimeOffset) && val is DateTime dateTime)
            convertedVal = new DateTimeOffset(dateTime);
        else if (info.PropertyType.IsGenericType && info.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
            convertedVal = Convert.ChangeType(val, info.PropertyType.GetGenericArguments()[0]);
        else
            convertedVal = Convert.ChangeType(val, info.PropertyType);

        info.SetValue(obj, convertedVal, null);
    }

    private object GetEnumValue(object value, PropertyInfo info)
    {
        var builder = SqlDomBuilder;
        // Enums are stored either by number or by name. A stored 2 maps through Enum.ToObject; a
        // stored name is parsed case-sensitively, and an unknown name throws ArgumentException.
        return builder.IsUseEnumValue(info)
            ? Enum.ToObject(info.PropertyType, Convert.ToInt32(value))
            : Enum.Parse(info.PropertyType, value.ToString());
    }

    private object GetXmlValue(string value, PropertyInfo info)
        => XmlConverter.XmlToClassObject(value, info.PropertyType);

    private string GetPrimaryKeyWhere(object primaryKeyValue)
    {
        var queryCondition = SqlDomBuilder.BuildPrimaryKeyConditionCodeDom(typeof(T), primaryKeyValue);
        return ActiveDbInfo.CreateSqlCodeGenerator(queryCondition).GenerateSql();
    }

    #endregion
}
