/*
 * Maps typed BigQuery connection settings onto the key/value pairs of a connection string, so
 * BqConnection can parse one string and read project, dataset, authentication and token values by
 * name. Each property reads and writes a fixed key through GetString and SetString, and
 * BqConnection writes refreshed tokens and expiry back through these setters.
 */
using System;
using System.Data.Common;

namespace BigQuery.Ado.Net
{
	public class BqConnectionStringBuilder : DbConnectionStringBuilder
	{
		private const string _ProjectIdProp = "ProjectId";
		private const string _AccessTokenProp = "AccessToken";
		private const string _RefreshTokenProp = "RefreshToken";
		private const string _FilePathProp = "FilePath";
		private const string _AuthMethod = "AuthMethod";
		private const string _ServiceJsonCredentials = "ServiceJson";
		private const string _ClientIdProp = "ClientId";
		private const string _ClientSecretProp = "ClientSecret";
		private const string _DatasetIdProp = "DatasetId";
		/// <summary>
		/// The key differs from the property name TokenExpire; BqConnection stores the expiry as
		/// DateTime ticks in decimal text and reads it back with long.Parse.
		/// </summary>
		private const string _TimeToExpire = "TokenExpiry";
		public BqConnectionStringBuilder()
		{
		}

		/// <summary>
		/// Assigning ConnectionString parses the text into keys, so the properties can be read
		/// straight away.
		/// </summary>
		public BqConnectionStringBuilder(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public string ProjectId
		{
			get { return GetString(_ProjectIdProp); }
			set { SetString(_ProjectIdProp, value); }
		}

		public string TokenExpire
		{
			get { return GetString(_TimeToExpire); }
			set { SetString(_TimeToExpire, value); }
		}

		public string DatasetId
		{
			get { return GetString(_DatasetIdProp); }
			set { SetString(_DatasetIdProp, value); }
		}

		public string ClientId
		{
			get { return GetString(_ClientIdProp); }
			set { SetString(_ClientIdProp, value); }
		}

		public string ClientSecret
		{
			get { return GetString(_ClientSecretProp); }
			set { SetString(_ClientSecretProp, value); }
		}
		public string ServiceJsonCredentials
		{
			get { return GetString(_ServiceJsonCredentials); }
			set { SetString(_ServiceJsonCredentials, value); }
		}


		public string AuthenticationMethod
		{
			get { return GetString(_AuthMethod); }
			set { SetString(_AuthMethod, value); }
		}

		public string AccessToken
		{
			get { return GetString(_AccessTokenProp); }
			set { SetString(_AccessTokenProp, value); }
		}

		public string RefreshToken
		{
			get { return GetString(_RefreshTokenProp); }
			set { SetString(_RefreshTokenProp, value); }
		}

		public string FilePath
		{
			get { return GetString(_FilePathProp); }
			set { SetString(_FilePathProp, value); }
		}
		
		/// <summary>
		/// Callers always pass a non-empty key constant, so the value is stored through
		/// Convert.ToString, and a null value is stored as an empty string instead of removing the
		/// key.
		/// </summary>
		private void SetString(string propName, object value)
		{
			if (!string.IsNullOrEmpty(propName))
			{
				this[propName] = Convert.ToString(value);
				return;
			}
			this[propName] = String.Empty;
		}

		/// <summary>
		/// A missing key yields an empty string, not null, so callers test it with
		/// string.IsNullOrEmpty.
		/// </summary>
		public string GetString(string propName)
		{
			if (ContainsKey(propName))
			{
				return Convert.ToString(this[propName]);
			}

			return String.Empty;
		}
	}
}
