using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Selmerel.Core;
using Selmerel.Localization;
using Google;
using Google.Api.Gax;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Bigquery.v2;
using Google.Apis.Bigquery.v2.Data;
using Google.Cloud.BigQuery.V2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Task = System.Threading.Tasks.Task;
using Timer = System.Timers.Timer;

namespace BigQuery.Ado.Net
{
	/// <summary>
	/// Connection that builds a BigQuery client from the connection string on Open. Close only
	/// changes the state and releases nothing.
	/// </summary>
	public class BqConnection : DbConnection
	{
		private readonly static object _Locker = new object();
		private ConnectionState _State;

		/// <summary>
		/// Static, so any contents would be shared by every connection in the process.
		/// </summary>
		private readonly static Dictionary<string, Dictionary<string, JObject>> _bObjectCache = 
			new Dictionary<string, Dictionary<string, JObject>>();
		

        #region Overrides

        /// <summary>
        /// Gets or sets the string used to open the connection.
        /// </summary>
        public override string ConnectionString { get; set; }

		public String Dataset { get; set; }

		public BigQueryClient Client { get; set; }

		/// <summary>
		/// Gets the version of the database server to which the client is connected. Returns String.Empty.
		/// </summary>
		public override string ServerVersion { get { return String.Empty; } }

		/// <summary>
		/// Gets the state of the connection.
		/// </summary>
		public override ConnectionState State { get { return _State; } }

		/// <summary>
		/// Gets the name of the current database after a connection is opened.
		/// </summary>
		public override string Database { get; } = String.Empty;
		/// <summary>
		/// Gets the name of the database server to which the connection object points.
		/// </summary>
		public override string DataSource { get; } = String.Empty;

        /// <summary>
        /// Changes the current database for an open System.Data.Common.DbConnection.
        /// </summary>
        /// <exception cref="NotSupportedException"></exception>
        public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Closes the connection to the database.
		/// </summary>
		public override void Close()
		{
			SetState(ConnectionState.Closed);
		}

		/// <summary>
		/// Opens a connection to a database with the property settings specified by the  System.Data.Common.DbConnection.ConnectionString.
		/// </summary>
		public override void Open()
		{
			// The builder is parsed again on every Open. Tokens refreshed here go into this
			// builder only and are not written back to ConnectionString.
			BqConnectionStringBuilder builder = new BqConnectionStringBuilder(ConnectionString);

			// One static lock serializes credential creation and client setup across all
			// connections.
			lock (_Locker)
			{
				GoogleCredential credential = GetGoogleCredential(builder);

				Client = BigQueryClient.Create(builder.ProjectId, credential);

				SetState(ConnectionState.Open);
			}
		}

		/// <summary>
		/// Returns the schema for a specific collection of the schema for the underlying database.
		/// </summary>
		/// <param name="collectionName">The name of the collection.</param>
		/// <param name="restrictionValues">A combination of names and parameters,
		///                                 which are applied to the schema collection
		///                                 based on the underlying provider. For example,
		///                                 to list columns, the user can restrict to the fields owner,
		///                                 name of table, and name of the column.</param>
		public override DataTable GetSchema(string collectionName, string[] restrictionValues)
		{
			// Names are matched case-insensitively, so "tables" and "Tables" behave the same.
			if (collectionName.ToUpper() == "TABLES")
			{
				return TablesSchema.GetTables(this, restrictionValues);
			}

			if (collectionName.ToUpper() == "COLUMNS")
			{
				return ColumnSchema.GetColumns(this, restrictionValues, false, null);
			}

			throw new BqException($"Invalid or unsupported schema collection {collectionName}.");
		}

		public override DataTable GetSchema(string schemaName)
		{
			var dataTable = new DataTable();
			switch (schemaName.ToUpper())
			{

				// Any other name throws. "DATATYPES" returns an empty table with no columns.
				case "DATABASES":
					dataTable = GetDatasets();
					break;
				case "DATATYPES":
					break;
				default:
					throw new DbProviderException(
						string.Format(Localizable.Messages.SchemaTypeP0NotSupported.Text, schemaName));
			}
			return dataTable;
		}

		#endregion Overrides

		#region Data retrieval methods

		private DataTable GetDatasets()
		{

			try
			{
				var dt = new DataTable();

				// When Open has not run, Client is null, and the ToList below then throws a
				// NullReferenceException that is not caught here.
				var datasets = Client?.ListDatasets();

				dt.TableName = "DATABASES";
				dt.Columns.Add("DATABASE_NAME");

				foreach (var dataset in datasets.ToList().Select(obj => obj.Reference.DatasetId))
				{
					dt.Rows.Add(dataset);
				}

				return dt;
			}
			catch (GoogleApiException e)
			{
				// 401 is turned into the localized expired-credential message. Every other API
				// error is rethrown.
				if (e.HttpStatusCode == HttpStatusCode.Unauthorized)
				{
					throw new DbProviderException(Localizable.Messages.BigQueryInvalidOrExpiredCred.Text, e);
				}
				throw e;
			}
		}

		#endregion Data Retrieval Methods

		#region GoogleClient

		private GoogleCredential GetGoogleCredential(BqConnectionStringBuilder builder)
		{
			try
			{
				// An unmatched description throws (caught below as BqException); GoogleDefault uses the
				// application default credentials.
				var authenticationMethod = (AuthenticationMethod)EnumExtensions.GetValueForDescription(AuthenticationMethod.GoogleDefault, builder.AuthenticationMethod);
				var credential = GoogleCredential.FromAccessToken(string.Empty);
				
				switch (authenticationMethod)
				{
					case AuthenticationMethod.OAuth2Credentials:
						RefreshCredentials(builder);
						credential = GoogleCredential.FromAccessToken(builder.AccessToken);
						break;
					case AuthenticationMethod.ServiceAccountJSON:
						credential = GoogleCredential.FromJson(builder.ServiceJsonCredentials);
						break;
					case AuthenticationMethod.OAuth2ClientCredentials:
						RefreshCredentials(builder);
                        credential = GoogleCredential.FromAccessToken(builder.AccessToken);
                        break;
					case AuthenticationMethod.GoogleDefault:
						credential = GoogleCredential.GetApplicationDefault();
						break;
				}
				
				return credential;
			}
			catch (TokenResponseException e)
			{
				throw new BqException(
					Localizable.Messages.BigQueryInvalidAuthCred.Text + ": " + e.Error.ErrorDescription, e);
			}
			catch (Exception e)
			{
				throw new BqException(
					Localizable.Messages.BigQueryInvalidAuthCred.Text, e);
			}
		}

		/// <summary>
		/// TokenExpire holds UTC ticks as a string. A missing value counts as the minimum date, so
		/// the token is reported as expired.
		/// </summary>
		public bool IsTokenExpired()
		{
			var builder = new BqConnectionStringBuilder(ConnectionString);
			var tokenTime = DateTime.MinValue;
			if (!string.IsNullOrEmpty(builder.TokenExpire))
			{
				 // A non-numeric value throws a FormatException here.
				 tokenTime = new DateTime(long.Parse(builder.TokenExpire));
			}
			
			return tokenTime < DateTime.UtcNow;
		}

		private void RefreshCredentials(BqConnectionStringBuilder builder)
		{
			// A refresh token request is sent only when the stored expiry has passed. Otherwise
			// the stored access token is used as it is.
			if (IsTokenExpired())
			{
                IEnumerable<string> scopes = new List<string>() { BigqueryService.Scope.Bigquery };

                var initializer = new GoogleAuthorizationCodeFlow.Initializer
                {
                    ClientSecrets = new ClientSecrets
					{
						ClientId = builder.ClientId,
						ClientSecret = builder.ClientSecret
					},	
					Scopes = scopes
                };

                var flow = new GoogleAuthorizationCodeFlow(initializer);

                var token = new TokenResponse
                {
                    AccessToken = builder.AccessToken,
                    RefreshToken = builder.RefreshToken
                };

                var credential = new UserCredential(flow, Environment.UserName, token);

                // Blocks on the async refresh call. Token endpoint failures throw
                // TokenResponseException, which GetGoogleCredential catches.
                var result = credential.RefreshTokenAsync(CancellationToken.None).GetAwaiter().GetResult();
				if (result)
				{
					builder.AccessToken = credential.Token.AccessToken;
					builder.RefreshToken = credential.Token.RefreshToken;
                    // Expiry is the issue time plus the lifetime, stored as ticks. For example, a
                    // token issued at 10:00 UTC with 3600 seconds expires at 11:00 UTC.
                    builder.TokenExpire = credential.Token.IssuedUtc.AddSeconds((double)credential.Token.ExpiresInSeconds).Ticks.ToString();
                }
			}
		}


		#endregion GoogleClient

		#region Overrides

		/// <summary>
		/// Starts a database transaction.
		/// </summary>
		/// <param name="isolationLevel">Specifies the isolation level for the transaction.</param>
		/// <exception cref="NotSupportedException"></exception>
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Creates and returns a System.Data.Common.DbCommand object associated with the current connection.
		/// </summary>
		protected override DbCommand CreateDbCommand()
		{
			return new BqCommand { Connection = this };
		}

		/// <summary>
		/// The state is always set, but StateChange fires only when it actually changes, so a
		/// repeated Close raises no event.
		/// </summary>
		protected void SetState(ConnectionState state)
		{
            ConnectionState CurrentState = this._State;
            this._State = state;
			if (state == CurrentState)
			{
				return;
			}

            OnStateChange(new StateChangeEventArgs(CurrentState, state));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
			base.Dispose(disposing);
		}

		#endregion Overrides

	}
}
