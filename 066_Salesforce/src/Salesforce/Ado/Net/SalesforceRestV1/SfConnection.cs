/*
 * Opens an OAuth password-grant session against the production or sandbox token endpoint, chosen
 * from the connection string. It keeps the returned access token and instance URL, and asks that
 * instance to revoke the token on Close or Dispose. Object metadata is fetched with one describe
 * call per name. The results are cached in a static dictionary keyed first by connection string
 * and then by object name, shared by every instance under one lock. GetsObject and GetsObjects
 * therefore run UpdateCache before they read. GetSchema routes collection names to the schema
 * helper classes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Net.Http;
using System.Threading.Tasks;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json.Linq;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    public class SfConnection : DbConnection
    {
        /// <summary>
        /// Cache Store sObject information with defined connection credentials
        /// Key: Connection string, value: dictionary
        ///     Key: object name, value: target json object
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, JObject>> _sObjectCache =
            new Dictionary<string, Dictionary<string, JObject>>();

        /// <summary>
        /// Guards _sObjectCache for every connection. It is held across the describe calls in
        /// UpdateCache, so any other cache user waits until those network calls finish.
        /// </summary>
        private static readonly object _Locker = new object();

        private ConnectionState _State = ConnectionState.Closed;
        
        private string ProdTokenUrl { get { return "https://login.salesforce.com/services/oauth2/token"; } }
        private string SandboxTokenUrl { get { return "https://test.salesforce.com/services/oauth2/token"; } }
        /// <summary>
        /// Depends on UseSandbox, which GetAccessToken copies from the connection string just
        /// before it posts the login.
        /// </summary>
        private string TokenUrl { get { return UseSandbox ? SandboxTokenUrl : ProdTokenUrl; } }

        /// <summary>
        /// Each read builds a new context around the model from JaldaLinContext.DataModelCache. A
        /// CPException from that cache is rethrown as SfException, keeping the inner cause when
        /// there is one.
        /// </summary>
        public DataModelContext DataModelContext
        {
            get
            {
                try
                {
                    var dataModel = JaldaLinContext.DataModelCache.GetDataModel(this);
                    var dataModelContext = new DataModelContext
                    {
                        Model = dataModel,
                        DataProviderType = DataProviderType.SalesforceRestV1
                    };

                    return dataModelContext;
                }
                catch (CPException ex)
                {
                    throw new SfException(ex.Message, ex.InnerException ?? ex);
                }
            }
        }

        public string AuthToken { get; set; }
        public string ServiceURL { get; set; }
        public bool RetrieveDeleted { get; set; }
        public override string ConnectionString { get; set; }
        public int BatchSize { get; set; }

        public override string DataSource { get; } = string.Empty;
        public override string Database { get; } = string.Empty;

        public override string ServerVersion { get { return string.Empty; } }

        public override ConnectionState State { get { return _State; } }

        protected override DbProviderFactory DbProviderFactory { get { return SfDbProviderFactory.Instance; } }

        public bool UseSandbox { get; set; }

        public bool triedonce = false;

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The isolation level argument is ignored.
            return new SfTransaction(this);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new SfException(Messages.ChangeDatabaseAPIIsNotSupportedInSalesforceConnector.Text);
        }

        public override void Close()
        {
            // Blocks on the revoke request. The token and URL are cleared only when revoke
            // succeeds or no token was held, but the state becomes Closed either way.
            var loggedout = this.logout().Result;
            if (loggedout)
            {
                this.AuthToken = string.Empty;
                this.ServiceURL = string.Empty;
            }
            SetState(ConnectionState.Closed);
        }

        protected override DbCommand CreateDbCommand()
        {
            var command = new SfCommand();
            command.Connection = this;
            return command;
        }
        
        /// <summary>
        /// Returns inwhat minus its first ofwhat.Length characters, without checking that inwhat
        /// starts with ofwhat. For example, "id=" and "id=42" give "42". When inwhat is shorter
        /// than ofwhat, Substring throws ArgumentOutOfRangeException.
        /// </summary>
        private string GetValue(string ofwhat, string inwhat)
        {
            var lengh = ofwhat.Length;

            return inwhat.Substring(lengh, inwhat.Length - lengh);
        }

        /// <summary>
        /// Posts the password grant as form fields and returns the raw JSON body, whether it holds
        /// a token or an error. Open parses the result.
        /// </summary>
        private async Task<string> GetAccessToken(SfConnectionStringBuilder builder)
        {
            // save environment type
            this.UseSandbox = builder.UseSandbox;

            var loginInfo = new Dictionary<string, string>();

            loginInfo.Add("grant_type", "password");
            loginInfo.Add("client_id", "YOUR_CLIENT_ID");
            loginInfo.Add("client_secret", "YOUR_CLIENT_SECRET");
            loginInfo.Add("username", builder.UserId);
            // The password field carries the password followed directly by the security token. A
            // missing token reads as an empty string, so the password is then sent unchanged.
            loginInfo.Add("password", builder.Password + builder.SecurityToken);

            HttpClient client = new HttpClient();
            
            HttpContent httpcontent = new FormUrlEncodedContent(loginInfo);

            // The post is waited on synchronously through Result, and the body is returned
            // whatever the status code.
            HttpResponseMessage response = client.PostAsync(TokenUrl, httpcontent).Result;

            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Returns true without any request when no token is held, so closing a connection that
        /// never opened only changes its state.
        /// </summary>
        private async Task<bool> logout()
        {
            // Check we're logged in before we try and log out
            if (string.IsNullOrEmpty(this.AuthToken))
            {
                return true;
            }

            var logoutInfo = new Dictionary<string, string>
            {
                { "token", this.AuthToken }
            };
            
            var client = new HttpClient();
            
            HttpContent httpcontent = new FormUrlEncodedContent(logoutInfo);

            // Uses the instance URL saved by Open. The body is read, but only the status code
            // decides the result.
            HttpResponseMessage httpresponse = client.PostAsync(this.ServiceURL + "/services/oauth2/revoke", httpcontent).Result;

            await httpresponse.Content.ReadAsStringAsync();
            return httpresponse.IsSuccessStatusCode;            
        }

        public override void Open()
        {
            var csb = new SfConnectionStringBuilder(ConnectionString);

            // Blocks on the login. Every setting comes from a fresh parse of ConnectionString, so
            // changes made to the string after Open take effect on the next Open.
            string result = GetAccessToken(csb).Result;

            // JObject.Parse throws when the body is not JSON, before the token check below is
            // reached.
            JObject o = JObject.Parse(result);
            var token = (string)o["access_token"];
            var instanceurl = (string)o["instance_url"];

            // An empty or missing access_token means the login failed. The raw body is then passed
            // to SfRestHelper.FiltreJsonMessage, together with the bracket, brace and quote
            // characters, to form the exception message.
            if (string.IsNullOrEmpty(token))
                throw new SfException(SfRestHelper.FiltreJsonMessage(result, @"[]{}""".ToCharArray()));

            AuthToken = token;
            ServiceURL = instanceurl;
            // Only the exact text YES enables the query-all route. Values such as yes or true
            // leave it off.
            RetrieveDeleted = csb.RetrieveDeleted == "YES";

            SetState(ConnectionState.Open);
        }

        /// <summary>
        /// The cache is keyed by the name property of each describe result, using case-sensitive
        /// matching. A requested name that differs from it, for example in letter case, misses and
        /// throws KeyNotFoundException.
        /// </summary>
        internal JObject GetsObject(string name)
        {
            UpdateCache(new string[] { name });
            lock (_Locker)
                return _sObjectCache[ConnectionString][name];
        }

        /// <summary>
        /// Results keep the order of names, and a name given twice appears twice. The first name
        /// still absent after loading throws DbProviderException.
        /// </summary>
        internal JObject[] GetsObjects(string[] names)
        {
            UpdateCache(names);
            var results = new List<JObject>();
            lock (_Locker)
            {
                var hash = _sObjectCache[ConnectionString];
                foreach (var name in names)
                {
                    if (hash.TryGetValue(name, out JObject value))
                    {
                        results.Add(value);
                    }
                    else
                    {
                        throw new DbProviderException(string.Format(Messages.ObjectP0NotFound1.Text, name));
                    }
                }
            }
            return results.ToArray();
        }

        /// <summary>
        /// Load object metadata in batches of 100 names
        /// </summary>
        private JObject[] LoadObjects(string[] names)
        {
            var list = new List<JObject>();
            var namesToLoad = new List<string>();
            for (int i = 0; i < names.Length; i++)
            {
                namesToLoad.Add(names[i]);
                if (namesToLoad.Count == 100)
                {
                    AddToList(namesToLoad.ToArray(), list);
                    namesToLoad.Clear();
                }
            }
            if (namesToLoad.Count > 0)
            {
                AddToList(namesToLoad.ToArray(), list);
            }
            return list.ToArray();
        }

        private void AddToList(string[] tNames, List<JObject> list)
        {
            foreach (var name in tNames)
            {
                // Each describe runs on the thread pool and is waited on here. One failure throws
                // AggregateException, and the remaining names are not described.
                var task = Task.Run(async () => await SfRestHelper.DescribeSObject(this, name));
                task.Wait();

                var result = task.Result;

                list.Add(result);
            }
        }

        /// <summary>
        /// Update the list of object metadata using our cache.  This must occur before we try returning values from the cache.
        /// </summary>
        /// <param name="tNames"></param>
        private void UpdateCache(string[] tNames)
        {
            // Every failure, including a failed describe, surfaces as DbProviderException wrapping
            // the original. All describes finish before anything is inserted, so a failed batch
            // adds nothing to the cache.
            try
            {
                lock (_Locker)
                {
                    Dictionary<string, JObject> hash;

                    // The per-connection-string dictionary is created on first use and never
                    // removed. It is shared by every connection that uses the same string.
                    if (!_sObjectCache.ContainsKey((ConnectionString)))
                    {
                        hash = _sObjectCache[ConnectionString] = new Dictionary<string, JObject>();
                    }
                    else
                    {
                        hash = _sObjectCache[ConnectionString];
                    }

                    //Build a list of names that we haven't' already loaded
                    var namesToLoad = new List<string>();
                    foreach (var name in tNames)
                    {
                        // Skips names that are already cached and names repeated within this
                        // request, so each missing name is described once.
                        if (!hash.ContainsKey(name) && !namesToLoad.Contains(name))
                        {
                            namesToLoad.Add(name);
                        }
                    }

                    //Nothing to do - everything is already loaded.
                    if (namesToLoad.Count == 0)
                    {
                        return;
                    }

                    //Load all metadata and stash it in our cache
                    var results = LoadObjects(namesToLoad.ToArray());

                    foreach (var result in results)
                    {
                        // Only the first property called name becomes the key. A result without
                        // one is dropped, and a name already present keeps its earlier entry.
                        foreach (var prop in result.Properties())
                        {
                            if (prop.Name.Equals("name"))
                            {
                                var name = prop.Value.ToString();
                                if (hash.ContainsKey(name))
                                    break;
                                hash.Add(name, result);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The field is written before the comparison, and OnStateChange fires only for a real
        /// change, such as Open to Closed. Closing an already closed connection raises nothing.
        /// </summary>
        protected void SetState(ConnectionState state)
        {
            var originalState = _State;
            _State = state;

            //If there is no change then there is nothing to do.
            if (state == originalState)
            {
                return;
            }
            OnStateChange(new StateChangeEventArgs(originalState, state));
        }

        /// <summary>
        /// Lists the collections served here with the number of restriction values each takes. The
        /// counts match the rows returned for RESTRICTIONS: 3 for TABLES, 3 for COLUMNS and 4 for
        /// FOREIGNKEYS.
        /// </summary>
        public override DataTable GetSchema()
        {
            var result = new DataTable("SCHEMAS");
            result.Columns.Add("SCHEMA_COLLLECTION", typeof(string));
            result.Columns.Add("RESTRICTIONS", typeof(int));
            result.Rows.Add("DATATYPES", 0);
            result.Rows.Add("TABLES", 3);
            result.Rows.Add("COLUMNS", 3);
            result.Rows.Add("FOREIGNKEYS", 4);
            return result;
        }

        public override DataTable GetSchema(string collectionName)
        {
            // Collection names match case-insensitively through ToUpper. Only DATATYPES and
            // RESTRICTIONS are served without restrictions, and any other name throws SfException.
            if (collectionName.ToUpper() == "DATATYPES")
            {
                return DataTypeSchema.GetSchema();
            }

            if (collectionName.ToUpper() == "RESTRICTIONS")
            {
                var result = new DataTable();
                result.Columns.Add("COLLECTION_NAME");
                result.Columns.Add("RESTRICTION_NAME");
                result.Rows.Add("TABLES", "CATALOG");
                result.Rows.Add("TABLES", "SCHEMA_NAME");
                result.Rows.Add("TABLES", "TABLE_NAME");
                result.Rows.Add("COLUMNS", "SCHEMA_NAME");
                result.Rows.Add("COLUMNS", "TABLE_NAME");
                result.Rows.Add("COLUMNS", "COLUMN_NAME");
                result.Rows.Add("FOREIGNKEYS", "PARENT_SCHEMA");
                result.Rows.Add("FOREIGNKEYS", "PARENT_TABLE");
                result.Rows.Add("FOREIGNKEYS", "CHILD_SCHEMA");
                result.Rows.Add("FOREIGNKEYS", "CHILD_TABLE");
                return result;
            }
            throw new SfException("Invalid or unsupported schema collection. " + collectionName);
        }

        /// <summary>
        /// restrictionValues is read by position. TABLES passes the whole array on, COLUMNS passes
        /// the value at index 2 and FOREIGNKEYS the value at index 3, so a shorter array throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override DataTable GetSchema(string collectionName, string[] restrictionValues)
        {
            if (collectionName.ToUpper() == "TABLES")
            {
                return TablesSchema.GetTables(this, restrictionValues);
            }
            if (collectionName.ToUpper() == "COLUMNS")
            {
                return ColumnSchema.GetColumns(this, restrictionValues[2]);
            }
            if (collectionName.ToUpper() == "FOREIGNKEYS")
            {
                return ForeignKeySchema.GetForeignKeySchema(this, restrictionValues[3]);
            }
            if (collectionName.ToUpper() == "DATATYPES")
            {
                return DataTypeSchema.GetSchema();
            }
            throw new SfException("Invalid or unsupported schema collection " + collectionName + ".");
        }

        /// <summary>
        /// The reader calls this before it sends any query. Only the Open state passes.
        /// </summary>
        internal void CheckConnectionState()
        {
            if (State != ConnectionState.Open)
            {
                throw new SfException(Messages.ConnectionIsNotOpen.Text);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposing therefore also sends the revoke request when a token is held.
                Close();
            }
            base.Dispose(disposing);
        }
    }
}
