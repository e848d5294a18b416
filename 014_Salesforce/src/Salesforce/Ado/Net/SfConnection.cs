/*
 * Connects to Salesforce over REST by obtaining an OAuth token with the password grant, then
 * serves object metadata and schema tables to the rest of the provider. A static dictionary keyed
 * by the full connection string holds the token response under the key "Token" and each object's
 * metadata under its lowercased name, so all instances with the same string share one token and
 * one metadata set. Every read or write of that dictionary goes through one static lock. Open must
 * run before metadata calls; GetsObject and GetsObjects fill missing entries through UpdateCache,
 * which fetches outside the lock and stores inside it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Localization;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using SfRestHelper = Salesforce.Ado.Net.SalesforceRestV1.SfRestHelper;

namespace Salesforce.Ado.Net
{
	public class SfConnection : System.Data.Common.DbConnection
	{
		private static readonly Dictionary<string, Dictionary<string, JObject>> _sObjectCache = new Dictionary<string, Dictionary<string, JObject>>();
		private static readonly object _Locker = new object();
		private ConnectionState _State;
		private string ProdTokenUrl => "https://login.salesforce.com/services/oauth2/token";
		private string SandboxTokenUrl => "https://test.salesforce.com/services/oauth2/token";
		private string TokenUrl => UseSandbox ? SandboxTokenUrl : ProdTokenUrl;
		public bool triedonce=false;

		public DataModelContext DataModelContext
		{
			get
			{
				try
				{
					// Failures from the model cache are rethrown as SfException, carrying the
					// inner exception when one exists so the root cause is kept.
					var model = JaldaLinContext.DataModelCache.GetDataModel(this);
					return new DataModelContext()
					{
						Model = model,
						DataProviderType = DataProviderType.Salesforce
					};
				}
				catch (CPException ex)
				{
					throw new SfException(ex.Message, ex?.InnerException ?? ex);
				}
			}
		}

		public string AuthToken { get; set; }

		public string ServiceURL { get; set; }

		public bool RetrieveDeleted { get; set; }

		public override string DataSource { get; } = string.Empty;

		public override string Database { get; } = string.Empty;

		public override string ConnectionString { get; set; }
		public int BatchSize { get; set; }

		public override string ServerVersion => string.Empty;

		public override ConnectionState State => _State;

		/// <summary>
		/// Batch size used by LoadObjects when splitting names; for 250 names the batches are 100,
		/// 100 and 50.
		/// </summary>
		private const int CountLimit = 100;
		/// <summary>
		/// Key reserved for the token response in each per-connection dictionary; object keys are
		/// lowercased, so an object named Token is stored as "token" and never overwrites it.
		/// </summary>
		private const string Token = "Token";

		protected override System.Data.Common.DbProviderFactory DbProviderFactory => SfDbProviderFactory.Instance;

		public bool UseSandbox { get; set; }

		public SfConnection()
		{

		}

		/// <summary>
		/// The isolation level is ignored; every call returns a new SfTransaction bound to this
		/// connection.
		/// </summary>
		protected override System.Data.Common.DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return new SfTransaction(this);
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new SfException(Localizable.Messages.ChangeDatabaseAPIIsNotSupportedInSalesforceConnector.Text);
		}

		/// <summary>
		/// Clears only this instance's credentials; the shared cache keeps the token, so a later
		/// Open with the same connection string reuses it without a new sign-in.
		/// </summary>
		public override void Close()
		{
			SetState(ConnectionState.Closed);
			AuthToken = string.Empty;
			ServiceURL = string.Empty;
		}

		protected override System.Data.Common.DbCommand CreateDbCommand()
		{
			var command = new SfCommand();
			command.Connection = this;
			return command;
		}

		/// <summary>
		/// Posts a password-grant form and returns the raw JSON body; the password field is the
		/// password followed directly by the security token. The host is LoginUrl plus the token
		/// path when LoginUrl is set, otherwise the production or sandbox host chosen by
		/// UseSandbox, which is why UseSandbox is copied from the builder first. Any status other
		/// than 200 throws with the response body as the message.
		/// </summary>
		private async Task<string> GetAccessToken(SfConnectionStringBuilder builder)
		{
			UseSandbox = builder.UseSandbox;

			var dict = new Dictionary<string, string>();

			dict.Add("grant_type", "password");
			dict.Add("client_id", "YOUR_CLIENT_ID");
			dict.Add("client_secret", "YOUR_CLIENT_SECRET");
			dict.Add("username", builder.UserId);
			dict.Add("password", builder.Password + builder.SecurityToken); 

			HttpClient client = new HttpClient();
			var req = new FormUrlEncodedContent(dict);

			// Create a request to obtain the access token
			var httpresponse = client.PostAsync(string.IsNullOrEmpty(builder.LoginUrl) ? TokenUrl : builder.LoginUrl + "/services/oauth2/token", req).Result;
			string finalResult = await httpresponse.Content.ReadAsStringAsync();

			if (httpresponse.StatusCode != HttpStatusCode.OK)
			{
				throw new Exception(finalResult.ToString());
			}

			return finalResult;
		}

		public override  void Open()
		{
			SfConnectionStringBuilder builder = new SfConnectionStringBuilder(ConnectionString);

			// With ResetCache set, Open clears every cache and returns without changing the state,
			// so the connection stays in its previous state.
			if (builder.ResetCache)
			{
				ClearCache();
				return;
			}
			lock (_Locker)
			{
				// Only the first Open for a connection string signs in; later Opens take
				// access_token and instance_url from the cached response.
				if (!ExistInCache())
				{
					var finalResult = GetAccessToken(builder).Result;
					var jsonObj = JObject.Parse(finalResult);
					// Replaces any entry already present for this string, dropping object metadata
					// that UpdateCache stored there before a token existed.
					_sObjectCache[ConnectionString] = new Dictionary<string, JObject>();
					_sObjectCache[ConnectionString][Token] = jsonObj;
					SetAccessToken(builder, finalResult, jsonObj);
				}
				else
				{
					_sObjectCache[ConnectionString].TryGetValue(Token, out JObject jsonObj);
					// RetrieveDeleted is true only for the exact text YES; values such as yes or
					// true give false.
					SetAccessCredentials((string)jsonObj["access_token"], (string)jsonObj["instance_url"], builder.RetrieveDeleted == "YES");
				}
				
				SetState(ConnectionState.Open);
			}
		}


		/// <summary>
		/// A response without access_token becomes an SfException whose message is the response
		/// passed through SfRestHelper.FiltreJsonMessage with the characters [ ] { } and double
		/// quote.
		/// </summary>
		private void SetAccessToken(SfConnectionStringBuilder builder, string finalResult, JObject jsonObj)
		{
			string accessToken = (string)jsonObj["access_token"];
			string instanceUrl = (string)jsonObj["instance_url"];
			if (string.IsNullOrEmpty(accessToken))
			{
				throw new SfException(SfRestHelper.FiltreJsonMessage(finalResult, "[]{}\"".ToCharArray()));
			}
			SetAccessCredentials(accessToken, instanceUrl, builder.RetrieveDeleted == "YES");
		}

		private void SetAccessCredentials(string authToken, string serviceUrl, bool retrieveDeleted)
		{
			AuthToken = authToken;
			ServiceURL = serviceUrl;
			RetrieveDeleted = retrieveDeleted;
		}

		/// <summary>
		/// True only when the string has an entry and that entry holds the token; an entry created
		/// by UpdateCache alone does not count.
		/// </summary>
		private bool ExistInCache()
		{
			return _sObjectCache.ContainsKey(ConnectionString) && _sObjectCache[ConnectionString].ContainsKey(Token);
		}

		/// <summary>
		/// Clears the cached tokens and metadata.
		/// </summary>
		public static void ClearCache()
		{
			// Clears tokens and metadata for every connection string, not just this one; any
			// failure is replaced by a localized SfException that does not keep the original
			// exception.
			try
			{
				_sObjectCache.Clear();
				SalesforceDbProvider.ClearCache();
				TablesSchema.ClearCache();
			}
			catch
			{
				throw new SfException(Localizable.Messages.UnableToResetCache.Text);
			}
		}

		/// <summary>
		/// Requests a new access token and stores it in the cache.
		/// </summary>
		public void RefreshToken()
		{
			SfConnectionStringBuilder builder = new SfConnectionStringBuilder(ConnectionString);

			// Always signs in again and overwrites only the token, leaving object metadata for
			// this connection string in place.
			lock (_Locker)
			{
			if (!ExistInCache())
			{
				_sObjectCache[ConnectionString] = new Dictionary<string, JObject>();
			}

			var finalResult = GetAccessToken(builder).Result;
			var jsonObj = JObject.Parse(finalResult);

			_sObjectCache[ConnectionString][Token] = jsonObj;
			SetAccessToken(builder, finalResult, jsonObj);
			}
			// The instrumentation event is raised after the lock is released.
			if (JaldaLinContext.ConfigParameters.InstrumentationOn)
				JaldaLinContext.Host.RaiseServerEvent(new ServerEvent {Severity = ServerEventSeverity.Info,Message = Localizable.Messages.SalesforceTokenRefreshed.Text});
		}

		/// <summary>
		/// Loads the object if needed, then looks it up by lowercased name; a name absent after the
		/// load throws KeyNotFoundException here, unlike GetsObjects.
		/// </summary>
		internal JObject GetsObject(string name)
		{
			UpdateCache(new string[] { name });
			lock (_Locker)
				return _sObjectCache[ConnectionString][name.ToLower()];
		}

		/// <summary>
		/// Returns metadata in the same order as names, throwing DbProviderException at the first
		/// name missing from the cache after the load.
		/// </summary>
		internal JObject[] GetsObjects(string[] names)
		{
			UpdateCache(names);

			List<JObject> jObjects = new List<JObject>();
			lock (_Locker)
			{
				Dictionary<string, JObject> cache = _sObjectCache[ConnectionString];
				foreach (string name in names)
				{
					if (cache.TryGetValue(name.ToLower(), out JObject obj))
					{
						jObjects.Add(obj);
					}
					else
					{
						throw new DbProviderException(string.Format(Localizable.Messages.ObjectP0NotFound1.Text, name));
					}
				}
			}

			return jObjects.ToArray();
		}

		/// <summary>
		/// Splits names into batches of CountLimit and collects metadata for each batch, keeping
		/// input order.
		/// </summary>
		private JObject[] LoadObjects(string[] names)
		{
			List<JObject> jObjs = new List<JObject>();
			List<string> tableNames = new List<string>();
			foreach (string name in names)
			{
				tableNames.Add(name);

				if (tableNames.Count == CountLimit)
				{
					GetTablesMeta(tableNames.ToArray(),jObjs);
					tableNames.Clear();
				}
			}

			if (tableNames.Count > 0)
			{
				GetTablesMeta(tableNames.ToArray(),jObjs);
			}
			
			return jObjs.ToArray();
		}

		/// <summary>
		/// Fetches one object at a time, waiting for each request before starting the next, and
		/// appends each result to list.
		/// </summary>
		private void GetTablesMeta(string[] tableNames ,List<JObject> list)
		{

			foreach (string name in tableNames)
			{
				var task = Task.Run(async () => await SfRestHelperV2.GetTableMetadata(this, name));
				task.Wait();
				var jsonObj1 = task.Result;
				list.Add(jsonObj1);
			}
		}

		/// <summary>
		/// Loads only names not already cached. The load runs outside the shared lock, because a
		/// token refresh during it takes that lock on another thread.
		/// </summary>
		private void UpdateCache(string[] tableNames)
		{
			try
			{
				
				Dictionary<string, JObject> cache;
				List<string> tablesToLoad = new List<string>();
				lock (_Locker)
				{
					if (!_sObjectCache.ContainsKey(ConnectionString))
					{
						cache = _sObjectCache[ConnectionString] = new Dictionary<string, JObject>();
					}
					else
					{
						cache = _sObjectCache[ConnectionString];
					}

					// Names are tested against the keys as given and deduplicated, so a name
					// repeated in tableNames is fetched once.
					foreach (string table in tableNames)
					{
						if (!cache.ContainsKey(table) && !tablesToLoad.Contains(table))
						{
							tablesToLoad.Add(table);
						}
					}
				}

				if (tablesToLoad.Count == 0)
				{
					return;
				}

				JObject[] results = LoadObjects(tablesToLoad.ToArray());
				lock (_Locker)
				{
					// AddObjectToCache adds only keys not yet present, so an object another thread
					// stored while this one was fetching is kept as is.
					AddObjectToCache(cache, results);
				}
			}
			catch (Exception ex)
			{
				// Any failure, in the lookup or the fetch, is rethrown as DbProviderException with
				// the original kept as inner exception.
				throw new DbProviderException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Stores the new state first and raises StateChange only when it differs, so repeated
		/// Close calls raise nothing.
		/// </summary>
		protected void SetState(ConnectionState state)
		{
			ConnectionState oldState = _State;
			_State = state;
			if (state == oldState)
			{
				return;
			}
			OnStateChange(new StateChangeEventArgs(oldState, state));
		}

		/// <summary>
		/// Keys each result by its name field lowercased, e.g. Account becomes account.
		/// </summary>
		private void AddObjectToCache(Dictionary<string, JObject> cache, JObject[] results)
		{
			foreach (JObject jOject in results)
			{
				var name = jOject["name"];
				string key = name.ToString().ToLower();
				if (!cache.ContainsKey(key))
				{
					cache.Add(key, jOject);
				}
			}
		}

		/// <summary>
		/// Lists the supported collections with the number of restriction values each takes.
		/// </summary>
		public override System.Data.DataTable GetSchema()
		{
			System.Data.DataTable Schemas = new System.Data.DataTable("SCHEMAS");

			Schemas.Columns.Add("SCHEMA_COLLLECTION", typeof(string));
			Schemas.Columns.Add("RESTRICTIONS", typeof(int));

			Schemas.Rows.Add(new object[] { "DATATYPES", 0 });
			Schemas.Rows.Add(new object[] { "TABLES", 3 });
			Schemas.Rows.Add(new object[] { "COLUMNS", 3 });
			Schemas.Rows.Add(new object[] { "FOREIGNKEYS", 4 });

			return Schemas;
		}

		/// <summary>
		/// Names are matched case-insensitively; any collection other than DATATYPES and
		/// RESTRICTIONS throws.
		/// </summary>
		public override System.Data.DataTable GetSchema(string collectionName)
		{
			if (collectionName.ToUpper() == "DATATYPES")
			{
				return DataTypeSchema.GetSchema();
			}

			if (collectionName.ToUpper() == "RESTRICTIONS")
			{
				System.Data.DataTable Restrictions = new System.Data.DataTable();
				Restrictions.Columns.Add("COLLECTION_NAME");
				Restrictions.Columns.Add("RESTRICTION_NAME");

				Restrictions.Rows.Add(new object[] { "TABLES", "CATALOG" });
				Restrictions.Rows.Add(new object[] { "TABLES", "SCHEMA_NAME" });
				Restrictions.Rows.Add(new object[] { "TABLES", "TABLE_NAME" });

				Restrictions.Rows.Add(new object[] { "COLUMNS", "SCHEMA_NAME" });
				Restrictions.Rows.Add(new object[] { "COLUMNS", "TABLE_NAME" });
				Restrictions.Rows.Add(new object[] { "COLUMNS", "ColumnName" });

				Restrictions.Rows.Add(new object[] { "FOREIGNKEYS", "PARENT_SCHEMA" });
				Restrictions.Rows.Add(new object[] { "FOREIGNKEYS", "PARENT_TABLE" });
				Restrictions.Rows.Add(new object[] { "FOREIGNKEYS", "CHILD_SCHEMA" });
				Restrictions.Rows.Add(new object[] { "FOREIGNKEYS", "CHILD_TABLE" });

				return Restrictions;
			}

			throw new SfException(string.Format("Invalid or unsupported schema collection. {0}", collectionName));
		}

		/// <summary>
		/// COLUMNS reads the table name from restrictionValues[2] and FOREIGNKEYS from
		/// restrictionValues[3], so the array must be at least that long for those collections.
		/// </summary>
		public override System.Data.DataTable GetSchema(string collectionName, string[] restrictionValues)
		{
			if (collectionName.ToUpper() == "TABLES")
			{
				return TablesSchema.GetTables(this, restrictionValues);
			}

			if (collectionName.ToUpper() == "COLUMNS")
			{
				return ColumnSchema.GetColumns(this, restrictionValues[2], false, null);
			}

			if (collectionName.ToUpper() == "FOREIGNKEYS")
			{
				return ForeignKeySchema.GetForeignKeySchema(this, restrictionValues[3]);
			}

			if (collectionName.ToUpper() == "DATATYPES")
			{
				return DataTypeSchema.GetSchema();
			}

			throw new SfException(string.Format("Invalid or unsupported schema collection {0}.", collectionName));
		}

		/// <summary>
		/// A closed connection is opened on demand; states such as Connecting or Broken throw.
		/// </summary>
		internal void CheckConnectionState()
		{
			if (State == ConnectionState.Closed)
			{
				Open();
			}
			else if (State != ConnectionState.Open)
			{
				throw new SfException(Localizable.Messages.ConnectionIsNotOpen.Text);
			}
		}

		/// <summary>
		/// Disposing closes the connection, which clears credentials but not the shared cache.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}

			base.Dispose(disposing);
		}
	}
}
