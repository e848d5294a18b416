using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Net;
using Selmerel.Core;
using Selmerel.Localization;
using Google;
using Google.Api.Gax;
using Google.Apis.Bigquery.v2;
using Google.Apis.Bigquery.v2.Data;
using Google.Cloud.BigQuery.V2;
using Newtonsoft.Json;

namespace BigQuery.Ado.Net
{
	/// <summary>
	/// Forward-only reader over a single query result. Every column is reported as a string, and
	/// column names have the form table.`field`.
	/// </summary>
	public class BqDataReader : DbDataReader
	{
		private readonly BqConnection _Connection;
		internal BqCommand Command;
		private IEnumerator<BigQueryRow> Results;
		private BigQueryResults _ResultRows;
		private readonly object[] _Values;

		private string _SourceTable;
		
		private readonly Dictionary<string, int> _PathHash = new Dictionary<string, int>();
		private bool _Eof;
		private bool _IsClosed;
		private readonly List<string> _PathList = new List<string>();

		private long _CurrentRecordIndex = -1;

		public BqDataReader(BqConnection connection, string queryText, BqCommand command)
		{
			Command = command;
			ReadTable(connection, queryText);
			// Sized after ReadTable fills the path map, so there is one slot for each top-level
			// schema field.
			_Values = new object[_PathHash.Count];
		}

		private void ReadTable(BqConnection connection, string queryText)
		{
			try
			{
				// Results are kept nested rather than flattened. Parameters are bound by position,
				// in collection order.
				var queryOption = new QueryOptions()
				{
					FlattenResults = false,
					AllowLargeResults = true,
					ParameterMode = BigQueryParameterMode.Positional
				};

				var queryParameters = ProcessParameters(queryText);

				var results = connection.Client.ExecuteQuery(queryText, queryParameters, queryOption);	

				ParseQuery(queryText, results.Schema);

				_ResultRows = results;

				Results = results.GetEnumerator();
			}
			catch (GoogleApiException e)
			{
				if (e.HttpStatusCode == HttpStatusCode.Unauthorized)
				{
					throw new BqException(
						Localizable.Messages.BigQueryInvalidOrExpiredCred.Text, e);
				}

				if (e.Error.Errors.Count > 0)
				{
					throw new BqException(e.Error.Errors[0].Message, e);
				}
				
				throw e;
			}
		}

		private List<BigQueryParameter> ProcessParameters(string queryText)
		{
			var bigQueryParameters = new List<BigQueryParameter>();
			foreach (DbParameter parameter in Command.Parameters)
			{
				// Each parameter is unnamed and untyped, and its value is passed without the
				// Timestamp conversion that BqNonQuery applies.
				bigQueryParameters.Add(new BigQueryParameter(null, null, parameter.Value));
			}

			return bigQueryParameters;
		}

		/// <summary>
		/// Takes the first token after the first FROM, compared case-insensitively, as the source
		/// table prefix for every column name. A "*" token anywhere before it marks the query as
		/// custom.
		/// </summary>
		private void ParseQuery(string queryText, TableSchema schema)
		{
			bool isCustomQuery = false;
			
			var charseparators = new char[] {',', ' ', '\t', '\n'};
			var tokens = queryText?.Split(charseparators, StringSplitOptions.RemoveEmptyEntries);
			tokens = RemoveEmptyTokens(tokens);

			_SourceTable = string.Empty;

			for (var i = 0; i < tokens.Length; i++)
			{
				if (tokens[i] == "*")
				{
					isCustomQuery = true;
				}
				
				if (tokens[i].ToUpper() == "FROM")
				{
					// tokens.Length is never less than i here, so a trailing FROM reaches tokens[i
					// + 1] and throws an IndexOutOfRangeException.
					if (tokens.Length < i)
						break;
                    _SourceTable = tokens[i + 1];
                    break;
				}
			}
			
			AddFields(schema, isCustomQuery);
		}
		
		private void AddFields( TableSchema schema, bool isCustomQuery)
		{
			foreach (var field in schema.Fields)
			{
				if (isCustomQuery)
				{
					// Star queries reject RECORD and REPEATED columns because nested values cannot
					// be mapped to flat ordinals.
					if (field.Fields?.Count > 0 || field.Mode.Equals("REPEATED"))
					{
						throw new BqException(
							Localizable.Messages.HierarchicalLayoutNotSupported.Text);
					}			
				}	

				var path = _SourceTable + ".`" + field.Name + "`";
				
				_PathList.Add(path);
				// Keys are stored in upper case for case-insensitive lookup. Two fields with the
				// same name would make Add throw.
				_PathHash.Add(path.ToUpper(), _PathList.Count - 1);
			}
		
		}
		
		private string[] RemoveEmptyTokens(string[] tokens)
		{
			var retVal = new List<string>(tokens.Length);

			foreach (var token in tokens)
			{
				if (!string.IsNullOrWhiteSpace(token))
				{
					retVal.Add(token.Trim());
				}
			}

			return retVal.ToArray();
		}

		/// <summary>
		/// Gets the value of the specified column as an instance of System.Object.
		/// </summary>
		public override object this[int ordinal] { get { return GetValue(ordinal); } }

		/// <summary>
		/// Gets the value of the specified column as an instance of System.Object.
		/// </summary>
		public override object this[string name] 
		{ 
			get
			{
				// The name gets the same table prefix as in AddFields. For example, with source
				// table t, "id" is looked up as T.`ID`.
				var ordinal = GetOrdinal(_SourceTable + ".`" + name + "`");
				return GetValue(ordinal);
			}
		}
		
		/// <summary>
		/// Gets a value indicating the depth of nesting for the current row.
		/// </summary>
		public override int Depth { get { throw new NotSupportedException(); } }

		/// <summary>
		/// Gets the number of columns in the current row.
		/// </summary>
		public override int FieldCount { get { return _ResultRows == null || _PathHash.Count <= 0 ? 0 : _PathHash.Count; } }

		/// <summary>
		/// Gets a value that indicates whether this System.Data.Common.DbDataReader contains one or more rows.
		/// </summary>
		public override bool HasRows { get { return _ResultRows?.TotalRows > 0; } }

		/// <summary>
		/// Gets a value indicating whether the data reader is closed.
		/// </summary>
		public override bool IsClosed { get { return _IsClosed; } }

		/// <summary>
		/// Gets the number of rows changed, inserted, or deleted by execution of the SQL statement.
		/// </summary>
		public override int RecordsAffected { get { throw new NotSupportedException(); } }

		/// <summary>
		/// Gets the value of the specified column as a Boolean.
		/// </summary>
		public override bool GetBoolean(int ordinal) { return (Boolean)GetValue(ordinal, typeof(Boolean)); }

		private object GetValue(int ordinal, Type type)
		{
			CheckReaderState();
			var columnValue = _Values?[ordinal];
			// Null or empty values are returned as they are, so typed getters on a null value fail
			// at the unboxing cast.
			return string.IsNullOrEmpty(columnValue?.ToString()) ? columnValue : Convert.ChangeType(columnValue, type);
		}

		/// <summary>
		/// Gets the 8-bit unsigned integer value of the specified column.
		/// </summary>
		public override byte GetByte(int ordinal) { return (byte)GetValue(ordinal); }

		/// <summary>
		/// Reads a stream of bytes from the specified column, starting at location indicated by dataOffset,
		/// into the buffer, starting at the location indicated by bufferOffset.
		/// </summary>
		/// <returns>The actual number of bytes read.</returns>
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			var value = (byte[])GetValue(ordinal);
			// Both the byte and char copies are capped by the remaining length and the requested
			// length. For example, a length of 10 at offset 4 with a request of 100 copies 6
			// items.
			var bytesToCopy = Math.Min(value.Length - dataOffset, length);

			bytesToCopy = Math.Max(0, bytesToCopy);

			for (var i = 0; i < bytesToCopy; i++)
			{
				buffer[bufferOffset + i] = value[i + dataOffset];
			}

			return bytesToCopy;
		}

		/// <summary>
		/// Gets the character value of the specified column.
		/// </summary>
		public override char GetChar(int ordinal) { return (char)GetValue(ordinal); }

		/// <summary>
		/// Reads a stream of characters from the specified column, starting at location indicated by dataOffset,
		/// into the buffer, starting at the location indicated by bufferOffset.
		/// </summary>
		/// <returns>The actual number of characters read.</returns>
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			var value = (char[])GetValue(ordinal);
			var bytesToCopy = Math.Min(value.Length - dataOffset, length);

			bytesToCopy = Math.Max(0, bytesToCopy);

			for (var i = 0; i < bytesToCopy; i++)
			{
				buffer[bufferOffset + i] = value[i + dataOffset];
			}

			return bytesToCopy;
		}

		/// <summary>
		/// Gets the name of the source data type.
		/// </summary>
		public override string GetDataTypeName(int ordinal) { return "String"; }

		/// <summary>
		/// Gets the date and time data value of the specified field.
		/// </summary>
		public override DateTime GetDateTime(int ordinal) { return (DateTime)GetValue(ordinal, typeof(DateTime)); }

		/// <summary>
		/// Gets the fixed-position numeric value of the specified field.
		/// </summary>
		public override decimal GetDecimal(int ordinal) { return (decimal)(GetValue(ordinal, typeof(decimal))); }

		/// <summary>
		/// Gets the double-precision floating point number of the specified field.
		/// </summary>
		public override double GetDouble(int ordinal) { return (double)GetValue(ordinal, typeof(double)); }

		/// <summary>
		/// Enumeration is not supported; returns null.
		/// </summary>
		public override IEnumerator GetEnumerator() { return null; }

		/// <summary>
		/// Gets the System.Type information corresponding to the type of System.Object
		/// </summary>
		public override Type GetFieldType(int ordinal) { return typeof(string); }

		/// <summary>
		/// Gets the single-precision floating point number of the specified field.
		/// </summary>
		public override float GetFloat(int ordinal) { return (float)GetValue(ordinal, typeof(float)); }

		/// <summary>
		/// Returns the GUID value of the specified field.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal, typeof(Guid)); }

		/// <summary>
		/// Gets the 16-bit signed integer value of the specified field.
		/// </summary>
		public override short GetInt16(int ordinal) { return (short)GetValue(ordinal, typeof(short)); }

		/// <summary>
		/// Gets the 32-bit signed integer value of the specified field.
		/// </summary>
		public override int GetInt32(int ordinal) { return (int)GetValue(ordinal, typeof(Int32)); }

		/// <summary>
		/// Gets the 64-bit signed integer value of the specified field.
		/// </summary>
		public override long GetInt64(int ordinal) { return (long)GetValue(ordinal, typeof(Int64)); }
		/// <summary>
		/// Gets the name for the field to find.
		/// </summary>
		public override string GetName(int ordinal) { return (_PathList is {Count: > 0} && ordinal < _PathList.Count) ? _PathList[ordinal] : null; }

		/// <summary>
		/// Returns -1 for an unknown name, and GetValue maps -1 to null.
		/// </summary>
		public override int GetOrdinal(string name) { return _PathHash.ContainsKey(name.ToUpper()) ? _PathHash[name.ToUpper()] : -1; }

		/// <summary>
		/// Gets the string value of the specified field.
		/// </summary>
		public override string GetString(int ordinal) { return GetValue(ordinal, typeof(string))?.ToString(); }

		public override object GetValue(int ordinal)
		{
			if (ordinal == -1)
			{
				return null;
			}
			var columnValue = _Values[ordinal];
			// An empty string is returned as null. DBNull is never produced, so IsDBNull treats null
			// as a null value.
			return columnValue?.ToString() is not {Length: 0} ? columnValue : null;
		}

		public override int GetValues(object[] values)
		{
			if (_Values == null)
				return 0;

			_Values.CopyTo(values, 0);
			return _Values.Length;
		}

		public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is null or DBNull; }

		public override DataTable GetSchemaTable()
		{
			var schemaTable = new DataTable("Schema");

			schemaTable.Columns.Add("ColumnName", typeof(string));
			schemaTable.Columns.Add("ColumnSize", typeof(object));

			foreach (var value in _ResultRows.Schema.Fields)
			{
				schemaTable.Rows.Add(value.Name, value.MaxLength);
			}

			return schemaTable;
		}

		public override bool NextResult() { return false; }

		public override bool Read()
		{
			if (_Eof)
				return false;

			CheckReaderState();

			_CurrentRecordIndex++;

			// Stops once the index reaches TotalRows. Zero rows sets end-of-file on the first
			// call.
			if (_ResultRows.TotalRows != 0
			    && _CurrentRecordIndex < Convert.ToInt64(_ResultRows.TotalRows))
			{
				ReadValues();
				return true;
			}

			_Eof = true;
			return false;
		}

		private void ReadValues()
		{
			if (Results.MoveNext())
			{
				var row = Results.Current;

				if (row == null)
				{
					return;
				}
				for (int i = 0; i < row.Schema.Fields.Count; i++)
				{
					// An empty array clears the slot to null.
					if (row[i] is Array array)
					{
						_Values[i] = array.Length > 0 ? array : null;
					}
					else
					{
						var value = row[i];
						
						if (value != null)
						{
							if (row.Schema.Fields[i].Type == "TIMESTAMP" && 
							    value.GetType() != typeof(DateTime))
							{
								// A TIMESTAMP column that is not a DateTime is parsed as Unix
								// seconds. The fraction is dropped, and the result is stored as a
								// string.
								value = UnixTimeStampToDateTime(double.Parse(value?.ToString())).ToString();
							}
							else if (row.Schema.Fields[i].Type == "BIGNUMERIC")
							{
								value = Double.Parse(value?.ToString(), CultureInfo.InvariantCulture);
							}
						}
						
						_Values[i] = value;
					}
				}
			}
		}

		private static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
		{
			// The result has Unspecified kind but holds UTC time. For example, 0 becomes
			// 1970-01-01 00:00.
			return DateTimeOffset.FromUnixTimeSeconds((long)unixTimeStamp).DateTime;
		}
		
		public override void Close()
		{
			_IsClosed = true;
		}

		private void CheckReaderState()
		{
			if (_IsClosed)
			{
				throw new BqException(Localizable.Messages.CallToAClosedReader.Text);
			}

			if (Command is {Cancelled: true})
			{
				throw new BqException(Localizable.Messages.CommandWasCancelled.Text);
			}
		}
	}
}
