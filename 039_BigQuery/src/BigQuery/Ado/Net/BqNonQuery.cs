/*
 * Runs a command's SQL through the connection's BigQuery client and reduces the outcome to an int:
 * the DML affected-row count for Execute, the total result rows for ExecuteScalar. Both first turn
 * the command's parameters into positional BigQuery parameters and map an unauthorized API error
 * to a BqException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Google;
using Google.Api.Gax;
using Google.Cloud.BigQuery.V2;
using Selmerel.Localization;

namespace BigQuery.Ado.Net
{
	public class BqNonQuery
	{
		private BqConnection Connection;

		private BqCommand Command;
		public BqNonQuery(BqConnection connection, BqCommand command)
		{
			Connection = connection;
			Command = command;
		}

		public int Execute()
		{
			try
			{
				var parameters = BuildQueryParameters();

				var queryOption = new QueryOptions
				{
					ParameterMode = BigQueryParameterMode.Positional
				};

				// ThrowOnAnyError raises job errors as exceptions; a statement without DML, such
				// as a SELECT, has no affected-row count, so 0 is returned.
				var bqResults = Connection.Client.ExecuteQuery(Command.CommandText, parameters, queryOption).ThrowOnAnyError(); 
				return (int)(bqResults.NumDmlAffectedRows.HasValue ? bqResults.NumDmlAffectedRows : 0).Value;
			}
			catch (GoogleApiException e)
			{
				if(e.HttpStatusCode == HttpStatusCode.Unauthorized)
				{
					throw new BqException(
						Localizable.Messages.BigQueryInvalidOrExpiredCred.Text, e);
				}

				// Other API errors surface the first reported error message.
				if (e.Error.Errors.Count > 0)
				{
					throw new BqException(e.Error.Errors[0].Message, e);
				}
				
				throw e;
			}
		}

		public int ExecuteScalar()
		{
	        try
	        {
		        var parameters = BuildQueryParameters();
		       
		        // Returns the row count of the result, not its first value.
		        return (int)Connection.Client.ExecuteQuery(Command.CommandText, parameters).ThrowOnAnyError().TotalRows;
			}
	        catch(GoogleApiException e)
	        {
				if(e.HttpStatusCode == HttpStatusCode.Unauthorized)
				{
					throw new BqException(
						Localizable.Messages.BigQueryInvalidOrExpiredCred.Text, e);
				}

				throw e;
	        }
		}
		
		private List<BigQueryParameter> BuildQueryParameters()
		{
			if(Command.Parameters == null || Command.Parameters.Count < 1)
			{
				// With no parameters, null is passed on instead of an empty list.
				return null;
			}

			var parameters = new List<BigQueryParameter>();

			// Each parameter must be a BqParameter; any other DbParameter type fails the cast.
			foreach(BqParameter param in Command.Parameters)
			{
				parameters.Add(new BigQueryParameter(null, null, ProcessParameter(param.Value, param.BqDbType)));
			}

			return parameters;
		}

		private object ProcessParameter(object value, BigQueryDbType dbType)
		{
			if (value == DBNull.Value)
			{
				return null;
			}

			if (dbType == BigQueryDbType.Timestamp)
			{
						
				// Timestamp values must be DateTime; they are converted to UTC and sent as text
				// with milliseconds and a trailing Z, so local 14:30:05.5 at UTC+2 becomes
				// 12:30:05.500Z.
				var dateTime = (DateTime) value;
				dateTime = dateTime.ToUniversalTime();
				return dateTime.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'");
			}
			return value;
		}
	}
}
