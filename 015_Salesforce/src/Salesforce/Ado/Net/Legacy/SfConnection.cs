/*
 * Implements an ADO.NET connection over the Salesforce SOAP web service. Open reads settings from
 * the connection string, logs in, points the service proxy at the session's server URL and takes
 * the batch size from a global describe. Object descriptions are cached in static dictionaries
 * that every instance shares under one lock, keyed first by connection string and then by object
 * name. GetsObject and GetsObjects refresh that cache through UpdateCache, which loads missing or
 * expired names in groups of at most 100. Close drops the service proxy and login result, so Open
 * must run before any member that uses Server or the session id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Net;
using Selmerel.Core;
using Selmerel.Salesforce.WebReference;
using Selmerel.Localization;

namespace Salesforce.Ado.Net.Legacy
{
    public class SfConnection : DbConnection
    {
        /// <summary>
        /// Set by Open and cleared by Close. SfSessionId dereferences it, so reading that property
        /// while the connection is not open throws NullReferenceException.
        /// </summary>
        private LoginResult _LoginResult = null;
        /// <summary>
        /// Outer key is the full connection string; inner key is the object name as returned by
        /// describeSObjects. Because the dictionary is static, connections with identical
        /// connection strings reuse each other's descriptions. Read and write it only while holding
        /// _Locker.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, DescribeSObjectResult>> _sObjectCache = new Dictionary<string, Dictionary<string, DescribeSObjectResult>>();
        /// <summary>
        /// Time each description was last loaded, with the same keys as _sObjectCache. Both
        /// dictionaries are written together, so every cached name also has a timestamp here.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, DateTime>> _sObjectLastCached = new Dictionary<string, Dictionary<string, DateTime>>();
        /// <summary>
        /// One lock guards both static dictionaries.
        /// </summary>
        private static readonly object _Locker = new object();
        /// <summary>
        /// Starts as ConnectionState.Closed, the enum's zero value, until SetState changes it.
        /// </summary>
        private ConnectionState _State;

        internal SforceService Server { get; private set; }

        public DataModelContext DataModelContext
        {
            get
            {
                try
                {
                    // Looks up the model for this connection in the data-model cache. CPException
                    // is rethrown as SfException, so callers only see this provider's DbException
                    // type.
                    var model = JaldaLinContext.DataModelCache.GetDataModel(this);
                    return new DataModelContext { Model = model, DataProviderType = DataProviderType.SalesforceLegacy };
                }
                catch (CPException e)
                {
                    throw new SfException(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Set by Open from the RetrieveDeleted key. When true, SfDataReader runs queryAll instead
        /// of query.
        /// </summary>
        public bool RetrieveDeleted { get; set; }

        public override string ConnectionString { get; set; }

        /// <summary>
        /// Filled from describeGlobal's maxBatchSize during Open and stays 0 until then.
        /// </summary>
        public int BatchSize { get; set; }

        public override string ServerVersion { get { return string.Empty; } }

        public override ConnectionState State { get { return _State; } }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SfDbProviderFactory.Instance; }
        }

        public bool UseSandbox { get; set; }

        public string SfSessionId
        {
            get { return _LoginResult.sessionId; }
        }

        /// <summary>
        /// Parses ConnectionString again on every read. The value is in seconds, and 0 means cached
        /// descriptions never expire.
        /// </summary>
        public int CacheRefreshInterval
        {
            get
            {
                var connStrBuilder = new SfConnectionStringBuilder(ConnectionString);
                var interval = connStrBuilder.CacheRefreshInterval;
                return interval;
            }
        }

        public string ConcurrencyMode
        {
            get
            {
                var connStrBuilder = new SfConnectionStringBuilder(ConnectionString);
                return connStrBuilder.ConcurrencyMode;
            }
        }

        /// <summary>
        /// The isolation level is ignored; the returned SfTransaction has empty Commit and
        /// Rollback.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SfTransaction(this);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new SfException(Localizable.Messages.ChangeDatabaseAPIIsNotSupportedInSalesforceConnector.Text);
        }

        /// <summary>
        /// The StateChange event is raised before Server and the login result are cleared. A second
        /// Close raises no event because SetState skips an unchanged state. The static description
        /// cache is left intact.
        /// </summary>
        public override void Close()
        {
            SetState(ConnectionState.Closed);
            Server = null;
            _LoginResult = null;
        }

        protected override DbCommand CreateDbCommand()
        {
            var command = new SfCommand();
            command.Connection = this;
            return command;
        }

        public override void Open()
        {
            var sfConnBuilder = new SfConnectionStringBuilder(this.ConnectionString);
            this.UseSandbox = sfConnBuilder.UseSandbox;
            this.Server = new SforceService();
            if (this.UseSandbox)
            {
                // The sandbox flag only selects which configured endpoint the login request goes
                // to.
                this.Server.Url = Selmerel.Salesforce.Legacy.Properties.Settings.Default.Selmerel_Salesforce_WebReference_SforceService_Test;
            }
            else
            {
                this.Server.Url = Selmerel.Salesforce.Legacy.Properties.Settings.Default.Selmerel_Salesforce_WebReference_SforceService;
            }

            // ConnectionTimeout is in seconds and the proxy's Timeout is in milliseconds, so 30
            // becomes 30000.
            this.Server.Timeout = sfConnBuilder.ConnectionTimeout * 1000;
            // Only the exact uppercase text "YES" enables this; "yes" or "true" leave it false.
            this.RetrieveDeleted = sfConnBuilder.RetrieveDeleted == "YES" ? true : false;

            // Explicit proxy credentials are used when a proxy user id is given; otherwise the
            // process's default credentials go to the proxy.
            if (!string.IsNullOrEmpty(sfConnBuilder.WebProxy))
            {
                var proxy = new WebProxy(sfConnBuilder.WebProxy);
                if (!string.IsNullOrEmpty(sfConnBuilder.WebProxyUserId))
                {
                    proxy.Credentials = new NetworkCredential(sfConnBuilder.WebProxyUserId, sfConnBuilder.WebProxyPassword);
                }
                else
                {
                    proxy.UseDefaultCredentials = true;
                }
                this.Server.Proxy = proxy;
            }

            try
            {
                // The password and security token are sent as one string, as the Salesforce login
                // call expects when a token is required: "pw" plus "TOKEN" becomes "pwTOKEN".
                this._LoginResult = this.Server.login(sfConnBuilder.UserId, sfConnBuilder.Password + sfConnBuilder.SecurityToken);
                // Later requests go to the instance URL returned by login rather than the login
                // endpoint. The session header attaches the session id to every call after this.
                this.Server.Url = this._LoginResult.serverUrl;
                this.Server.SessionHeaderValue = new Selmerel.Salesforce.WebReference.SessionHeader();
                this.Server.SessionHeaderValue.sessionId = this._LoginResult.sessionId;
                // describeGlobal is the first authenticated call and is used here only for
                // maxBatchSize. The state becomes Open only after every step succeeds. On failure
                // the exception is wrapped in SfException, and Server and _LoginResult may already
                // hold values from the steps that ran.
                var objectNames = Server.describeGlobal();
                this.BatchSize = objectNames.maxBatchSize;
                this.SetState(ConnectionState.Open);
            }
            catch (Exception e)
            {
                throw new SfException(e.Message, e);
            }
        }

        /// <summary>
        /// Refreshes the cache entry for the name, then reads it under the lock. The name must
        /// match the key stored from the describe result; otherwise the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        internal DescribeSObjectResult GetsObject(string name)
        {
            UpdateCache(new string[] { name });
            lock (_Locker)
            {
                return _sObjectCache[this.ConnectionString][name];
            }
        }

        /// <summary>
        /// Returns descriptions in the order of names, repeating any duplicates. A name that is
        /// still missing after the refresh raises DbProviderException with a localized message.
        /// </summary>
        internal DescribeSObjectResult[] GetsObjects(string[] names)
        {
            UpdateCache(names);
            var sObjects = new List<DescribeSObjectResult>();
            lock (_Locker)
            {
                var cache = _sObjectCache[this.ConnectionString];

                foreach (var name in names)
                {
                    DescribeSObjectResult sObject;
                    if (cache.TryGetValue(name, out sObject))
                    {
                        sObjects.Add(sObject);
                    }
                    else
                    {
                        throw new DbProviderException(String.Format(Localizable.Messages.ObjectP0NotFound1.Text, name));
                    }
                }
            }

            return sObjects.ToArray();
        }

        /// <summary>
        /// Sends the names in chunks of at most 100 per describeSObjects call and joins the results
        /// in call order; for example, 250 names become calls of 100, 100 and 50.
        /// </summary>
        private DescribeSObjectResult[] LoadObjects(string[] names)
        {
            var result = new List<DescribeSObjectResult>();
            var tNames = new List<string>();
            for (int index = 0; index < names.Length; index++)
            {
                tNames.Add(names[index]);
                if (tNames.Count == 100)
                {
                    AddToList(tNames.ToArray(), result);
                    tNames.Clear();
                }
            }

            if (tNames.Count > 0)
            {
                AddToList(tNames.ToArray(), result);
            }

            return result.ToArray();
        }

        private void AddToList(string[] tNames, List<DescribeSObjectResult> list)
        {
            var result = Server.describeSObjects(tNames);
            list.AddRange(result);
        }

        /// <summary>
        /// Holds the lock across the remote describe calls, so concurrent callers wait until the
        /// load finishes. The per-connection-string dictionaries are created on first use. Only
        /// names that are uncached or expired are loaded, each once, and the method returns early
        /// when none qualify. Any failure, including a web service error, is rethrown as
        /// DbProviderException.
        /// </summary>
        private void UpdateCache(string[] tNames)
        {
            try
            {
                lock (_Locker)
                {

                    if (!_sObjectCache.ContainsKey(this.ConnectionString))
                    {
                        _sObjectCache[this.ConnectionString] = new Dictionary<string, DescribeSObjectResult>();
                    }

                    var sObjectCache = _sObjectCache[this.ConnectionString];

                    if (!_sObjectLastCached.ContainsKey(this.ConnectionString))
                    {
                        _sObjectLastCached[this.ConnectionString] = new Dictionary<string, DateTime>();
                    }

                    var lastCached = _sObjectLastCached[this.ConnectionString];

                    var names = new List<string>();

                    foreach (var name in tNames)
                    {
                        // The short-circuit means NeedsUpdate only runs for names already cached,
                        // which always have a timestamp.
                        if (!sObjectCache.ContainsKey(name) || NeedsUpdate(name, lastCached))
                        {
                            // Duplicate requested names are collapsed so each is described once.
                            if (!names.Contains(name)) names.Add(name);
                        }
                    }

                    if (names.Count == 0) return;

                    var result = LoadObjects(names.ToArray());
                    foreach (var sObj in result)
                    {
                        // Entries are keyed by the name in the result, which may differ from the
                        // requested text.
                        if (!sObjectCache.ContainsKey(sObj.name))
                        {
                            sObjectCache.Add(sObj.name, sObj);
                        }
                        else
                        {
                            sObjectCache[sObj.name] = sObj;
                        }

                        if (!lastCached.ContainsKey(sObj.name))
                        {
                            // Timestamps use local time, the same clock NeedsUpdate compares
                            // against.
                            lastCached.Add(sObj.name, DateTime.Now);
                        }
                        else
                        {
                            lastCached[sObj.name] = DateTime.Now;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw new DbProviderException(e.Message, e);
            }
        }

        /// <summary>
        /// With an interval of 300 and a load at 10:00:00, the first request after 10:05:00 reloads
        /// the entry. An interval of 0 turns expiry off.
        /// </summary>
        private bool NeedsUpdate(string name, Dictionary<string, DateTime> lastCached)
        {
            if (CacheRefreshInterval == 0) return false;
            return lastCached[name].AddSeconds(CacheRefreshInterval) < DateTime.Now;
        }

        /// <summary>
        /// Raises StateChange only on a real transition, passing the old and the new state.
        /// </summary>
        private void SetState(ConnectionState state)
        {
            if (_State == state) return;
            var _OldState = _State;
            _State = state;
            OnStateChange(new StateChangeEventArgs(_OldState, state));
        }

        /// <summary>
        /// Lists the supported collections with the number of restrictions each accepts.
        /// </summary>
        public override DataTable GetSchema()
        {
            DataTable dt = new DataTable("SCHEMAS");

            dt.Columns.Add("SCHEMA_COLLLECTION", typeof(string));
            dt.Columns.Add("RESTRICTIONS", typeof(int));
            dt.Rows.Add(new object[] { "DATATYPES", 0 });
            dt.Rows.Add(new object[] { "TABLES", 3 });
            dt.Rows.Add(new object[] { "COLUMNS", 3 });
            dt.Rows.Add(new object[] { "FOREIGNKEYS", 4 });
            return dt;
        }

        /// <summary>
        /// Collection names are matched ignoring case through ToUpper. Only DATATYPES and
        /// RESTRICTIONS are served here; any other name throws SfException.
        /// </summary>
        public override DataTable GetSchema(string collectionName)
        {
            if (collectionName.ToUpper() == "DATATYPES") return DataTypeSchema.GetSchema();
            if (collectionName.ToUpper() == "RESTRICTIONS")
            {
                var dt = new DataTable();
                dt.Columns.Add("COLLECTION_NAME");
                dt.Columns.Add("RESTRICTION_NAME");
                dt.Rows.Add(new object[] { "TABLES", "CATALOG" });
                dt.Rows.Add(new object[] { "TABLES", "SCHEMA_NAME" });
                dt.Rows.Add(new object[] { "TABLES", "TABLE_NAME" });
                dt.Rows.Add(new object[] { "COLUMNS", "SCHEMA_NAME" });
                dt.Rows.Add(new object[] { "COLUMNS", "TABLE_NAME" });
                dt.Rows.Add(new object[] { "COLUMNS", "COLUMN_NAME" });
                dt.Rows.Add(new object[] { "FOREIGNKEYS", "PARENT_SCHEMA" });
                dt.Rows.Add(new object[] { "FOREIGNKEYS", "PARENT_TABLE" });
                dt.Rows.Add(new object[] { "FOREIGNKEYS", "CHILD_SCHEMA" });
                dt.Rows.Add(new object[] { "FOREIGNKEYS", "CHILD_TABLE" });
                return dt;
            }
            throw new SfException(string.Format("Invalid or unsupported schema collection. {0}", collectionName));
        }

        /// <summary>
        /// TABLES receives the whole restriction array. COLUMNS needs at least three elements and
        /// passes the third; FOREIGNKEYS needs four and passes the fourth. Shorter arrays throw
        /// IndexOutOfRangeException.
        /// </summary>
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            if (collectionName.ToUpper() == "TABLES") return TablesSchema.GetTables(this, restrictionValues);
            if (collectionName.ToUpper() == "COLUMNS") return ColumnSchema.GetColumns(this, restrictionValues[2]);
            if (collectionName.ToUpper() == "FOREIGNKEYS") return ForeignKeySchema.GetForeignKeySchema(this, restrictionValues[3]);
            if (collectionName.ToUpper() == "DATATYPES") return DataTypeSchema.GetSchema();
            throw new SfException(string.Format("Invalid or unsupported schema collection {0}.", collectionName));
        }

        /// <summary>
        /// Guard that SfDataReader calls before it queries the server.
        /// </summary>
        internal void CheckConnectionState()
        {
            if (State != ConnectionState.Open)
            {
                throw new SfException(Localizable.Messages.ConnectionIsNotOpen.Text);
            }
        }

        /// <summary>
        /// Only an explicit Dispose closes the connection; the finalizer path just calls the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
            }

            base.Dispose(disposing);
        }

        #region "Properties"
        /// <summary>
        /// There is no data source or database name, so both report an empty string.
        /// </summary>
        public override string DataSource { get; } = string.Empty;

        public override string Database { get; } = string.Empty;

        #endregion
    }
}
