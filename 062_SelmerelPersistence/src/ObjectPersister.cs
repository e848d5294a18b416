/*
 * Maps objects of type T between the database, XML text and files, using DbPersister, the provider
 * from DbInfo and XmlConverter. A database load runs LoadCPObject, then FillObject (CreateObject,
 * the fixed Id/Name/Description/audit fields, FillObjectElements), then PerformPostLoad. A save
 * runs FillCPObject, the PerformPreSave hook, the name and duplicate checks and DbPersister.Save
 * inside one transaction. DbInfo must be set before any database call, because Provider,
 * OpenConnection and SQL generation all read it. The XmlData column may hold Deflate-compressed
 * base64, and dirty tracking compares a SHA-1 hash of the object's XML serialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Persistence;

/// <summary>
/// T must be a reference type that implements IPersistable. The explicit IObjectPersister members
/// cast IPersistable arguments back to T, so an object of another persistable type fails there with
/// InvalidCastException.
/// </summary>
public abstract class ObjectPersister<T> : IObjectPersister where T : class, IPersistable
{
    /// <summary>
    /// Backing field for DbInfo. It stays null until the setter runs, and the getter turns that
    /// null into a CPException.
    /// </summary>
    private DatabaseInfo _DbInfo;
    /// <summary>
    /// The DbInfo setter caches this provider, so later Provider reads reuse it instead of asking
    /// DbInfo again.
    /// </summary>
    private IDbProvider _Provider;

    /// <summary>
    /// Table name used in the hand-built SQL statements and as the CPTopObject and CPPrimaryKey
    /// name. ObjectName appears only in messages and in the image calls.
    /// </summary>
    public string CPObjectName;
    public bool IsVerifying;
    /// <summary>
    /// Column compared against the requested name in GetValueFromName and CheckForDuplicate. The
    /// list query in BuildSql always selects the literal Name column instead.
    /// </summary>
    protected string NameAttribute = "Name";
    protected string ObjectName;
    /// <summary>
    /// When false, Save skips the database lookup for another row with the same name. The
    /// empty-name and length checks still run.
    /// </summary>
    protected bool ShouldCheckForDuplicate = true;
    /// <summary>
    /// Read once when the persister is constructed. Save stamps this value into UpdatedBy and, for
    /// new rows, into CreatedBy.
    /// </summary>
    protected string UserCode = JaldaLinContext.Client.UserContext.UserLogin;

    protected ObjectPersister(string objectName, string cpObjectName)
    {
        ObjectName = objectName;
        CPObjectName = cpObjectName;
    }

    /// <summary>
    /// This variant also replaces NameAttribute, which changes the column that name lookups and the
    /// duplicate check compare against.
    /// </summary>
    protected ObjectPersister(
        string objectName,
        string cpObjectName,
        string nameAttribute,
        string descriptionAttribute)
    {
        ObjectName = objectName;
        CPObjectName = cpObjectName;
        NameAttribute = nameAttribute;
    }

    public bool IsRuntime { get; set; }
    public UserInfo UserInfo { get; set; }

    /// <summary>
    /// Setting DbInfo also refreshes the cached provider. Reading DbInfo before it is set throws
    /// CPException rather than returning null.
    /// </summary>
    public virtual DatabaseInfo DbInfo
    {
        get => _DbInfo ?? throw new CPException("DbInfo is not set.");
        set
        {
            _DbInfo = value;
            _Provider = _DbInfo.GetProvider();
        }
    }

    /// <summary>
    /// When nothing is cached, this falls back to asking DbInfo, which again throws if DbInfo was
    /// never set.
    /// </summary>
    public virtual IDbProvider Provider => _Provider ?? DbInfo.GetProvider();

    #region IObjectPersister Members

    [System.Xml.Serialization.XmlIgnore]
    public IArchive Archive { get; set; }

    public string ArchivePath { get; set; }

    /// <summary>
    /// Parses an XML string into T through GetObjectFromXml, which also runs both post-load hooks
    /// (file path, then null connection).
    /// </summary>
    public T LoadXml(string xml, string? filePath = null)
    {
        return GetObjectFromXml(xml, filePath);
    }

    #endregion

    /// <summary>
    /// Turns a SQL DOM into text with the dialect-specific code generator that DbInfo supplies.
    /// </summary>
    protected string GenerateSql(SqlBase sql)
    {
        var codeGen = DbInfo.CreateSqlCodeGenerator(sql);
        return codeGen.GenerateSql();
    }

    #region Basic Data Operations

    /// <summary>
    ///     Checks whether an object with passed in name exists
    /// </summary>
    /// <param name="name">The name to check for existence</param>
    /// <returns>True if the name matches one of the existing objects, false otherwise</returns>
    public bool NameExists(string name)
    {
        try
        {
            // Any non-negative id counts as existing. An unknown name never reaches the return,
            // because GetIdFromName throws CPObjectNotFoundException, which the catch below turns
            // into false.
            var id = GetIdFromName(name);
            return !(id < 0);
        }
        catch (CPObjectNotFoundException)
        {
            return false;
        }
    }

    public string GetNameFromId(long id)
    {
        // Opens a dedicated connection that is disposed when this method returns. The private
        // overload throws CPObjectNotFoundException when the id has no row.
        using var connection = OpenConnection();
        return GetNameFromId(id, connection);
    }

    /// <summary>
    ///     Returns a list of all objects of the given type T
    /// </summary>
    /// <param name="maxCount">Maximum number of records to return</param>
    /// <returns></returns>
    public PersistableList GetList(int maxCount = 0)
    {
        // Passes no extra columns and no filter. The query therefore returns the seven base
        // columns for every row, ordered by name and optionally capped by maxCount.
        return GetList(null, string.Empty, maxCount);
    }

    /// <summary>
    ///     Returns a list of all objects of the given type T
    /// </summary>
    /// <param name="additionalElements"> a List<string> of additional CP object elements to add on top of PersistableItem</param>
    /// <param name="whereClause">WHERE SQL clause, without WHERE statement</param>
    /// <param name="maxCount">Maximum number of records to return</param>
    /// <returns></returns>
    public PersistableList GetList(List<string> additionalElements, string whereClause, int maxCount = 0)
    {
        // The connection lives until the method returns, so the reader is fully drained into the
        // list before the connection closes.
        using var connection = OpenConnection();
        var list = new PersistableList();
        try
        {
            var provider = DbInfo.GetProvider();
            // The column order of the generated SELECT fixes the reader indices used below: Id 0,
            // Name 1, Description 2, CreatedBy 3, CreateDtTm 4, UpdatedBy 5, UpdateDtTm 6, then
            // each additional element from 7 onwards in list order.
            var sql = BuildSql(additionalElements, whereClause, provider, maxCount);
            using var command = provider.CreateCommand(sql, connection);
            using var reader = Provider.ExecuteReader(command);
            while (reader.Read())
            {
                // Null columns become 0, empty strings or default(DateTime), so a list item never
                // carries DBNull in its base fields. Text values are trimmed of surrounding
                // whitespace.
                var item = new PersistableBase()
                {
                    Id = reader[0] is DBNull ? 0 : Convert.ToInt64(reader[0]),
                    Name = reader[1] is DBNull ? string.Empty : Convert.ToString(reader[1]).Trim(),
                    Description = reader[2] is DBNull ? string.Empty : Convert.ToString(reader[2]).Trim(),
                    CreatedBy = reader[3] is DBNull ? string.Empty : Convert.ToString(reader[3]).Trim(),
                    CreateDtTm = reader[4] is DBNull ? default : Convert.ToDateTime(reader[4]),
                    UpdatedBy = reader[5] is DBNull ? string.Empty : Convert.ToString(reader[5]).Trim(),
                    UpdateDtTm = reader[6] is DBNull ? default : Convert.ToDateTime(reader[6])
                };

                if (additionalElements != null)
                {
                    // Extra columns start at index 7 because BuildSql places the seven base
                    // columns before them.
                    FillAdditionalElements(item, reader, additionalElements, 7);
                }

                list.Add(item);
            }
        }
        catch (DbException ex)
        {
            // Database and provider failures both surface as CPObjectPersistenceException carrying
            // the object name and the original message. Other exception types pass through
            // unchanged.
            throw new CPObjectPersistenceException(
                string.Format(Localizable.Messages.ErrorLoadingP0List_P1.Text, ObjectName, ex.Message), ex);
        }
        catch (DbProviderException e)
        {
            throw new CPObjectPersistenceException(
                string.Format(Localizable.Messages.ErrorLoadingP0List_P1.Text, ObjectName, e.Message), e);
        }

        return list;
    }

    public IEnumerable<T> GetListEx(string whereClause, DatabaseInfo dbInfo, int startAt = 0, int maxCount = 0)
    {
        // The query is built immediately, but the returned sequence is lazy: nothing is read from
        // the database until the caller enumerates it.
        var sqlDom = BuildQuery(whereClause);
        return GetListEx(sqlDom, dbInfo, startAt, maxCount);
    }

    private SqlQuery BuildQuery(string whereClause)
    {
        var sql = new SqlQuery();
        var type = typeof(T);
        // The table name and its alias are both the CLR type name of T, so that name has to match
        // the table.
        sql.From = new SqlFrom
        {
            Table = new SqlTable
            {
                Name = type.Name,
                Alias = type.Name
            }
        };

        // Only public instance properties that carry PersistableColumnAttribute and are not typed
        // UByte or Blob become select columns (see IsSelectColumn).
        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (var propInfo in properties)
        {
            AddSelectColumn(propInfo, sql);
        }

        if (!string.IsNullOrWhiteSpace(whereClause))
        {
            // The caller's text is added verbatim and combined with AND. A null, empty or
            // whitespace filter adds no condition.
            sql.Where.AddSnippet(whereClause, SqlBinaryOperatorType.And);
        }

        return sql;
    }

    /// <summary>
    /// Iterator method. The connection, command and reader open on the first MoveNext and are
    /// disposed when enumeration finishes or the enumerator is disposed, so callers must enumerate
    /// to the end or dispose the enumerator to release the connection.
    /// </summary>
    private IEnumerable<T> GetListEx(SqlQuery sqlDom, DatabaseInfo dbInfo, int startAt, int maxCount)
    {
        var codeGen = dbInfo.CreateSqlCodeGenerator(sqlDom);
        var sql = codeGen.GenerateSql();
        var provider = dbInfo.GetProvider();
        using var connection = dbInfo.CreateAndOpenConnection();
        using var command = provider.CreateCommand(sql, connection);
        using var reader = provider.ExecuteReader(command);
        var index = 0;
        var count = 0;

        while (reader.Read())
        {
            // index is 1-based, and rows are skipped while index is below startAt. So startAt 0 or
            // 1 skips nothing, and startAt 3 skips two rows and starts at the third. count grows
            // only past the skip, and the loop stops once count exceeds maxCount: maxCount 2
            // yields exactly two items, and 0 means no limit.
            index++;
            if (index < startAt)
            {
                continue;
            }

            count++;
            if (maxCount != 0 && count > maxCount)
            {
                break;
            }

            // Each row becomes a fresh T. Skipped rows are still read from the server, because
            // paging happens here rather than in the SQL.
            var item = BuildListItem(reader);
            yield return item;
        }
    }

    private T BuildListItem(IDataReader reader)
    {
        // CreateObject receives null here, so overrides must cope with a missing CPTopObject.
        var obj = CreateObject(null);
        var type = typeof(T);
        var properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        foreach (PropertyInfo propertyInfo in properties)
        {
            // Only the columns BuildQuery selects are read back.
            if (IsSelectColumn(propertyInfo))
            {
                SetProperty(obj, reader, propertyInfo);
            }
        }

        return obj;
    }

    private static void SetProperty(T obj, IDataReader reader, PropertyInfo propInfo)
    {
        // Columns are read by property name, which matches the names AddSelectColumn put in the
        // SELECT list.
        var value = reader[propInfo.Name];
        if (value is DBNull)
        {
            // A database NULL leaves the property at whatever value CreateObject gave it.
            return;
        }

        // Convert.ChangeType converts the provider's value to the property's exact type, for
        // example a decimal column into an int property. It throws for values that cannot be
        // converted.
        var convertedValue = Convert.ChangeType(value, propInfo.PropertyType);
        propInfo.SetValue(obj, convertedValue, null);
    }

    private static bool IsSelectColumn(PropertyInfo propInfo)
    {
        // Inherited attributes count as well, and only the first PersistableColumnAttribute found
        // is examined.
        var attribs = propInfo.GetCustomAttributes(typeof(PersistableColumnAttribute), true);
        if (attribs.Length == 0)
        {
            return false;
        }

        var dbType = ((PersistableColumnAttribute)attribs[0]).DbType;
        // Binary column types are left out of the list query, so BuildListItem never fills them.
        return dbType != CoreDbType.UByte
            && dbType != CoreDbType.Blob;
    }

    private void AddSelectColumn(PropertyInfo propInfo, SqlQuery sql)
    {
        if (!IsSelectColumn(propInfo))
        {
            return;
        }

        // Adds a bare column reference named after the property, with no table prefix or alias.
        sql.Select.SelectItems.Add(
            new SqlSelectItemColumn
            {
                Column = new SqlColumn
                {
                    Name = propInfo.Name
                }
            }
        );
    }

    #endregion

    #region Loaders

    /// <summary>
    /// Opens its own connection, which is disposed once the object and its post-load hook are
    /// finished.
    /// </summary>
    public T Load(long id, bool throwNotFoundError)
    {
        using var connection = OpenConnection();
        return Load(id, connection, throwNotFoundError);
    }

    /// <summary>
    ///     Loads a CPO object with the given id
    /// </summary>
    /// <param name="id">The ID of the object to load</param>
    /// <returns>The loaded object</returns>
    public T Load(long id, IDbConnection connection, bool throwNotFoundError)
    {
        try
        {
            var cpo = LoadCPObject(id, connection);
            if (cpo == null)
            {
                // With throwNotFoundError false, a missing row yields null instead of an
                // exception. The explicit IObjectPersister.Load overloads expose this as a
                // nullable result.
                if (throwNotFoundError)
                {
                    throw new CPObjectNotFoundException($"{CPObjectName} <{id}> not found.");
                }

                return null;
            }

            // FillObject and PerformPostLoad share the same open connection, so subclass hooks can
            // read related data before the connection is released.
            var obj = FillObject(cpo, connection);
            PerformPostLoad(obj, connection);
            // Reset after all hooks, so the object reports as unchanged whatever filling and
            // post-load assigned.
            obj.IsDirty = false;
            return obj;
        }
        catch (CPException ex)
        {
            // CPException failures from the load or the hooks are rewrapped as
            // CPObjectPersistenceException, keeping the message and the original as the inner
            // exception.
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Transaction-aware variant. The load runs inside the caller's transaction, and a missing row
    /// always throws.
    /// </summary>
    public T Load(long id, IDbConnection connection, IDbTransaction transaction)
    {
        try
        {
            var cpo = LoadCPObject(id, connection, transaction);
            if (cpo == null)
            {
                throw new CPObjectNotFoundException($"{CPObjectName}:{id} not found.");
            }

            var obj = FillObject(cpo, connection);
            PerformPostLoad(obj, connection);
            obj.IsDirty = false;
            return obj;
        }
        catch (CPObjectPersistenceException)
        {
            // Persistence errors are rethrown unchanged; other CPException failures are wrapped by
            // the next catch.
            throw;
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    public bool TryDequeue(CPMetaObject meta, string query, IDbConnection connection, IDbTransaction transaction, out T result)
    {
        // Runs the caller-supplied query through DbPersister with the given meta inside the
        // caller's transaction. A false return with a null result means the query found no row.
        // The loaded object's IsDirty flag is left as filling and the hooks set it.
        result = null;

        // This DbPersister is created without a connection; the connection and transaction go to
        // its Load call instead.
        var entity = new DbPersister(DbInfo);
        var cpo = entity.Load(query, meta, connection, transaction);
        if (cpo == null)
        {
            return false;
        }

        result = FillObject(cpo, connection);
        PerformPostLoad(result, connection);

        return true;
    }

    /// <summary>
    /// https://wiki.postgresql.org/wiki/SELECT_FOR_UPDATE_SKIP_LOCKED
    /// This may be adjusted to support other databases.
    /// </summary>
    /// <param name="meta">CPO Query Meta</param>
    /// <param name="query">SQL Query to execute</param>
    /// <param name="connection">The existing connection to execute query with.</param>
    /// <param name="transaction">The existing transaction to execute query in.</param>
    public T LockAndLoad(CPMetaObject meta, string query, IDbConnection connection, IDbTransaction transaction)
    {
        // Same flow as TryDequeue but reports a missing row as null. Any row locking comes only
        // from the SQL text the caller passes in.
        var entity = new DbPersister(DbInfo);
        var cpo = entity.Load(query, meta, connection, transaction);
        
        if (cpo == null)
        {
            return null;
        }

        var result = FillObject(cpo, connection);
        PerformPostLoad(result, connection);

        return result;
    }

    public IEnumerable<T> LockAndLoadMultiple(INamed meta, string query, IDbConnection connection, IDbTransaction transaction = null)
    {
        // Each returned CPO is filled and then post-loaded in order. The list is built eagerly, so
        // every object is complete before the method returns, and no dirty flag is reset.
        var entity = new DbPersister(DbInfo);

        var resultList = new List<T>();
        var cpos = entity.LoadMultiple(query, meta, connection, transaction);

        // Select is lazy, so each FillObject call runs just before its PerformPostLoad inside this
        // loop.
        foreach (var result in cpos.Select(obj => FillObject(obj, connection)))
        {
            PerformPostLoad(result, connection);
            resultList.Add(result);
        }

        return resultList;
    }

    /// <summary>
    ///     Loads an object with the given id from database
    /// </summary>
    /// <param name="id">ID of the object to load</param>
    /// <returns>A new object of type T</returns>
    public T Load(long id)
    {
        // Throwing variant: a missing id raises an error rather than returning null.
        return Load(id, true);
    }

    /// <summary>
    ///     Loads an object with the given id from database
    /// </summary>
    /// <param name="id">ID of the object to load</param>
    /// <param name="connection">connection to work with</param>
    /// <returns>A new object of type T</returns>
    public T Load(long id, IDbConnection connection)
    {
        return Load(id, connection, true);
    }

    /// <summary>
    ///     Loads an object with the given name from database
    /// </summary>
    /// <param name="name">The name to load by</param>
    /// <param name="connection">connection to work with</param>
    /// <returns></returns>
    public T Load(string name, IDbConnection connection)
    {
        // Two steps on one connection: the name is resolved to an id, then the full object is
        // loaded by that id. An unknown name throws CPObjectNotFoundException from the lookup.
        var id = GetIdFromName(name, connection);
        return Load(id, connection);
    }

    public T Load(string name, DatabaseInfo dbInfo)
    {
        try
        {
            // The connection comes from the supplied DatabaseInfo. The SQL text and provider used
            // inside the load still come from this persister's DbInfo.
            using var connection = dbInfo.CreateAndOpenConnection();
            return Load(name, connection);
        }
        catch (DbProviderException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    /// <summary>
    ///     Loads an object with the given name from database
    /// </summary>
    /// <param name="name">The name to load by</param>
    /// <returns></returns>
    public T Load(string name)
    {
        using var connection = OpenConnection();
        return Load(name, connection);
    }

    /// <summary>
    ///     Loads a batch of objects using id as key
    /// </summary>
    /// <param name="ids">list of ids to load</param>
    /// <returns>Hashtable of loaded objects</returns>
    public Dictionary<string, T> Load(List<long> ids)
    {
        using var connection = OpenConnection();
        return Load(ids, connection);
    }

    /// <summary>
    ///     Loads a batch of objects using id as key
    /// </summary>
    /// <param name="ids">list of ids to load</param>
    /// <param name="connection">connection to work with</param>
    /// <returns>Hashtable of loaded objects</returns>
    public Dictionary<string, T> Load(List<long> ids, IDbConnection connection)
    {
        // Keys are object names, so ids whose rows share a name overwrite each other and the last
        // one wins. Any missing id throws and aborts the whole batch.
        var objDict = new Dictionary<string, T>();
        foreach (var id in ids)
        {
            var obj = Load(id, connection);
            obj.IsDirty = false;
            objDict[obj.Name] = obj;
        }

        return objDict;
    }

    /// <summary>
    ///     Loads a batch of objects using name as key
    /// </summary>
    /// <param name="names">list of names to load</param>
    /// <returns>Hashtable of loaded objects</returns>
    public Dictionary<string, T> Load(List<string> names)
    {
        using var connection = OpenConnection();
        return Load(names, connection);
    }

    /// <summary>
    ///     Loads a batch of objects using name as key
    /// </summary>
    /// <param name="names">list of names to load</param>
    /// <param name="connection">connection to work with</param>
    /// <returns>Hashtable of loaded objects</returns>
    public Dictionary<string, T> Load(List<string> names, IDbConnection connection)
    {
        // Entries are added with Add under the object's name, so a duplicate name in the input
        // list throws ArgumentException.
        var objDict = new Dictionary<string, T>();
        // The method group binds to Load(string), so each name is loaded through its own
        // connection from OpenConnection rather than through the connection argument.
        foreach (var obj in names.Select(Load))
        {
            obj.IsDirty = false;
            objDict.Add(obj.Name, obj);
        }

        return objDict;
    }

    #endregion

    #region Factory Methods

    /// <summary>
    ///     Gets the ID of a Persistable object in the database from the given name
    /// </summary>
    /// <param name="name">Name of the object</param>
    /// <returns>ID of object</returns>
    public long GetIdFromName(string name)
    {
        using var connection = OpenConnection();
        return GetIdFromName(name, connection);
    }

    /// <summary>
    ///     Creates a new instance of the object of type T
    /// </summary>
    public T CreateInstance()
    {
        // T needs a public parameterless constructor; otherwise Activator throws.
        return (T)Activator.CreateInstance(typeof(T));
    }

    public virtual void CreateAndSaveInstance(string filePath, IFileContext? context = null)
    {
        // Writes a default-constructed T to the file. The file PerformPreSave hook runs first,
        // inside SaveXmlToFile.
        var instance = CreateInstance();
        SaveXmlToFile(instance, filePath, context);
    }

    #endregion

    #region ID/Name Conversion

    public long GetIdFromName(string name, IDbConnection connection)
    {
        // Reads the Id column of the row whose NameAttribute column equals the name, and throws
        // CPObjectNotFoundException when no such row exists.
        return GetValueFromName("Id", name, connection);
    }

    /// <summary>
    ///     Gets the name of a Persistable for the given ID
    /// </summary>
    /// <returns>The name of the object</returns>
    private string GetNameFromId(long id, IDbConnection connection)
    {
        var value = GetValueFromId(id, "Name", connection);
        return Convert.ToString(value);
    }

    #endregion

    #region Element Value Retrievers

    public bool IdExists(long id)
    {
        using var connection = OpenConnection();
        var result = IdExists(id, connection);
        return result;
    }

    public bool IdExists(long id, IDbConnection connection)
    {
        try
        {
            // Selecting a constant avoids reading real columns. Any matching row gives a non-null
            // scalar, so only the row's existence is tested.
            var sql = $"SELECT 'x' FROM {CPObjectName} WHERE Id = {id}";
            var value = Provider.ExecuteScalar(sql, connection);
            return value != null;
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    /// <summary>
    ///     Gets the value of the element from a row of a Persistable with the given ID
    /// </summary>
    /// <param name="id">ID of the object</param>
    /// <param name="elementName">name of the element whose value is to be retrieved</param>
    /// <param name="connection">connection to work with</param>
    /// <returns>retrieved value</returns>
    public object GetValueFromId(long id, string elementName, IDbConnection connection)
    {
        object value;
        try
        {
            // The element and table names are written into the SQL text unquoted, so elementName
            // must be a real column of the table.
            var sql = $"SELECT {elementName} FROM {CPObjectName} WHERE Id = {id}";
            value = Provider.ExecuteScalar(sql, connection);
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(
                string.Format(Localizable.Messages.ErrorLoadingP0P1_P2.Text, ObjectName, id, ex.Message), ex);
        }

        // A null scalar means no row has this id, which is reported as not found.
        if (value == null)
        {
            throw new CPObjectNotFoundException($"{ObjectName} <{id}> not found.");
        }

        return value;
    }

    /// <summary>
    ///     Sets the value of the element in a row of a Persistable with the given ID
    /// </summary>
    /// <param name="id">ID of the object</param>
    /// <param name="elementName">name of the element whose value is to be set</param>
    /// <param name="connection">connection to work with</param>
    /// <returns>number of affected rows</returns>
    public int SetValueForId(long id, string elementName, object value, IDbConnection connection)
    {
        try
        {
            // The value is sent as a named parameter, so the provider handles its type and
            // quoting. Only elementName and id are written into the SQL text.
            var sql = $"UPDATE {CPObjectName} SET {elementName} = {Provider.GetParameterMarker("ElementValue")} WHERE Id = {id}";
            using var command = Provider.CreateCommand(sql, connection);
            command.Parameters.Add(Provider.CreateParameter(Provider.GetParameterName("ElementValue"), value));
            // Returns the affected row count, which is 0 when no row has this id. Unlike
            // GetValueFromId, a missing id does not throw here.
            return Provider.ExecuteNonQuery(command);
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(
                string.Format(Localizable.Messages.ErrorUpdatingP0P1_P2.Text, ObjectName, id, ex.Message), ex);
        }
    }

    /// <summary>
    ///     Gets the value of the element from a row of a Persistable with the given name
    /// </summary>
    /// <param name="elementName">name of the element whose value is to be retrieved</param>
    /// <param name="name">name of the object</param>
    /// <param name="connection">connection to work with</param>
    /// <returns>retrieved value</returns>
    public long GetValueFromName(string elementName, string name, IDbConnection connection)
    {
        object value;
        try
        {
            // The name is wrapped in single quotes with each inner quote doubled, so O'Hara
            // becomes 'O''Hara'. A null name produces the empty literal ''.
            var sql = $"SELECT {Provider.BuildColumnName(elementName)} FROM {Provider.BuildTableName(CPObjectName)} " +
                      $"WHERE {Provider.BuildColumnName(NameAttribute)} = '{name?.Replace("'", "''")}'";
            value = Provider.ExecuteScalar(sql, connection);
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(
                string.Format(Localizable.Messages.ErrorLoadingP0P1_P2.Text, ObjectName, name, ex.Message), ex);
        }

        if (value == null)
        {
            throw new CPObjectNotFoundException($"{ObjectName} <{name}> not found.");
        }

        // The result is always converted to Int64, so elementName must name a numeric column;
        // GetIdFromName passes Id.
        var id = Convert.ToInt64(value);
        return id;
    }

    #endregion

    #region Save Support

    /// <summary>
    ///     Checks the database for an object with the same name and throws an error if there is a conflict
    /// </summary>
    /// <param name="obj">object to be checked</param>
    /// <param name="connection">connection to work with</param>
    public void CheckForDuplicate(T obj, IDbConnection connection, IDbTransaction transaction)
    {
        // Null, empty and whitespace-only names are rejected before any query runs; a name of two
        // spaces fails here.
        if (string.IsNullOrEmpty(obj.Name) || string.IsNullOrEmpty(obj.Name.Trim()))
        {
            throw new CPObjectPersistenceException($"{ObjectName} name is required.");
        }

        // This lookup uses the schema-qualified table name, while the other lookups pass only
        // CPObjectName.
        var schema = DbInfo.Schema;
        var provider = Provider;
        var sql = string.Format(@"SELECT {3} FROM {0} WHERE {2} = '{1}'",
            provider.BuildTableName(schema, CPObjectName),
            obj.Name.Replace("'", "''"),
            provider.BuildColumnName(NameAttribute),
            provider.BuildColumnName("Id"));

        object value;
        try
        {
            // Runs inside the caller's transaction, so rows written earlier in the same
            // transaction are seen.
            value = provider.ExecuteScalar(sql, connection, transaction);
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(
                string.Format(Localizable.Messages.DatabaseErrorWhileCheckingNameDuplication_P0.Text, ex.Message), ex);
        }

        // A match is a conflict only when it belongs to another row. Saving row 12 when its name
        // is found at Id 12 passes. A new object (Id 0) that uses row 12's name throws.
        if (value != null && Convert.ToInt64(value) != obj.Id)
        {
            throw new CPObjectPersistenceException($"{ObjectName} name <{obj.Name}> already exists in the database.");
        }
    }

    #endregion

    #region SQL Builder

    private void FillAdditionalElements(PersistableBase item, IDataReader reader,
        IEnumerable<string> additionalElements, int startIndex)
    {
        var index = startIndex;
        foreach (var element in additionalElements)
        {
            // Values are stored under the element name. NULL columns leave no entry at all, so
            // callers must treat a missing key as null.
            if (reader[index] is not DBNull)
            {
                item.AdditionalElements[element] = reader[index];
            }

            index++;
        }
    }

    private string BuildSql(List<string> additionalElements, string whereClause, IDbProvider provider, int maxCount = 0)
    {
        var addColumns = string.Empty;
        // Each extra column is prefixed with a comma and quoted by the provider. For example, Code
        // and Owner become ", Code, Owner", appended after UpdateDtTm.
        if (additionalElements != null && additionalElements.Count > 0)
        {
            foreach (var element in additionalElements)
            {
                addColumns += ", ";
                addColumns += provider.BuildColumnName(element);
            }
        }

        var whereClauseSql = string.Empty;
        // A nonzero maxCount becomes a TOP prefix written just before the Id column, so maxCount 5
        // gives SELECT TOP 5 Id, Name, and so on.
        if (maxCount != 0)
        {
            whereClauseSql = $"TOP {maxCount} ";
        }

        if (!string.IsNullOrEmpty(whereClause))
        {
            // The caller's clause gets the WHERE keyword and is inserted verbatim.
            whereClause = "WHERE " + whereClause;
        }

        // Placeholder {9} is the Id column with any TOP prefix, {0} the extra columns, {1} the
        // table and {2} the filter. Rows are ordered by the Name column ({3}).
        var sql = string.Format(@"SELECT  {9}, {3}, {4}, {5}, {6}, 
                        {7}, {8} {0}
                        FROM {1} 
                        {2} 
                        ORDER BY {3}",
            addColumns,
            provider.BuildTableName(CPObjectName),
            whereClause ?? "",
            provider.BuildColumnName("Name"),
            provider.BuildColumnName("Description"),
            provider.BuildColumnName("CreatedBy"),
            provider.BuildColumnName("CreateDtTm"),
            provider.BuildColumnName("UpdatedBy"),
            provider.BuildColumnName("UpdateDtTm"),
            whereClauseSql + provider.BuildColumnName("Id")); // 9

        return sql;
    }

    #endregion

    #region Save

    /// <summary>
    ///     Updates the name of a Persistable object and saves it in the database as a different object
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="newName"></param>
    public void SaveAs(T obj, string newName)
    {
        // Clearing Id makes FillCPObject take the new-record path, so a new row is inserted. The
        // passed object itself is renamed and ends up holding the new row's Id.
        obj.Name = newName;
        obj.Id = 0;
        Save(obj);
    }

    /// <summary>
    ///     Updates the name of a Persistable object and saves it in the database as a different object
    /// </summary>
    public void SaveAs(T obj, string newName, IDbConnection connection)
    {
        // Same as the single-argument SaveAs, but the save runs on the given connection in a
        // transaction it opens itself.
        obj.Name = newName;
        obj.Id = 0;
        Save(obj, connection);
    }

    public void SaveAs(T obj, string newName, IDbConnection connection, IDbTransaction transaction)
    {
        // Same rename-and-insert, inside the caller's transaction; the duplicate check rejects a
        // newName that another row already uses.
        obj.Name = newName;
        obj.Id = 0;
        Save(obj, connection, transaction);
    }

    /// <summary>
    ///     Saves a Persistable object to database
    /// </summary>
    /// <param name="obj">The Persistable object to save</param>
    public virtual void Save(T obj)
    {
        using var connection = OpenConnection();
        Save(obj, connection);
    }

    /// <summary>
    ///     Saves a Persistable object to database
    /// </summary>
    /// <param name="obj">The Persistable object to save</param>
    /// <param name="connection">The connection to work with</param>
    public void Save(T obj, IDbConnection connection)
    {
        // This overload owns the transaction, which is committed only after the full save, hooks
        // included, succeeds. A DbException triggers a rollback and is rewrapped; other exceptions
        // propagate and the transaction is disposed uncommitted.
        using var transaction = connection.BeginTransaction();
        try
        {
            Save(obj, connection, transaction);
            transaction.Commit();
        }
        catch (DbException ex)
        {
            transaction?.Rollback();
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    public void Save(T obj, IDbConnection connection, IDbTransaction transaction)
    {
        try
        {
            // UpdatedBy is stamped before FillCPObject, so the copy sent to the database and the
            // object agree.
            obj.UpdatedBy = UserCode;

            var cpObj = FillCPObject(obj, connection, transaction);

            // PerformPreSave runs before validation and may still change cpObj or obj; the name
            // checks that follow see the result.
            PerformPreSave(cpObj, obj, connection, transaction);
            CheckForEmptyOrLongName(cpObj, obj);

            if (ShouldCheckForDuplicate)
            {
                CheckForDuplicate(obj, connection, transaction);
            }

            var persister = new DbPersister(DbInfo, connection, transaction);
            // DbPersister writes the CPO inside the caller's transaction, and its Id and
            // UpdateDtTm are read back afterwards.
            persister.Save(cpObj);

            // Copies the Id back from the CPO, so after a first save obj.Id holds the row's id.
            // The cast requires the element to hold a boxed long.
            obj.Id = (long)cpObj.GetValue("Id");
            obj.UpdateDtTm = cpObj.GetValue("UpdateDtTm") != null
                ? Convert.ToDateTime(cpObj.GetValue("UpdateDtTm"))
                : default;

            // PerformPostSave runs inside the same transaction, so a failure there still undoes
            // the row when Save(obj, connection) owns the transaction.
            PerformPostSave(cpObj, obj, connection, transaction);

            obj.IsDirty = false;
        }
        catch (CPObjectPersistenceException)
        {
            throw;
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    /// <summary>
    ///     Checks the CPO obj properties for empty or long name and throws an exception if any found
    /// </summary>
    private void CheckForEmptyOrLongName(CPTopObject cpo, T obj)
    {
        if (string.IsNullOrEmpty(obj.Name) || string.IsNullOrEmpty(obj.Name.Trim()))
        {
            throw new CPObjectPersistenceException($"{ObjectName} name is required.");
        }

        // The maximum length comes from the Name element's UDT in the table meta, so MaxLength 50
        // rejects a 51-character name. The untrimmed name's length is what gets compared.
        var nameElement = cpo.Meta.Elements["Name"];
        if (obj.Name.Length > nameElement.UDT.MaxLength)
        {
            throw new CPObjectPersistenceException(
                $"{ObjectName} name exceeds the maximum length {nameElement.UDT.MaxLength}.");
        }
    }

    #endregion

    #region Delete

    public void Delete(string name)
    {
        using var connection = OpenConnection();
        Delete(name, connection);
    }

    /// <summary>
    /// Deletes by the object's Id in a new transaction. Persistence errors roll back and are
    /// rethrown, a DbException rolls back and is wrapped, and other exceptions propagate without an
    /// explicit rollback.
    /// </summary>
    public void Delete(T obj, IDbConnection connection)
    {
        IDbTransaction transaction = null;
        try
        {
            transaction = connection.BeginTransaction();
            Delete(obj.Id, connection, transaction);
            transaction.Commit();
        }
        catch (CPObjectPersistenceException)
        {
            transaction?.Rollback();
            throw;
        }
        catch (DbException ex)
        {
            transaction?.Rollback();
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    public void Delete(long id)
    {
        using var connection = OpenConnection();
        Delete(id, connection);
    }

    public void Delete(long id, IDbConnection connection, IDbTransaction transaction)
    {
        try
        {
            // The row is loaded first so the hooks receive its full CPO. An unknown id throws
            // CPObjectNotFoundException.
            var cpo = LoadCPObject(id, connection, transaction);
            if (cpo == null)
            {
                throw new CPObjectNotFoundException(string.Format(Localizable.Messages.CannotDeleteRecordP0WithInvalidIdP1.Text, CPObjectName, id));
            }

            PerformPreDelete(cpo, connection, transaction);
            // Deletion goes through DbPersister.Save with IsDeleted set, rather than through a
            // DELETE statement built here.
            cpo.IsDeleted = true;
            var persister = new DbPersister(DbInfo, connection, transaction);
            persister.Save(cpo);

            PerformPostDelete(cpo, connection, transaction);
        }
        catch (DbException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    public void Delete(long id, IDbConnection connection)
    {
        IDbTransaction transaction = null;
        try
        {
            transaction = connection.BeginTransaction();
            Delete(id, connection, transaction);
            transaction.Commit();
        }
        catch (CPObjectPersistenceException)
        {
            transaction?.Rollback();
            throw;
        }
        catch (DbException ex)
        {
            transaction?.Rollback();
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    /// <summary>
    /// Any failure to open the connection, whatever its type, becomes CPObjectPersistenceException.
    /// The caller owns the returned connection and must dispose it.
    /// </summary>
    protected virtual IDbConnection OpenConnection()
    {
        try
        {
            return DbInfo.CreateAndOpenConnection();
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
        catch (DbException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
        catch (Exception ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    public void Delete(string name, IDbConnection connection)
    {
        IDbTransaction transaction = null;
        try
        {
            transaction = connection.BeginTransaction();
            Delete(name, connection, transaction);
            transaction.Commit();
        }
        catch (CPObjectPersistenceException)
        {
            transaction?.Rollback();
            throw;
        }
        catch (DbException ex)
        {
            transaction?.Rollback();
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    public void Delete(string name, IDbConnection connection, IDbTransaction transaction)
    {
        // GetIdFromName is called without the connection, so the lookup runs on a separate
        // connection from OpenConnection, outside the given transaction.
        var id = GetIdFromName(name);
        Delete(id, connection, transaction);
    }

    #endregion

    #region Object Persistence Operations

    /// <summary>
    /// Builds a primary key on Id and asks DbPersister for the row, passing the transaction only
    /// when one is given. Callers treat a null result as a missing row.
    /// </summary>
    private CPTopObject LoadCPObject(long id, IDbConnection connection, IDbTransaction? transaction = null)
    {
        var pk = new CPPrimaryKey(CPObjectName);
        pk.SetValue("Id", id);

        var entity = transaction == null
            ? new DbPersister(DbInfo, connection)
            : new DbPersister(DbInfo, connection, transaction);
        
        var cpo = entity.Load(pk);

        return cpo;
    }

    private CPTopObject FillCPObject(T obj, IDbConnection connection, IDbTransaction transaction)
    {
        var cpo = new CPTopObject(CPObjectName);

        FillPersistableColumnValues(obj, cpo, true);

        // A nonzero Id with IsNewRecord false means update: the stored row is reloaded and must
        // exist. Otherwise the CPO is marked new. For example, Id 0 inserts with whatever Id the
        // save assigns, while Id 42 with IsNewRecord true inserts using 42.
        if (!obj.Id.Equals(0) && !obj.IsNewRecord)
        {
            cpo = LoadCPObject(obj.Id, connection, transaction);
            if (cpo == null)
            {
                throw new CPObjectNotFoundException(string.Format(
                    Localizable.Messages.CannotSaveP0_RecordP1DoesNotExist.Text, 
                    CPObjectName,
                    obj.Id));
            }

            // Keeps the creator carried by the object and falls back to the current login only
            // when it is empty.
            cpo.SetValue("CreatedBy",
                string.IsNullOrEmpty(obj.CreatedBy) ? JaldaLinContext.Client.UserContext.UserLogin : obj.CreatedBy);
            cpo.SetValue("UpdatedBy", JaldaLinContext.Client.UserContext.UserLogin);
        }
        else
        {
            cpo.IsNew = true;
            if (!obj.Id.Equals(0))
            {
                cpo.SetValue("Id", obj.Id);
            }

            // New rows get their creator and creation time here, and the creation time is written
            // back into the object too.
            cpo.SetValue("CreatedBy", UserCode);
            obj.CreateDtTm = DateTime.Now;
            cpo.SetValue("CreateDtTm", obj.CreateDtTm);
        }

        // These fixed fields are set after both branches, so they always come from the object.
        // UpdatedBy therefore ends as UserCode even in the update branch.
        cpo.SetValue("Id", obj.Id);
        cpo.SetValue("Name", obj.Name);
        cpo.SetValue("Description", obj.Description);
        cpo.SetValue("UpdatedBy", UserCode);
        // UpdateDtTm is written through DBValue rather than SetValue, assigning the element's
        // database value directly.
        cpo.Elements["UpdateDtTm"].DBValue = obj.UpdateDtTm;

        // Subclass hook for extra elements. It is called after all base fields are in place, so it
        // can override any of them.
        FillCPObjectElements(cpo, obj, connection);

        return cpo;
    }

    /// <summary>
    /// toCpo sets the direction: true copies from the object into the CPO, false from the CPO into
    /// the object. Only properties carrying PersistableColumnAttribute are touched.
    /// </summary>
    private void FillPersistableColumnValues(T obj, CPTopObject cpo, bool toCpo)
    {
        var properties = obj.GetType().GetProperties(BindingFlags.Public);
        foreach (var propInfo in properties)
        {
            SetPersistableColumnValue(propInfo, obj, cpo, toCpo);
        }
    }

    private void SetPersistableColumnValue(PropertyInfo propInfo, T obj, CPTopObject cpo, bool toCpo)
    {
        var propAttribs = propInfo.GetCustomAttributes(typeof(PersistableColumnAttribute), true);
        if (propAttribs.Length == 0)
        {
            return;
        }

        if (toCpo)
        {
            cpo.SetValue(propInfo.Name, propInfo.GetValue(obj, null));
        }
        else
        {
            // The CPO value is assigned without conversion, so the element's stored type must be
            // assignable to the property type.
            propInfo.SetValue(obj, cpo.GetValue(propInfo.Name), null);
        }
    }

    private T FillObject(CPTopObject cpo, IDbConnection connection)
    {
        // CreateObject receives the CPO so overrides can pick the concrete type from it.
        var obj = CreateObject(cpo);

        FillPersistableColumnValues(obj, cpo, false);

        // Id is converted to Int64 whatever numeric type it holds. Name and Description become
        // null when they are not strings.
        obj.Id = Convert.ToInt64(cpo.GetValue("Id"));
        obj.Name = cpo.GetValue("Name") as string;
        obj.Description = cpo.GetValue("Description") as string;
        // Null dates map to default(DateTime) instead of failing.
        obj.UpdateDtTm = cpo.GetValue("UpdateDtTm") != null ? Convert.ToDateTime(cpo.GetValue("UpdateDtTm")) : default;
        obj.CreateDtTm = cpo.GetValue("CreateDtTm") != null ? Convert.ToDateTime(cpo.GetValue("CreateDtTm")) : default;
        obj.UpdatedBy = Convert.ToString(cpo.GetValue("UpdatedBy"));
        obj.CreatedBy = Convert.ToString(cpo.GetValue("CreatedBy"));

        FillObjectElements(cpo, obj, connection);

        return obj;
    }

    /// <summary>
    /// Empty extension points. The delete hooks run inside the delete transaction, before and after
    /// the flagged CPO is saved.
    /// </summary>
    protected virtual void PerformPreDelete(CPTopObject cpo, IDbConnection connection, IDbTransaction transaction)
    {
    }

    protected virtual void PerformPostDelete(CPTopObject cpo, IDbConnection connection, IDbTransaction transaction)
    {
    }

    /// <summary>
    /// Called at the end of FillCPObject, after the base fields are set.
    /// </summary>
    protected virtual void FillCPObjectElements(CPTopObject cpo, T obj, IDbConnection connection)
    {
    }

    /// <summary>
    /// Called at the end of FillObject, before PerformPostLoad.
    /// </summary>
    protected virtual void FillObjectElements(CPTopObject cpo, T obj, IDbConnection connection)
    {
    }

    /// <summary>
    /// Runs before the name validation and the duplicate check, within the save transaction.
    /// </summary>
    protected virtual void PerformPreSave(CPTopObject cpo, T obj, IDbConnection connection,
        IDbTransaction transaction)
    {
    }

    /// <summary>
    /// Runs after the row is written and Id and UpdateDtTm are copied back, before IsDirty is
    /// cleared.
    /// </summary>
    protected virtual void PerformPostSave(CPTopObject cpo, T obj, IDbConnection connection,
        IDbTransaction transaction)
    {
    }

    /// <summary>
    /// Called with the connection after database loads and with null after XML loads, so overrides
    /// must accept a null connection.
    /// </summary>
    protected virtual void PerformPostLoad(T obj, IDbConnection? connection)
    {
    }

    #endregion

    #region IPersister<T> Members

    protected virtual T CreateObject(CPTopObject cpo)
    {
        // default object creation
        // creates an object of type T
        return CreateInstance();
    }

    IPersistable? IObjectPersister.Load(long id)
    {
        // The explicit interface members forward to the typed overloads. The Load(id) and Load(id,
        // connection) forms always throw on a missing id.
        return Load(id, true);
    }

    IPersistable? IObjectPersister.Load(long id, IDbConnection connection)
    {
        return Load(id, connection, true);
    }

    IPersistable? IObjectPersister.Load(long id, bool throwNotFoundError)
    {
        return Load(id, throwNotFoundError);
    }

    IPersistable? IObjectPersister.Load(long id, IDbConnection connection, bool throwNotFoundError)
    {
        return Load(id, connection, throwNotFoundError);
    }

    IPersistable? IObjectPersister.Load(long id, IDbConnection connection, IDbTransaction transaction)
    {
        return Load(id, connection, transaction);
    }

    IPersistable? IObjectPersister.Load(string name)
    {
        return Load(name);
    }

    IPersistable? IObjectPersister.Load(string name, IDbConnection connection)
    {
        return Load(name, connection);
    }

    long IObjectPersister.GetIdFromName(string name)
    {
        return GetIdFromName(name);
    }

    void IObjectPersister.SaveAs(IPersistable obj, string newName)
    {
        // The casts to T throw InvalidCastException for objects of another persistable type.
        SaveAs((T)obj, newName);
    }

    void IObjectPersister.SaveAs(IPersistable obj, string newName, IDbConnection connection)
    {
        SaveAs((T)obj, newName, connection);
    }

    void IObjectPersister.SaveAs(IPersistable obj, string newName, IDbConnection connection, IDbTransaction transaction)
    {
        SaveAs((T)obj, newName, connection, transaction);
    }

    void IObjectPersister.Save(IPersistable obj)
    {
        Save((T)obj);
    }

    void IObjectPersister.Save(IPersistable obj, IDbConnection connection)
    {
        Save((T)obj, connection);
    }

    void IObjectPersister.Save(IPersistable obj, IDbConnection connection, IDbTransaction transaction)
    {
        Save((T)obj, connection, transaction);
    }

    void IObjectPersister.Delete(long id)
    {
        Delete(id);
    }

    void IObjectPersister.Delete(long id, IDbConnection connection)
    {
        Delete(id, connection);
    }

    void IObjectPersister.Delete(long id, IDbConnection connection, IDbTransaction transaction)
    {
        Delete(id, connection, transaction);
    }

    void IObjectPersister.SaveXmlToFile(IPersistable obj, string filePath, IFileContext context)
    {
        SaveXmlToFile((T)obj, filePath, context);
    }

    #endregion

    #region IObjectPersister<T> Members

    IPersistable IObjectPersister.CreateFromTemplate(string name)
    {
        return CreateFromTemplate(name);
    }

    IPersistable IObjectPersister.CreateFromTemplate(long id)
    {
        return CreateFromTemplate(id);
    }

    IPersistable IObjectPersister.CreateFromTemplate(IPersistable obj)
    {
        return CreateFromTemplate((T)obj);
    }

    IPersistable IObjectPersister.CloneObject(IPersistable obj)
    {
        return CloneObject((T)obj);
    }

    void IObjectPersister.ResetDirtyFlag(IPersistable obj)
    {
        // Objects implementing IManagesOwnDirtyFlag keep their own state. Only other objects use
        // the XML hash below.
        if (obj is IManagesOwnDirtyFlag managesOwnDirtyFlag)
        {
            managesOwnDirtyFlag.ResetDirtyFlag();
            return;
        }

        ResetDirtyFlag((T)obj);
    }

    bool IObjectPersister.CheckIfDirty(IPersistable obj)
    {
        if (obj is IManagesOwnDirtyFlag managesOwnDirtyFlag)
        {
            return managesOwnDirtyFlag.CheckIfDirty();
        }

        return CheckIfDirty((T)obj);
    }

    IPersistable IObjectPersister.LoadXml(string xml)
    {
        return LoadXml(xml);
    }

    IPersistable IObjectPersister.LoadXml(TextReader reader, string filePath)
    {
        return LoadXml(reader, filePath);
    }

    public string GetXmlData(IPersistable obj)
    {
        // A null object yields an empty string instead of an exception.
        return obj == null ? string.Empty : GetXml((T)obj);
    }

    public string GetRawXml(long id)
    {
        string value;
        // No using declaration here; the finally block disposes the connection on every path.
        var connection = OpenConnection();
        try
        {
            // Returns the stored column text, decompressed when compression applies to T.
            var sql = $"SELECT {XmlDataFieldName} FROM {CPObjectName} WHERE Id = {id}";
            value = (string)Provider.ExecuteScalar(sql, connection);
            return DecompressXmlDataIfNeeded(value);
        }
        catch (DbException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
        finally
        {
            connection?.Dispose();
        }
    }

    /// <summary>
    /// Overridable column name for the serialized object, used by the raw XML readers and writers.
    /// </summary>
    public virtual string XmlDataFieldName => "XmlData";

    /// <summary>
    /// Compression applies only when the global switch is on and T's PersistableTableAttribute opts
    /// in. Both the compress and the decompress paths consult this.
    /// </summary>
    protected bool ShouldCompressXmlData =>
        JaldaLinContext.IsXmlDataCompressionActive && IsXmlDataCompressed;

    /// <summary>
    /// Evaluated by reflection on every read. A T without the attribute counts as uncompressed.
    /// </summary>
    protected bool IsXmlDataCompressed =>
        typeof(T).GetCustomAttributes()
            .OfType<PersistableTableAttribute>()
            .FirstOrDefault()?.IsXmlDataCompressed ?? false;

    public T ConvertXmlToClassObject(string xml)
    {
        return ShouldCompressXmlData
            ? XmlCompressedBase64ToClassObject(xml)
            : XmlConverter.XmlToClassObject<T>(xml);
    }

    private static T? XmlCompressedBase64ToClassObject(string xml)
    {
        try
        {
            // If the compressed form cannot be converted, the text is read as plain XML, so
            // uncompressed values are still accepted when compression applies.
            return XmlConverter.XmlCompressedBase64ToClassObject<T>(xml);
        }
        catch (CPXmlConversionException)
        {
            return XmlConverter.XmlToClassObject<T>(xml);
        }
    }

    protected string DecompressXmlDataIfNeeded(string xml)
    {
        if (!ShouldCompressXmlData)
        {
            return xml;
        }

        // Reverses CompressXmlDataIfNeeded: base64 text to bytes, then Deflate decompression. The
        // StreamReader's default UTF-8 matches the encoding used when compressing. Text that is
        // not valid base64 throws FormatException.
        using var cOutStream = new MemoryStream(Convert.FromBase64String(xml));
        using var zOutstream = new DeflateStream(cOutStream, CompressionMode.Decompress, true);
        using var reader = new StreamReader(zOutstream);
        return reader.ReadToEnd();
    }

    protected string CompressXmlDataIfNeeded(string xml)
    {
        if (!ShouldCompressXmlData)
        {
            return xml;
        }

        // The text is encoded as UTF-8 before compression, and the result is returned as base64 so
        // it fits a text column.
        var mS = System.Text.Encoding.UTF8.GetBytes(xml);
        using var mStream = new MemoryStream();
        // leaveOpen true keeps mStream usable after the Deflate stream is closed.
        using (var zStream = new DeflateStream(mStream, CompressionMode.Compress, true))
        {
            zStream.Write(mS, 0, mS.Length);
            // Closing flushes the final compressed block, so ToArray must come after it to see
            // complete data.
            zStream.Close();

            //Convert to Base64
            return Convert.ToBase64String(mStream.ToArray());
        }
    }

    protected string ConvertClassObjectToXml(T obj)
    {
        return ShouldCompressXmlData
            ? XmlConverter.ClassObjectToXmlCompressedBase64(obj)
            : XmlConverter.ClassObjectToXml(obj);
    }

    public void SaveXmlToFile(long id, string filePath, IFileContext context = null)
    {
        // Opens its own connection for the load and disposes it afterwards.
        using var connection = OpenConnection();
        SaveXmlToFile(id, filePath, connection);
    }

    public void SaveXmlToFile(long id, string filePath, IDbConnection connection)
    {
        // The file receives the stored XmlData text, decompressed when needed, rather than a fresh
        // serialization of the object.
        var cpo = LoadCPObject(id, connection);
        if (cpo == null)
        {
            throw new CPPersistenceException($"{ObjectName} id <{id}> not found.");
        }

        // check for XmlData element
        if (cpo.Meta.Elements.IndexOf(XmlDataFieldName) < 0)
        {
            throw new CPPersistenceException(
                string.Format(Localizable.Messages.ObjectP0DoesNotContainElementP1.Text, ObjectName, XmlDataFieldName));
        }

        var xml = (string)cpo.GetValue(XmlDataFieldName);
        // Null or empty stored XML is an error rather than an empty file.
        if (string.IsNullOrEmpty(xml))
        {
            throw new CPPersistenceException($"{XmlDataFieldName} for object <{ObjectName}> is empty.");
        }

        xml = DecompressXmlDataIfNeeded(xml);
        new XmlPersister().SaveXml(xml, filePath);
    }

    public void SaveXmlToDb(long id, string xml)
    {
        try
        {
            // Compression happens before quoting. Base64 output contains no single quotes, while
            // plain XML has each quote doubled for the SQL literal.
            xml = CompressXmlDataIfNeeded(xml);
            var sql = $"UPDATE {CPObjectName} SET {XmlDataFieldName} = '{xml?.Replace("'", "''")}' WHERE Id = {id}";
            using var connection = OpenConnection();
            using var command = Provider.CreateCommand(sql, connection);
            Provider.ExecuteNonQuery(command);
        }
        catch (DbException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    public void SaveXmlToDb(string name, string xml)
    {
        // The name lookup uses its own connection, and SaveXmlToDb then opens another.
        var id = GetIdFromName(name);
        SaveXmlToDb(id, xml);
    }

    public void SaveXmlToFile(string name, string filePath, IFileContext context)
    {
        using var connection = OpenConnection();
        SaveXmlToFile(name, filePath, connection);
    }

    public void SaveXmlToFile(string name, string filePath, IDbConnection connection)
    {
        // The id is resolved through GetIdFromName(name) on a separate connection, not the one
        // passed in.
        var id = GetIdFromName(name);
        SaveXmlToFile(id, filePath, connection);
    }

    IPersistable IObjectPersister.LoadXmlFromFile(string filePath)
    {
        return LoadXmlFromFile(filePath);
    }

    IPersistable IObjectPersister.LoadXmlFromFile(string filePath, IFileContext context)
    {
        return LoadXmlFromFile(filePath, context);
    }

    async Task<IPersistable?> IObjectPersister.LoadXmlFromFileAsync(string filePath, IFileContext context)
    {
        return await LoadXmlFromFileAsync(filePath, context);
    }

    /// <summary>
    /// File-path post-load hook. XML loads call it before the connection overload.
    /// </summary>
    protected virtual void PerformPostLoad(T obj, string? filePath)
    {
    }

    protected Stream CreateReadStream(string filePath, IFileContext context = null)
    {
        // With an Archive set, the path is first tried as an archive item, and a CPException there
        // falls back to the plain file system.
        if (Archive == null)
        {
            return CPFileStream.CreateRead(filePath, context);
        }

        try
        {
            return Archive.CreateArchiveItemReadStream(filePath, context);
        }
        catch (CPException)
        {
            return CPFileStream.CreateRead(filePath, context);
        }
    }

    protected async Task<Stream> CreateReadStreamAsync(string filePath, IFileContext? context = null)
    {
        // The archive read itself is synchronous; only the file-system paths are awaited.
        if (Archive == null)
        {
            return await CPFileStream.CreateReadAsync(filePath, context);
        }

        try
        {
            return Archive.CreateArchiveItemReadStream(filePath, context);
        }
        catch (CPException)
        {
            return await CPFileStream.CreateReadAsync(filePath, context);
        }
    }

    protected Stream CreateWriteStream(string filePath, IFileContext? context = null)
    {
        return CPFileStream.CreateWrite(filePath, context);
    }

    public T LoadXmlFromFile(string filePath)
    {
        return LoadXmlFromFile(filePath, null);
    }

    public async Task<T> LoadXmlFromFileAsync(string filePath)
    {
        return await LoadXmlFromFileAsync(filePath, null);
    }

    public virtual T LoadXmlFromFile(string filePath, IFileContext? context)
    {
        // An empty path is rejected before any stream is opened.
        if (string.IsNullOrEmpty(filePath))
        {
            throw new CPPersistenceXmlConversionException(Localizable.Messages.ErrorReadingFile_NoFilePathProvided.Text);
        }

        try
        {
            using var stream = CreateReadStream(filePath, context);
            return LoadXmlFromStream(filePath, stream);
        }
        catch (IOException ex)
        {
            throw new CPObjectPersistenceException(string.Format(Localizable.Messages.ErrorReadingFileP0_P1.Text, filePath, ex.Message), ex);
        }
        catch (Exception ex)
        {
            throw new CPPersistenceXmlConversionException(
                string.Format(Localizable.Messages.ErrorReadingFileP0_P1.Text, filePath, ex.Message), ex);
        }
    }

    public virtual async Task<T> LoadXmlFromFileAsync(string filePath, IFileContext? context)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            throw new CPPersistenceXmlConversionException(Localizable.Messages.ErrorReadingFile_NoFilePathProvided.Text);
        }

        try
        {
            // await using disposes the stream asynchronously once LoadXmlFromStream has read it.
            await using var stream = await CreateReadStreamAsync(filePath, context);
            return LoadXmlFromStream(filePath, stream);
        }
        catch (IOException ex)
        {
            throw new CPObjectPersistenceException(string.Format(Localizable.Messages.ErrorReadingFileP0_P1.Text, filePath, ex.Message), ex);
        }
        catch (Exception ex)
        {
            throw new CPPersistenceXmlConversionException(
                string.Format(Localizable.Messages.ErrorReadingFileP0_P1.Text, filePath, ex.Message), ex);
        }
    }

    IPersistable IObjectPersister.LoadXmlFromStream(string filePath, Stream stream)
    {
        return LoadXmlFromStream(filePath, stream);
    }

    public T LoadXmlFromStream(string filePath, Stream fileStream)
    {
        // Deserializes the whole stream as T, then runs the file-path hook followed by the
        // connection hook with null.
        var objFromStream = (T)XmlConverter.XmlToClassObject(fileStream, typeof(T));
        PerformPostLoad(objFromStream, filePath);
        // The cast selects the IDbConnection overload; a bare null would be ambiguous between the
        // string and IDbConnection hooks.
        PerformPostLoad(objFromStream, (IDbConnection?)null);
        return objFromStream;
    }

    public virtual T LoadXml(TextReader? reader, string? filePath)
    {
        try
        {
            // The reader is passed to XmlConverter as given; the null-forgiving operator only
            // silences the compiler.
            var objFromReader = (T)XmlConverter.XmlToClassObject(reader!, typeof(T));
            PerformPostLoad(objFromReader, filePath);
            PerformPostLoad(objFromReader, (IDbConnection)null);
            return objFromReader;
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    protected virtual T GetObjectFromXml(string xml, string? filePath = null)
    {
        try
        {
            // Wraps the string in a reader so string and stream loads share one deserialization
            // path and the same hooks.
            using var txtReader = new StringReader(xml);
            var obj = LoadXml(txtReader, filePath);
            return obj;
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    protected virtual void PerformPreSave(T obj, string? filePath)
    {
    }

    public void SaveXmlToFile(T obj, string filePath, IFileContext context = null)
    {
        // Runs outside the try, so exceptions from the hook propagate unwrapped and no file stream
        // is opened.
        PerformPreSave(obj, filePath);

        try
        {
            // Any failure while opening or writing becomes CPObjectPersistenceException.
            using var stream = CreateWriteStream(filePath, context);
            SaveXmlToStream(obj, stream);
        }
        catch (Exception ex)
        {
            throw new CPObjectPersistenceException(ex.Message, ex);
        }
    }

    public void SaveXmlToStream(T obj, Stream stream)
    {
        try
        {
            // Writes uncompressed XML whatever ShouldCompressXmlData says. ComputeHash hashes this
            // same output.
            XmlConverter.ClassObjectToXml(obj, stream);
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(
                string.Format(Localizable.Messages.ErrorSerializingP0_P1.Text, ObjectName, ex.Message), ex);
        }
    }

    protected virtual string GetXml(T obj)
    {
        try
        {
            var xml = XmlConverter.ClassObjectToXml(obj);
            return xml;
        }
        catch (CPException ex)
        {
            throw new CPObjectPersistenceException(
                string.Format(Localizable.Messages.ErrorConvertingObjectToXML_P0.Text, ex.Message), ex);
        }
    }

    private T CreateFromTemplate(string name)
    {
        // Resolves the name to an id, loads that object, then copies it through the object
        // overload.
        var id = GetIdFromName(name);
        return CreateFromTemplate(id);
    }

    private T CreateFromTemplate(long id)
    {
        var obj = Load(id);
        return CreateFromTemplate(obj);
    }

    private T CreateFromTemplate(T obj)
    {
        // ICloneable objects make their own copy and keep whatever Id Clone gives them. The XML
        // round trip below always resets Id to 0, so a later save inserts a new row.
        if (obj is ICloneable cloneable)
        {
            return (T)cloneable.Clone();
        }

        // The copy passes through GetObjectFromXml, so it also runs both post-load hooks.
        var xml = GetXml(obj);
        var newObj = GetObjectFromXml(xml);
        newObj.Id = 0;
        return newObj;
    }

    public T CloneObject(T obj)
    {
        return CreateFromTemplate(obj);
    }

    public void ResetDirtyFlag(T obj)
    {
        // Stores the current hash as the clean baseline for CheckIfDirty.
        obj.DirtyHashCode = ComputeHash(obj);
    }

    public bool CheckIfDirty(T obj)
    {
        if (obj.DirtyHashCode == null)
        {
            // An object that never got a baseline always counts as dirty.
            return true;
        }

        var newHash = ComputeHash(obj);
        var result = !AreEqual(newHash, obj.DirtyHashCode);
        return result;
    }

    private bool AreEqual(byte[] a, byte[] b)
    {
        // Plain byte-by-byte comparison; a length mismatch alone means the hashes differ.
        if (a.Length != b.Length)
        {
            return false;
        }

        for (var index = 0; index < a.Length; index++)
        {
            if (a[index] != b[index])
            {
                return false;
            }
        }

        return true;
    }

    private byte[] ComputeHash(T obj)
    {
        // SHA-1 of the XML written by SaveXmlToStream. The stream is rewound to 0 so hashing
        // starts at the first written byte. Any change that alters the serialized XML changes the
        // hash; changes to members left out of serialization do not.
        var sha1CSP = new SHA1CryptoServiceProvider();
        using var memoryStream = new MemoryStream();
        SaveXmlToStream(obj, memoryStream);
        memoryStream.Position = 0;
        var hash = sha1CSP.ComputeHash(memoryStream);
        return hash;
    }

    #endregion

    #region Image Handling

    public void ReadImageFromDb(long id, string columnName, string outputFilePath, IDbConnection connection,
        IDbTransaction transaction = null)
    {
        // The inner overload already closes this file stream by disposing its BinaryWriter; this
        // using disposes it again afterwards.
        using var fileStream = CreateWriteStream(outputFilePath);
        ReadImageFromDb(id, columnName, fileStream, connection, transaction);
    }

    public void ReadImageFromDb(long id, string columnName, Stream stream, IDbConnection connection,
        IDbTransaction transaction = null)
    {
        // Disposing the BinaryWriter also closes the caller's stream, because no leaveOpen flag is
        // passed.
        using var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding);
        ReadImageFromDb(id, columnName, writer, connection, transaction);
    }

    public void ReadImageFromDb(long id, string columnName, BinaryWriter writer, IDbConnection connection,
        IDbTransaction transaction = null)
    {
        // The row is selected by Id through a WHERE fragment. ObjectName names the table and
        // columnName the image column for ImagePersister.
        var where = GetWhere(id);
        var imagePersister = new ImagePersister(DbInfo, connection, transaction);
        imagePersister.ReadImage(where, ObjectName, writer, columnName);
    }

    public void WriteImageToDb(long id, string columnName, Stream stream, IDbConnection connection,
        IDbTransaction transaction = null)
    {
        // Disposing the BinaryReader closes the caller's stream as well.
        using var reader = new BinaryReader(stream, ArraySerializer.DefaultEncoding);
        WriteImageToDb(id, columnName, reader, connection, transaction);
    }

    public void WriteImageToDb(long id, string columnName, BinaryReader reader, IDbConnection connection,
        IDbTransaction transaction = null)
    {
        var where = GetWhere(id);
        var imagePersister = new ImagePersister(DbInfo, connection, transaction);
        imagePersister.WriteImage(where, ObjectName, reader, columnName);
    }

    private string GetWhere(long id)
    {
        // Produces the full clause including the keyword, so id 7 gives WHERE Id = 7 for
        // ImagePersister.
        return $"WHERE Id = {id}";
    }

    #endregion
}
