using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Npgsql;

namespace Selmerel.Persistence
{
    /// <summary>
    /// This class is responsible for holding all the functionalities related to loading an object from a database,
    /// including loading lazy collections, detecting stale objects, and populating referenced objects of type persistobject.
    /// </summary>
    internal class CPDatabaseLoader
    {
        private readonly DatabaseInfo DbInfo;
        private readonly IDbProvider Provider;
        public CPDatabaseLoader(DatabaseInfo dbInfo)
        {
            DbInfo = dbInfo;
            Provider = dbInfo.GetProvider();
        }

        /// <summary>
        /// Loads an instance of the CPObject from the database on the basis of passed permary key.
        /// </summary>
        /// <param name="pk">primary key of the objet to be loaded</param>
        /// <param name="provider">database provider</param>
        /// <returns>AutoPersistObject</returns>
        public AutoPersistObject Load(CPPrimaryKey pk, IDbProvider provider)
        {
            try
            {
                using var connection = DbInfo.CreateAndOpenConnection();
                return Load(pk, connection);
            }
            catch (OdbcDbProviderException ex)
            {
                throw new CPPersistenceException(
                    string.Format(Localizable.Messages.ErrorConnectingToDatabase_P0.Text, ex.Message), ex);
            }
        }

        /// <summary>
        /// Loads an instance of the CPObject from the database on the basis of passed primary key.
        /// </summary>
        /// <param name="pk">primary key of the objet to be loaded</param>
        /// <param name="connection">an open database connection on which the query to load object will be executed</param>
        /// <returns>AutoPersistObject</returns>
        /// <exception cref="CPPersistenceException">If there is a database error</exception>
        public AutoPersistObject Load(CPPrimaryKey pk, IDbConnection connection)
        {
            // Set only when this method opened the connection itself, so the finally block closes
            // only what it opened and leaves a caller's open connection open.
            var shouldDisconnect = false;

            // A null connection yields null rather than an exception.
            if (connection != null)
            {
                try
                {
                    if (connection.State != ConnectionState.Open)
                    {
                        connection.Open();
                        shouldDisconnect = true;
                    }

                    return Load(pk, connection, null);
                }
                catch (DbException ex)
                {
                    // This is mainly designed for SQL Server connection. However these things happens in SQL Server
                    // that it throws a DbException when there are too many SqlConnections requested and all the
                    // connections are busy in pooling and none gets free for some reason
                    throw new CPPersistenceException(
                        string.Format(Localizable.Messages.ErrorConnectingToDatabase_P0.Text, ex.Message), ex);
                }
                finally
                {
                    if (shouldDisconnect && connection.State == ConnectionState.Open)
                        connection.Close();
                }
            }

            // Reached only when the connection passed in is null.
            return null;
        }

        public AutoPersistObject Load(CPPrimaryKey pk, IDbConnection connection, IDbTransaction transaction)
        {
            var sqlText = LoadSqlBuilder.GetQuery(pk, DbInfo);
            var meta = pk.Meta;
            return Load(meta, sqlText, connection, transaction);
        }

        public AutoPersistObject Load(CPMetaObject meta, string query, IDbConnection connection, IDbTransaction transaction = null)
        {
            try
            {
                // Read yields at most one object, so only the first row is used. Leaving the
                // foreach ends the iterator, which disposes the reader.
                foreach (var persistObject in Read(meta, query, connection, transaction))
                {
                    return persistObject;
                }
            }
            catch (OdbcDbProviderException ex)
            {
                throw new CPPersistenceException(ex.Message, ex);
            }

            return null;
        }

        /// <summary>
        /// Unlike Load, every row becomes an object, and the list is fully built before the reader
        /// is disposed. An empty result gives an empty list, never null.
        /// </summary>
        public IEnumerable<AutoPersistObject> LoadMultiple(INamed meta, string query, IDbConnection connection, IDbTransaction transaction = null)
        {
            try
            {
                List<AutoPersistObject> list = new List<AutoPersistObject>();

                using (var reader = GetReader(query, meta.Name, connection, transaction))
                {
                    while (reader.Read())
                    {
                        AutoPersistObject tmpObject = new AutoPersistObject(DbInfo, meta.Name);

                        FillObject(tmpObject, reader);

                        list.Add(tmpObject);
                    }

                    return list;
                }
            }
            catch (OdbcDbProviderException ex)
            {
                throw new CPPersistenceException(ex.Message, ex);
            }
        }

        //This methods ensures that reader is disposed of after it's usage
        private IEnumerable<AutoPersistObject> Read(CPMetaObject meta, string query, IDbConnection connection, IDbTransaction transaction)
        {
            using (var reader = GetReader(query, meta.Name, connection, transaction))
            {
                if (reader.Read())
                {
                    AutoPersistObject tmpObject = new AutoPersistObject(DbInfo, meta.Name);

                    FillObject(tmpObject, reader);

                    yield return tmpObject;
                }
            }
        }

        /// <summary>
        /// Determines whether the passed CPObject is stale.
        /// </summary>
        /// <param name="pk">primary key of the object to be checked for staleness</param>
        /// <param name="lastUpdated">The last write time of the object's corresponding file</param>
        /// <param name="provider">database provider</param>
        /// <returns>true, if the object's last update date is later than the last update time of the object's file</returns>
        public bool IsStale(CPPrimaryKey pk, DateTime lastUpdated, IDbProvider provider)
        {
            try
            {
                using var connection = DbInfo.CreateAndOpenConnection();
                return IsStale(pk, lastUpdated, connection, provider);
            }
            catch (DbProviderException ex)
            {
                throw new CPPersistenceException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Determines whether the passed CPObject is stale.
        /// </summary>
        /// <param name="pk">primary key of the object to be checked for staleness</param>
        /// <param name="lastUpdated">The last write time of the object's corresponding file</param>
        /// <param name="connection">database connection on which the query to check staleness will be executed</param>
        /// <param name="provider">database provider</param>
        /// <returns>true, if the object's last update date is later than the last update time of the object's file</returns>
        public bool IsStale(CPPrimaryKey pk, DateTime lastUpdated, IDbConnection connection, IDbProvider provider)
        {
            // The stale query needs a last update date column. A negative index means the meta
            // object has none, so the check is refused before any SQL is built.
            if (pk.Meta.LastUpdateDateIndex < 0)
            {
                throw new CPPersistenceException(
                    string.Format(Localizable.Messages.ObjectP0DoesNotHaveALastUpdateDateElement.Text, pk.Meta.Name));
            }

            var query = LoadSqlBuilder.GetStaleQuery(pk, lastUpdated, DbInfo);

            try
            {
                using var command = Provider.CreateCommand(query, connection, (IDbTransaction)null);

                // A null scalar means the query found no matching row, and that is reported as
                // stale. The query text decides which rows match.
                return Provider.ExecuteScalar(command) == null;
            }
            catch (OdbcDbProviderException ex)
            {
                throw new CPPersistenceException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Loads the passed child collection.
        /// </summary>
        /// <param name="childCollection">collection to be loaded</param>
        internal void LoadChildCollection(CPChildObjectList childCollection)
        {
            // Only the parent and the child meta go into the query, so repeated calls on the same
            // collection run the same query.
            string query = LoadSqlBuilder.GetChildQuery(
                childCollection.Parent,
                childCollection.Meta,
                DbInfo);

            // We want to maintain a consistent database Connection, so we start that connection here
            // before even getting the IDataReader in the GetReader method below. This has particular impact on ODBC
            // connections with Impala, which throws errors unless we follow this sequence.
            using (var connection = DbInfo.CreateAndOpenConnection())
            using (var reader = GetReader(query, childCollection.Meta.Name, connection, null))
            {
                try
                {
                    FillChildCollection(childCollection, reader);
                }
                catch (OdbcDbProviderException ex)
                {
                    // This is here because it produces more explicit messages
                    // than rethrowing the original exception.
                    throw new CPPersistenceException(ex.Message, ex);
                }

                // Set here as well as in FillChildCollection. It is reached only when no exception
                // left the try block, so a failed load leaves the flag unset.
                childCollection.IsLoaded = true;
            }
        }

        /// <summary>
        /// Fills the key and data elements of a <see cref="CPObject"/> with data from the database.
        /// </summary>
        /// <param name="obj">object that will receive the data</param>
        /// <param name="reader">IDataReader connection</param>
        private void FillObject(CPObject obj, IDataReader reader)
        {
            var meta = obj.Meta;

            // Column i of the reader is assumed to match element i of the meta, in the same order,
            // including skipped columns. A query whose column order differs fills the wrong
            // elements.
            for (int i = 0; i < obj.Meta.Elements.Count; i++)
            {
                var element = meta.Elements[i];
                // Logical and system defined elements are not filled from the row and keep their
                // current values.
                if (element.IsLogical || element.IsSystemDefined) continue;
                // This call reads zero bytes from column 0 with a null buffer, whatever column the
                // binary element sits in, and stores nothing.
                if (element.DataType == DataType.ByteArray)
                    reader.GetBytes(0, 0, null, 0, 0);

                object temp;

                // If the type is DateTimeWithOffset, use the appropriate utility method to read the value
                // in the DB
                if (element.DataType == DataType.DateTimeWithOffset)
                {
                    // IMPORTANT: This type is available only in the Npgsql implementation (using
                    // PostgreSQL) and NOT for SQL Server and Oracle.

                    if (reader is NpgsqlDataReader npgsCasted)
                    {
                        // Checked for null first, because GetFieldValue throws on a null column.
                        temp = npgsCasted.IsDBNull(i) ? null : npgsCasted.GetFieldValue<DateTimeOffset>(i);
                        obj.Elements[i].Value = temp;
                        continue;
                    }
                }

                temp = reader[i];

                // Null and DBNull both become null, and DBValue is left unchanged for null
                // columns.
                if (temp == null || temp is DBNull)
                {
                    obj.Elements[i].Value = null;
                    continue;
                }

                try
                {
                    // Double quotes are escaped using a backslash in MySQL. Therefore, when we send a source entity
                    // containing a field string with a double quote as its value, that quote is translated as a masqued quote
                    // in the query from the engine which is sent to MySQL server which tries to translate escape sequences while creating a new SP.
                    //     Source Object Value: "ABC"
                    //     Query: \\\"ABC\\\"
                    //     Definition of SP created in MySQL server: \\\\\\\\\"ABC\\\\\\\\\"
                    // To resolve this, escaped quotes and backslashes are unescaped when the value is read back.
                    if (element.Type == typeof(string))
                    {
                        // Every string column is trimmed, so leading and trailing whitespace
                        // stored in the database never reaches the object.
                        var tempString = ((string) temp).Trim();

                        if (Provider.ProviderType is (DataProviderType.MySql or DataProviderType.HiveOdbc or DataProviderType.DatabricksOdbc))
                            tempString = tempString.Replace(@"\""", @"""").Replace(@"\\", @"\");

                        obj.Elements[i].DBValue = tempString;
                    }
                    else if (element.Type != typeof(object))
                        obj.Elements[i].DBValue = Convert.ChangeType(reader[i], element.Type);

                    // Value starts equal to DBValue, so a freshly loaded object compares as
                    // unchanged.
                    obj.Elements[i].Value = obj.Elements[i].DBValue;
                }
                catch (InvalidCastException ex)
                {
                    throw new CPInstanceLoadException(
                        string.Format(Localizable.Messages.ErrorConvertingDataTypeForElementP0ForObjectP1.Text, element.Name,
                                      obj.Meta.Name), ex);
                }
            }
            // Set only after every element is filled. A conversion failure throws before this, so
            // the object stays not loaded.
            obj.IsLoaded = true;
            obj.IsDirty = false;
        }

        /// <summary>
        /// Fills a <see cref="CPChildObjectList"/> with data from the database.
        /// </summary>
        /// <param name="childCollection">child collection that will receive the data</param>
        /// <param name="reader">IDataReader connection</param>
        private void FillChildCollection(CPChildObjectList childCollection, IDataReader reader)
        {
            while (reader.Read())
            {
                var obj = new CPObject(childCollection.Meta.Name);

                FillObject(obj, reader);

                childCollection.Add(obj);

                // Set after Add so that any flags the collection changes while adding are
                // overwritten with the loaded, clean state.
                obj.IsLoaded = true;
                obj.IsDirty = false;
                obj.IsChild = true;
            }

            childCollection.IsLoaded = true;
        }

        private IDataReader GetReader(string query, string objectName, IDbConnection connection, IDbTransaction transaction)
        {
            IDataReader reader = null;

            try
            {
                // Only the command is disposed here. The reader it returns outlives it, and the
                // caller must dispose that reader.
                using (var cmd = Provider.CreateCommand(query, connection, transaction))
                {
                    reader = Provider.ExecuteReader(cmd);
                    return reader;
                }
            }
            catch (Exception e)
            {
                // On failure the connection is closed, even when the caller opened and owns it.
                // Callers must not expect it to stay open after this throws.
                if (connection is IDbConnection { State: not ConnectionState.Closed })
                    connection.Close();

                if (reader is not null && !reader.IsClosed)
                    reader.Close();

                throw new CPInstanceLoadException(String.Format(Localizable.Messages.ErrorLoadingInstanceOfObjectP0_P1.Text,
                    objectName, e.Message), e) {
                        SQLStatement = query,
                        DatabaseMessage = e.Message
                    };
            }
        }

        /// <summary>
        /// Loads a referenced persistent object.
        /// </summary>
        /// <param name="objectName">name of the obejct being loaded</param>
        /// <param name="query">query to be executed on the data provider</param>
        /// <returns>A persistent object</returns>
        private AutoPersistObject LoadReferencedObject(string objectName, string query)
        {
            using var connection = DbInfo.CreateAndOpenConnection();
            using var reader = GetReader(query, objectName, connection, null);

            // No row means no referenced record, and null is returned. The connection and reader
            // are disposed by their using declarations.
            if (!reader.Read()) return null;

            var persistObject = new AutoPersistObject(DbInfo, objectName);
            FillObject(persistObject, reader);
            return persistObject;
        }

        internal void LoadReferenced(CPObject container, CPRelationship relationship)
        {
            // if any of the parent object fields has been left blank, don't
            // load the referenced collection.

            if (relationship.Fields.Cast<CPRelationshipField>()
                .Any(field => container.Elements[field.ChildElementName].Value == null))
            {
                return;
            }

            var query = LoadSqlBuilder.GetReferencedQuery(container, relationship, DbInfo);
            var referenced = LoadReferencedObject(relationship.ParentObjectName, query);
            AttachReferenced(container, relationship, referenced);
        }

        internal void LoadReferencedCollection(CPChildObjectList containers, CPRelationship relationship)
        {
            // One query covers every container in the list. Each returned row is then offered to
            // all of them, and the field check in AttachReferenced decides which one it belongs
            // to.
            var query = LoadSqlBuilder.GetReferencedListQuery(containers, relationship, DbInfo);

            try
            {
                // Same as in the LoadChildCollection method,
                // starting the connection here helps prevent errors from occurring with Hadoop connections.
                using var connection = DbInfo.CreateAndOpenConnection();
                using var reader = GetReader(query, relationship.ParentObjectName, connection, null);
                
                while (reader.Read())
                {
                    var obj = new AutoPersistObject(DbInfo, relationship.ParentObjectName);
                    FillObject(obj, reader);
                    AttachReferenced(containers, relationship, obj);
                }
            }
            catch (Exception ex)
            {
                // This is here because it produces more explicit messages
                // than rethrowing the original exception.
                throw new CPPersistenceException(ex.Message, ex);
            }
        }

        private void AttachReferenced(
            CPObject container, CPRelationship relationship, CPTopObject referenced)
        {
            // The name is the part of ParentAlias after the first dot. For "Order.Customer" it is
            // "Customer". With no dot, IndexOf returns -1 and the whole alias is used.
            var referencedName = relationship.ParentAlias.Substring(relationship.ParentAlias.IndexOf(".", JaldaLinContext.Comparers.CaseSensitiveStringComparison) + 1);

            // IndexOf returns -1 when the name is not found, and the NeedsLoading lookup below is
            // then made with -1.
            var index = container.Meta.Referenced.IndexOf(referencedName);

            // A slot that is already resolved is never overwritten, so the first matching row
            // wins.
            if (!container.Referenced.NeedsLoading[index])
                return;

            if (referenced == null)
            {
                // A null result resolves the slot as empty, so it is not queried again.
                container.Referenced[index] = null;
                container.Referenced.NeedsLoading[index] = false;
                return;
            }

            bool hasMismatch = false;

            foreach (CPRelationshipField field in relationship.Fields)
            {
                object o = container.Elements[field.ChildElementName].Value;

                object r = referenced.Elements[field.ParentElementName].Value;

                // Any null or unequal key field means the row belongs to another container. The
                // slot is left untouched, so a later row can still fill it.
                if (o == null || !o.Equals(r))
                {
                    hasMismatch = true;
                    break;
                }
            }

            if (!hasMismatch)
            {
                container.Referenced[index] = referenced;
                container.Referenced.NeedsLoading[index] = false;
                referenced.IsReferenced = true;
                referenced.IsLoaded = true;
                referenced.IsDirty = false;
            }
        }

        private void AttachReferenced(
            CPChildObjectList containers,
            CPRelationship relationship,
            CPTopObject referenced)
        {
            foreach (CPObject container in containers)
            {
                AttachReferenced(container, relationship, referenced);
            }
        }
    }
}
