using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Database;
using DataType = Selmerel.Core.DataType;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Implements a persisted dictionary on disk. Provides almost all the features of a classic (in-memory) dictionary. However this
    /// dictionary can operate beyond available memory.
    /// </summary>
    public class PersistedDictionary<TKey, TValue> : PersistedCollection, IDictionary<TKey, TValue>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistedDictionary{TKey,TValue}"/> class.
        /// </summary>
        /// <param name="isCaseSensitive">Indication whether the keys should be stored case sensitive.</param>
        /// <param name="commitCount">
        /// Number of items that need to be cached in memory before they are committed to the back-end database.
        /// </param>
        public PersistedDictionary(bool isCaseSensitive = true, int commitCount = 1000)
            : base(commitCount)
        {
            // Stored before the value and key data types are computed, because CreateTable later
            // copies this flag onto the key column.
            IsCaseSensitive = isCaseSensitive;
            SetValueDataType();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistedDictionary{TKey,TValue}"/> class.
        /// </summary>
        /// <param name="filePath">The path of the file where the persisted collecting should be stored.</param>
        /// <param name="isCaseSensitive">Indication whether the keys should be stored case sensitive.</param>
        /// <param name="commitCount">
        /// Number of items that need to be cached in memory before they are committed to the back-end database.
        /// </param>
        /// <param name="isExclusive">Indicates whether other threads and processes can simultaneously access this dictionary.</param>
        public PersistedDictionary(
            string filePath,
            bool isCaseSensitive = true,
            int commitCount = 1000,
            bool isExclusive = true,
            bool isReadOnly = false)
            : base(filePath, commitCount, isExclusive)
        {
            // The read-only flag is set here only; the parameterless constructor leaves it at the
            // base class default.
            IsReadOnly = isReadOnly;
            IsCaseSensitive = isCaseSensitive;
            SetValueDataType();
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Holds writes not yet committed, keyed by the dictionary key, so a second write to the
        /// same key replaces the buffered entry instead of queueing two rows.
        /// </summary>
        private readonly ConcurrentDictionary<TKey, ItemToSave<TValue>> _BufferDictionary =
            new ConcurrentDictionary<TKey, ItemToSave<TValue>>();

        /// <summary>
        /// The number of <see langword="SELECT"/> command instances to create.
        /// </summary>
        public int CommandPoolSize = 5;

        /// <summary>
        /// The command objects below are created in OnInitialize, so they stay null until the
        /// instance is initialized.
        /// </summary>
        private IDbCommand Delete;
        private IDbCommand Insert;

        /// <summary>
        /// Index 0 is the key type and index 1 the value type; SetParameters and RunDml receive the
        /// key first, then the value, in this same order.
        /// </summary>
        private DataType[] KeyValueDataTypes;

        public CancellationTokenSource _Cancel = JaldaLinContext.CreateTaskTokenSource();

        /// <summary>
        /// Pool of prepared lookup commands, so concurrent readers each take their own command
        /// instead of sharing one; its size comes from CommandPoolSize at initialization.
        /// </summary>
        private BlockingCollection<IDbCommand> Selects;
        private IDbCommand Upsert;
        private DataType ValueDataType;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the number of items that are cached in memory before committing them to the back-end database.
        /// </summary>
        protected override int BufferCount => _BufferDictionary.Count;

        /// <summary>
        /// Creates the <see langword="SELECT"/> SQL statement that should be used for getting all the
        /// items from the back-end database.
        /// </summary>
        public virtual string SelectAllCommand => $"SELECT {STR_KeyColumn}, {STR_ValueColumn} FROM Dictionary";

        /// <summary>
        /// Gets a value indicating whether the keys are stored case sensitive.
        /// </summary>
        public bool IsCaseSensitive { get; }

        #endregion

        #region Implementation of IEnumerable

        /// <summary>
        /// Returns an enumenator that can be used for enumerating the persisted dictionary.
        /// </summary>
        /// <returns>
        /// The enumerator to be used.
        /// </returns>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            // Buffered items exist only in memory, so they are flushed before reading; otherwise
            // the enumeration would miss them.
            CommitBuffer(forced: true);
            var items = ReadPersistedItems(SelectAllCommand);
            foreach (var each in items)
                yield return each;
        }

        /// <summary>
        /// Returns an enumenator that can be used for enumerating the persisted dictionary.
        /// </summary>
        /// <returns>
        /// The enumerator to be used.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Implementation of ICollection<KeyValuePair<TKey, TValue>>

        /// <summary>
        /// Adds the specified item to the persisted dictionary.
        /// </summary>
        /// <param name="item">An item containing a key and a value.</param>
        /// <exception cref="T:System.NotSupportedException">The dictionary is read-only.</exception>
        /// <exception cref="System.InvalidOperationException">
        /// The key is already being used for a different item.
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">The specified <paramref name="item"/> was null.</exception>
        /// <exception cref="T:System.OverflowException">The dictionary reached its internal maximum capacity (defined by the type of the value).</exception>
        /// <exception cref="T:System.ArgumentException">The specified <paramref name="item"/> contains a null key.</exception>
        public void Add(KeyValuePair<TKey, TValue> item)
        {
            Add(item, true);
        }

        /// <summary>
        /// Removes all items from the dictionary.
        /// </summary>
        /// <exception cref="T:System.NotSupportedException">The dictionary is read-only.</exception>
        public override void Clear()
        {
            _BufferDictionary.Clear();
            base.Clear();
        }

        /// <summary>
        /// Determines whether the dictionary contains a specific value.
        /// </summary>
        /// <param name="item">The item to locate.</param>
        /// <returns>
        /// True if the dictionary contains an element with the specified key; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The specified <paramref name="item"/> was null.</exception>
        /// <exception cref="T:System.ArgumentException">The specified <paramref name="item"/> contains a null key.</exception>
        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            return ContainsKey(item.Key);
        }

        /// <summary>
        /// Copies the elements of the <see cref="ICollection{KeyValuePair}"/> to an array,
        /// starting at a particular array index.
        /// </summary>
        /// <param name="array">
        /// The one-dimensional array that is the destination of the elements copied from <see cref="ICollection{KeyValuePair}"/>.
        /// The array must have zero-based indexing.
        /// </param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            var index = arrayIndex;
            // Enumerating flushes the buffer first, so every item is copied, including those still
            // in memory.
            foreach (var one in this)
            {
                array[index++] = one;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific value from the dictionary.
        /// </summary>
        /// <param name="item">The item to remove.</param>
        /// <returns>
        /// true if <paramref name="item"/> was successfully removed from the dictionary; otherwise, false.
        /// This method also returns false if item is not found in the dictionary.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">The dictionary is read-only.</exception>
        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // A buffered item is dropped from memory, and any row already committed under the same
            // key is deleted from the table as well.
            var buffered = _BufferDictionary.TryRemove(item.Key, out _);

            var lastCount = RunDml(
                Delete,
                KeyValueDataTypes,
                item.Key);

            // Any affected row count other than zero means the key existed in the database.
            var result = buffered || lastCount != 0;

            CommitTransaction();

            return result;
        }

        #endregion

        #region Implementation of IDictionary<TKey, TValue>

        /// <summary>
        /// Determines whether this dictionary contains a value with the specified key.
        /// </summary>
        /// <param name="key">Key to look for.</param>
        /// <returns>
        /// True if this dictionary contains a value associated with the specified key; otherwise,
        /// if this dictionary does not contain a value associated with the specified key.
        /// </returns>
        public bool ContainsKey(TKey key)
        {
            _RwLock.EnterReadLock();
            try
            {
                // The read lock only keeps this check from overlapping work done under the write
                // lock; the buffer itself is a concurrent dictionary.
                return ContainsKeyImp(key);
            }
            finally
            {
                _RwLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Adds an element to this dictionary using the specified key and value.
        /// </summary>
        /// <param name="key">The key of the element to be added.</param>
        /// <param name="value">The value of the element to be added.</param>
        /// <exception cref="T:System.NotSupportedException">The dictionary is read-only.</exception>
        /// <exception cref="T:System.OverflowException">The dictionary reached its internal maximum capacity (defined by the type of the value).</exception>
        /// <exception cref="T:System.InvalidOperationException">The key is already being used for a different element.</exception>
        /// <exception cref="T:System.ArgumentNullException">The specified <paramref name="key"/> was null.</exception>
        public void Add(TKey key, TValue value)
        {
            Add(new KeyValuePair<TKey, TValue>(key, value), true);
        }

        /// <summary>
        /// Removes the element with the specified key from this dictionary.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <returns>
        /// True if the element was successfully removed from this dictionary; otherwise,
        /// false if the key was not found in this dictionary.
        /// </returns>
        /// <exception cref="T:System.NotSupportedException">The dictionary is read-only.</exception>
        /// <exception cref="T:System.ArgumentNullException">The specified <paramref name="key"/> was null.</exception>
        public bool Remove(TKey key)
        {
            _RwLock.EnterReadLock();

            try
            {
                // A hit in the buffer still goes on to delete any committed row, the same way it
                // does in Remove(KeyValuePair).
                var buffered = _BufferDictionary.TryRemove(key, out _);

                // The Imp variant is used because the read lock is already held here.
                var lastCount = RunDmlImp(Delete, KeyValueDataTypes, key);
                // When nothing was deleted no transaction is committed.
                if (lastCount == 0)
                    return buffered;

                CommitTransaction();

                return true;
            }
            finally
            {
                _RwLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Gets the value associated with the specified key. The method does not throw an exception whether the key is not found.
        /// </summary>
        /// <param name="key">The key of the value to be retrieved.</param>
        /// <param name="value">
        /// When this method returns, contains the value associated with the specifed key, if the key is found; otherwise,
        /// the default value for the type of the <paramref name="value" /> parameter.
        /// </param>
        /// <returns>
        /// true if the object that implements <see cref="T:System.Collections.Generic.IDictionary`2" /> contains
        /// an element withthe specified key; otherwise, false.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The specified <paramref name="key" /> is null.</exception>
        public bool TryGetValue(TKey key, out TValue value)
        {
            _RwLock.EnterReadLock();
            bool result;

            try
            {
                // The buffer is checked first, because it holds the newest value for a key that
                // was written but not yet committed.
                if (_BufferDictionary.TryGetValue(key, out var item))
                {
                    value = item.Value;
                    result = true;
                    return result;
                }

                var dbValue = RetrieveImp(key);

                // A missing row comes back as null and a stored null value as DBNull, so a key
                // whose stored value is null reads as absent.
                if (dbValue is DBNull || dbValue == null)
                {
                    value = default;
                    result = false;
                    return result;
                }

                // Stored values come back in their stored form and are turned back into TValue
                // according to the value data type.
                value = (TValue)BuildObject(dbValue, ValueDataType);
                result = true;
            }
            finally
            {
                _RwLock.ExitReadLock();
            }
            return result;
        }

        /// <summary>
        /// Gets or sets the <typeparamref name="TValue"/> with the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns>The value associated with the specified key.</returns>
        public TValue this[TKey key]
        {
            get
            {
                if (TryGetValue(key, out var value))
                    return value;

                // A missing key raises InvalidOperationException, not KeyNotFoundException.
                throw new InvalidOperationException(Messages.KeyNotFound.Text);
            }
            // The setter adds without the existence check, so it buffers an upsert that overwrites
            // any existing value.
            set => Add(new KeyValuePair<TKey, TValue>(key, value), false);
        }

        /// <summary>
        /// Gets an <see cref="ICollection{T}"/> containing the keys of the <see cref="IDictionary{TKey, TValue}"/>.
        /// </summary>
        /// <returns>
        /// An <see cref="ICollection{T}"/> containing the keys of the object that implements <see cref="IDictionary{TKey, TValue}"/>.
        /// </returns>
        public ICollection<TKey> Keys
        {
            get
            {
                CommitBuffer(forced: true);
                // The full result is materialized, so the returned collection is a snapshot and
                // later changes to the dictionary do not show up in it.
                return this.Select(pair => pair.Key).ToList();
            }
        }

        /// <summary>
        /// Gets an <see cref="ICollection{T}"/> containing the values in the <see cref="IDictionary{TKey, TValue}"/>.
        /// </summary>
        /// <returns>
        /// An <see cref="ICollection{T}"/> containing the values in the object that implements <see cref="IDictionary{TKey, TValue}"/>.
        /// </returns>
        public ICollection<TValue> Values
        {
            get
            {
                CommitBuffer(forced: true);
                return this.Select(pair => pair.Value).ToList();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds CommandPoolSize lookup commands; with the default of 5, at most five lookups run
        /// at once and a sixth caller blocks in Take until one is returned.
        /// </summary>
        private BlockingCollection<IDbCommand> CreateSelects()
        {
            var collection = new BlockingCollection<IDbCommand>();

            for (var index = 0; index < CommandPoolSize; index++)
            {
                var dbCommand = BuildFindSelect();
                collection.Add(dbCommand);
            }

            return collection;
        }

        private void SetValueDataType()
        {
            var valueType = typeof(TValue);
            ValueDataType = GetDataType(valueType);

            var keyDataType = GetDataType(typeof(TKey));

            // Order matters: the key type must stay first and the value type second.
            KeyValueDataTypes = new[] { keyDataType, ValueDataType };
        }

        /// <summary>
        /// Called when this instance is first initialized.
        /// </summary>
        protected override void OnInitialize()
        {
            // Set before base.OnInitialize, which runs afterwards and can depend on it.
            ValueType = typeof(TValue);

            base.OnInitialize();

            // Each statement gets its parameters in the same order as the placeholders, because
            // SetParameters fills them by position from KeyValueDataTypes.
            Delete = Provider.CreateCommand($"DELETE FROM Dictionary WHERE {STR_KeyColumn} = {GetParameterMarker(STR_KeyColumn)}");
            AddKeyParameter(Delete);

            Insert = Provider.CreateCommand(
                $@"INSERT INTO Dictionary ({STR_KeyColumn}, {STR_ValueColumn}) " +
                $@"  VALUES ({GetParameterMarker(STR_KeyColumn)},{GetParameterMarker(STR_ValueColumn)})");

            AddKeyParameter(Insert);
            AddValueParameter(Insert);

            // The upsert statement replaces an existing row with the same primary key; the plain
            // insert is used only when Add has already checked that the key is new.
            Upsert = Provider.CreateCommand(
                $@"INSERT OR REPLACE INTO Dictionary ({STR_KeyColumn}, {STR_ValueColumn})" +
                $@" VALUES ({GetParameterMarker(STR_KeyColumn)},{GetParameterMarker(STR_ValueColumn)})");

            AddKeyParameter(Upsert);
            AddValueParameter(Upsert);

            // The pool is built last, after the provider and the other commands are ready.
            Selects = CreateSelects();
        }

        private IDbCommand BuildFindSelect()
        {
            var cmd = Provider.CreateCommand($@"SELECT Value FROM Dictionary WHERE {STR_KeyColumn} = {GetParameterMarker(STR_KeyColumn)}");
            AddKeyParameter(cmd);
            return cmd;
        }

        private string GetParameterMarker(string parameterKey)
        {
            return Provider.GetParameterMarker(parameterKey);
        }

        private void AddKeyParameter(IDbCommand command)
        {
            command.Parameters.Add(
                                   Provider.CreateParameter(Provider.GetParameterName(STR_KeyColumn), typeof(TKey).GetCoreDbType()));
        }

        private void AddValueParameter(IDbCommand command)
        {
            // Values stored as byte arrays are bound with the byte array parameter type, so the
            // parameter matches the column that CreateTable turns into a byte array.
            var coreType = ValueDataType == DataType.ByteArray ? typeof(byte[]).GetCoreDbType() : typeof(TValue).GetCoreDbType();
            command.Parameters.Add(
                                   Provider.CreateParameter(Provider.GetParameterName(STR_ValueColumn), coreType));
        }

        /// <summary>
        /// Gets the buffered items that are not committed to the back-end database.
        /// </summary>
        /// <returns>The collection of buffered items that have not been committed.</returns>
        public Dictionary<TKey, TValue> GetBufferedItems()
        {
            var dictionary = new Dictionary<TKey, TValue>();
            foreach (var one in _BufferDictionary)
            {
                dictionary.Add(one.Key, one.Value.Value);
            }
            return dictionary;
        }

        /// <summary>
        /// Reads the items that are persisted in the back-end database. It does not return any items
        /// that might be in memory. Use <see cref="GetBufferedItems"/> to get the items that are in memory.
        /// </summary>
        /// <param name="sql">
        /// SQL command that should be used for getting all persisted items. Normally <see cref="SelectAllCommand"/>
        /// should be passed here.
        /// </param>
        /// <returns>
        /// The collection of all items that are persisted in the back-end database.
        /// </returns>
        public IEnumerable<KeyValuePair<TKey, TValue>> ReadPersistedItems(string sql)
        {
            // Each enumeration opens its own connection, which stays open until the enumeration
            // finishes or is disposed.
            using (var connection = SqliteDbInfo.CreateAndOpenConnection())
            using (var command = Provider.CreateCommand(sql))
            using (var reader = Provider.ExecuteReader(command, connection))
            {
                while (reader.Read())
                {
                    var pair = BuildPair(reader);
                    yield return pair;
                }
            }
        }

        private KeyValuePair<TKey, TValue> BuildPair(IDataReader reader)
        {
            // The key column is converted with Convert.ChangeType, because the provider may return
            // a different numeric or text type than TKey; for example, an integer key can come
            // back as a long.
            var key = (TKey)Convert.ChangeType(reader[0], typeof(TKey));
            var value = reader[1] is DBNull ? null : reader[1];
            var pair = new KeyValuePair<TKey, TValue>(key, (TValue)BuildObject(value, ValueDataType));
            return pair;
        }

        /// <summary>
        /// Adds the specified item to the persisted dictionary, with the given key and value.
        /// </summary>
        /// <param name="item">Item to be added (can be a key/value structure).</param>
        /// <param name="check">During the adding process, performs a check to determine whether the specified key exists or not.</param>
        /// <exception cref="InvalidOperationException">The key is already being used for a different item.</exception>
        public void Add(KeyValuePair<TKey, TValue> item, bool check)
        {
            _RwLock.EnterReadLock();
            try
            {
                // With check set, an existing key in the buffer or in the database makes the add
                // fail; with check cleared, the entry is marked as an upsert.
                if (check && ContainsKeyImp(item.Key))
                {
                    throw new InvalidOperationException(Messages.KeyAlreadyExists.Text);
                }

                _BufferDictionary[item.Key] = new ItemToSave<TValue>
                {
                    Value = item.Value,
                    IsUpsert = !check,
                };
            }
            finally
            {
                _RwLock.ExitReadLock();
            }

            // Called after the read lock is released, since committing the buffer can need the
            // write lock.
            CommitBuffer(forced: false);
        }

        private object RetrieveImp(TKey key)
        {
            IDbCommand findCmd = null;
            var borrowed = false;
            try
            {
                // Blocks until a pooled command is free, or until the token is cancelled.
                findCmd = Selects.Take(_Cancel.Token);

                using (var connection = SqliteDbInfo.CreateAndOpenConnection())
                {
                    try
                    {
                        // Setting Connection on a disposed command throws; in that case a new
                        // command is built and returned to the pool in its place.
                        findCmd.Connection = connection;
                        borrowed = true;
                    }
                    catch (ObjectDisposedException)
                    {
                        findCmd = BuildFindSelect();
                        findCmd.Connection = connection;
                        borrowed = true;
                    }
                    return RetrieveImp(findCmd, key);
                }
            }
            catch (OperationCanceledException)
            {
                // On cancellation this returns the boxed value false, not null, so ContainsKeyImp
                // then reports the key as present.
                return false;
            }
            finally
            {
                if (findCmd != null && borrowed)
                {
                    // The connection is detached before the command goes back to the pool, because
                    // the using block disposes that connection.
                    findCmd.Connection = null;
                    Selects.Add(findCmd, _Cancel.Token);
                }
            }
        }

        /// <summary>
        /// The provider's ExecuteScalar gives null for a stored null value too, so such a key counts
        /// as absent here, as it does in TryGetValue.
        /// </summary>
        private bool ContainsKeyImp(TKey key) => _BufferDictionary.ContainsKey(key) || RetrieveImp(key) != null;

        /// <summary>
        /// Writes the buffered items to the back-end database and clears the in-memory cache.
        /// </summary>
        protected override void WriteAndClearBuffer()
        {
            foreach (var item in _BufferDictionary)
            {
                // Upsert rows can overwrite existing keys; Insert rows rely on the key having been
                // checked as new when they were added.
                var cmd = item.Value.IsUpsert ? Upsert : Insert;
                RunDmlImp(cmd, KeyValueDataTypes, item.Key, item.Value.Value);
            }

            // The buffer is cleared only after every row has been written; if a write throws, all
            // buffered items stay in memory.
            _BufferDictionary.Clear();
        }

        /// <summary>
        /// Retrieves the specified key from the back-end database.
        /// </summary>
        /// <param name="command">The command to be executed.</param>
        /// <param name="key">The key to be retrieved.</param>
        /// <returns>Value associated with the specified key.</returns>
        private object RetrieveImp(IDbCommand command, TKey key)
        {
            SetParameters(command, KeyValueDataTypes, key);
            return Provider.ExecuteScalar(command);
        }

        /// <summary>
        /// Creates the databases table for holding the dictionary.
        /// <remarks>Should be called only once; if the table already exists, this method has no effect.</remarks>
        /// </summary>
        protected override void CreateTable()
        {
            var table = new Table {Name = STR_TableName};

            var keyType = typeof(TKey);

            var keyColumn = table.AddColumn(STR_KeyColumn, keyType.GetDataTypeForNetType());
            keyColumn.CoreDbType = keyType.GetCoreDbType();

            // The key column's case sensitivity decides whether keys that differ only in letter
            // case count as the same primary key.
            keyColumn.IsCaseSensitive = IsCaseSensitive;
            keyColumn.AllowsNull = false;
            keyColumn.IsPrimaryKey = true;

            var valueColumn = table.AddColumn(STR_ValueColumn, ValueDataType);
            valueColumn.AllowsNull = true;

            // Value types and strings keep their own database type; any other type is stored as an
            // object.
            valueColumn.CoreDbType = typeof(TValue).IsValueType || typeof(TValue) == typeof(string)
                ? typeof(TValue).GetCoreDbType()
                : CoreDbType.Object;

            // Object-typed values are stored as byte arrays.
            if (valueColumn.DataType == DataType.Any)
            {
                valueColumn.DataType = DataType.ByteArray;
            }

            var sqls = Provider.GetCreateTableScript(table, false);

            foreach (var each in sqls)
            {
                Provider.ExecuteNonQuery(each, SqliteDbInfo);
            }
        }

        /// <summary>
        /// Called when this instance is closed.
        /// </summary>
        protected override void OnClose()
        {
            // The buffer is flushed before the commands are disposed, because writing the buffered
            // rows uses the Insert and Upsert commands.
            CommitBuffer(forced: true);
            DisposeCommands();
            base.OnClose();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Runtime.ConstrainedExecution.CriticalFinalizerObject"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">If true, the method has been called directly or indirectly by a user's code to dispose the instance.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closing first flushes buffered writes before the resources are released.
                base.Close();
            }
            base.Dispose(disposing);
        }

        private void DisposeCommands()
        {
            DisposeCommand(Delete);
            DisposeCommand(Insert);
            DisposeCommand(Upsert);

            if (Selects == null)
                return;

            // Only commands sitting in the pool at this moment are disposed; a command borrowed by
            // a running lookup is not.
            foreach (var selectCommand in Selects)
            {
                DisposeCommand(selectCommand);
            }
        }

        /// <summary>
        /// Presents an item in memory.
        /// </summary>
        /// <typeparam name="T">Type of the value (TValue).</typeparam>
        private class ItemToSave<T>
        {
            /// <summary>
            /// Gets or sets the value that is wrapped inside this instance.
            /// </summary>
            public TValue Value;

            /// <summary>
            /// Gets or sets a value indicating whether this value should be updated or inserted.
            /// </summary>
            public bool IsUpsert;
        }

        #endregion
    }
}
