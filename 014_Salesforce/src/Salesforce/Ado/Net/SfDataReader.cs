using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Xml;


namespace Salesforce.Ado.Net
{
	/// <summary>
	/// Forward-only reader over query results that fetches further pages from the next records URL
	/// as rows run out. All values are held as strings.
	/// </summary>
	public class SfDataReader : DbDataReader
	{
		private readonly SfConnection _Connection;
		private readonly Dictionary<string, int> _PathHash=new Dictionary<string, int>();
		private readonly List<string> _PathList =new List<string>();
		private readonly string[] _Values;
		/// <summary>
		/// -1 means no row has been read yet; Read advances it before the first access.
		/// </summary>
		private int _CurrentRecordIndex = -1;
        private bool _Eof;
		private bool _IsClosed;
		private DataTable _RestResult;
		private string _SourceTable;
		internal SfCommand Command;
		/// <summary>
		/// Holds the URL of the next result page; empty once the service reports no further pages.
		/// </summary>
		public string nextrecordurl = string.Empty;

		public SfDataReader()
		{

		}

		/// <summary>
		/// Columns come from parsing the query text, not from the result, so _Values has one slot
		/// per selected token.
		/// </summary>
		internal SfDataReader(SfConnection connection, string queryText)
		{
			try
			{
				//Check the state of connection, if its not open then open it
				connection.CheckConnectionState();
				_Connection = connection;

				// The first page is fetched before the query is parsed, so a rejected query fails
				// without building columns.
				_RestResult = QueryRest(connection,queryText,connection.RetrieveDeleted);

				ParseQuery(queryText);

				_Values = new string[_PathHash.Count];

				_CurrentRecordIndex = -1;
				_Eof = false;
			}
			catch (Exception ex)
			{
				// Reports the inner message when there is one, since the outer one is often only
				// an aggregate wrapper from Result.
				throw new SfException(ex.InnerException?.Message ?? ex.Message, ex?.InnerException ?? ex);
			}
		}

		/// <summary>
		/// Executes the query against the service and returns the first chunk of records
		/// </summary>
		/// <param name="connection">SfConnection</param>
		/// <param name="queryText">query string to be executed. should not be null or empty</param>
		/// <returns>A DataTable holding the query's resulting records/rows</returns>
		public DataTable QueryRest(SfConnection connection, string queryText, bool retrieveDeleted)
		{
			// Blocks on the task with Result; the last argument marks this as the initial query
			// rather than a next-page fetch.
			var task = SfRestHelperV2.SendQuery(connection, queryText, retrieveDeleted, false);

			nextrecordurl = task.Result.nextrecordsurl;
			return task.Result.records;
		}
        public override int Depth => 0;

        /// <summary>
        /// Gets the number of columns in the current row.
        /// </summary>
        /// <remarks>
        /// The <see cref="FieldCount"/> property may have a value of zero if the query won't return a value for a column.
        /// </remarks>
        public override int FieldCount => _RestResult == null ? 0 : _PathHash.Count;

        /// <summary>
        /// Gets a value that indicates whether this <see cref="SfDataReader"/> contains one or more rows.
        /// </summary>
        /// <remarks>
        /// The <see cref="HasRows"/> property enables you to determine whether or not the query returned any records without
        /// having to invoke the <see cref="Read"/> method.
        /// </remarks>
        public override bool HasRows => _RestResult != null && _RestResult.Rows.Count > 0;

        /// <summary>
        /// Gets a value indicating whether the <see cref="SfDataReader"/> is closed.
        /// </summary>
        public override bool IsClosed => _IsClosed;

        /// <summary>
        /// Always returns -1.
        /// </summary>
        public override int RecordsAffected => -1;

        /// <summary>
        /// Indexer. Gets value of the column by name.
        /// </summary>
        /// <remarks>The name search is case insensitive</remarks>
        /// <value>Column or pseudo-column name</value>
        public override object this[string name]
        {
            get
            {
                int ordinal = GetOrdinal(name);
                return GetValue(ordinal);
            }
        }

        /// <summary>
        /// Indexer. Gets value of the column by ordinal position.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <value>Zero-based ordinal positon of the value in the tuple.</value>
        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        /// <summary>
        /// From the query text, determine the simple aliases of the result values.
        /// </summary>
        /// <param name="queryText">Query string that will be executed</param>
        private void ParseQuery(string queryText)
        {
            int samePseudoColumns = 0;
            string[] tokens = queryText.Split(new[] { ',', ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            tokens = RemoveEmptyTokens(tokens);

            _SourceTable = string.Empty;
            //get source table name first
            for (int idx = 0; idx < tokens.Length; idx++)
            {
                if (tokens[idx].ToUpper() == "FROM")
                {
                    // This never holds inside the loop, so a trailing FROM with nothing after it
                    // throws IndexOutOfRangeException.
                    if (tokens.Length < idx)
                    {
                        break;
                    }

                    _SourceTable = tokens[idx + 1];
                    break;
                }
            }

            for (int idx = 0; idx < tokens.Length; idx++)
            {
                string token = tokens[idx];

                if (token.ToUpper() == "SELECT")
                {
                    continue;
                }

                if (token.ToUpper() == "FROM")
                {
                    break;
                }

                //we remove the source table name from the field name
                string fieldToken = RemoveSourceTable(token);

                // Aggregate calls get expr0, expr1 and so on in order; for example COUNT(Id),
                // MAX(Amount) become expr0 and expr1.
                if (fieldToken.Contains('(') && fieldToken.Contains(')'))
                {
                    fieldToken = $"expr{samePseudoColumns++}";
                }
                
                _PathList.Add(fieldToken);
                // Keys are uppercased for case-insensitive lookup; a field selected twice throws
                // ArgumentException on the second add.
                _PathHash.Add(fieldToken.ToUpper(), _PathList.Count - 1);
            }
        }

        private string[] RemoveEmptyTokens(string[] tokens)
        {
            List<string> list = new List<string>(tokens.Length);

            foreach (string t in tokens)
            {
                if (!string.IsNullOrWhiteSpace(t))
                {
                    list.Add(t.Trim());
                }
            }


            return list.ToArray();
        }

        /// <summary>
        /// Strips a leading prefix only when it matches the source table, so Account.Name in a
        /// query from Account becomes Name while Owner.Name stays whole.
        /// </summary>
        private string RemoveSourceTable(string token)
        {
            int pos = token.IndexOf('.');

            if (pos < 0)
            {
                return token;
            }

            string stable = token.Substring(0, pos);

            //For a reference field, we select using the reference name, eg. Owner.Name
            //so we must we use full name for such field
            if (JaldaLinContext.CaseInsensitiveComparer.Compare(stable, _SourceTable) == 0)
            {
                return token.Substring(pos + 1);
            }

            return token;
        }

        /// <summary>
        /// Advances the reader to the next record.
        /// </summary>
        /// <returns>True if read was succcessful; False otherwise.</returns>
        public override bool Read()
        {
            if (_Eof)
            {
                return false;
            }

            // Checked after the end-of-data test so reading past the end of a closed reader
            // returns false instead of throwing.
            CheckReaderState();

            _CurrentRecordIndex++;

            if (_RestResult.Rows.Count != 0 && _CurrentRecordIndex < _RestResult.Rows.Count)
            {
                ReadValues();
                return true;
            }

			// Fetches the next page only once the current one is used up; the new page replaces
			// the previous rows.
			if (_CurrentRecordIndex >= _RestResult.Rows.Count && !string.IsNullOrEmpty(nextrecordurl))
			{
				var task = SfRestHelperV2.SendQuery(_Connection, nextrecordurl, _Connection.RetrieveDeleted, true);
				nextrecordurl = task.Result.nextrecordsurl;
				_RestResult = task.Result.records;

				// An empty next page ends reading even if it still returned a further URL.
				if (_RestResult.Rows.Count>0)
				{
					_CurrentRecordIndex=0;
					ReadValues();
					return true;
				}
			}

			_Eof = true;
            return false;

		}

        /// <summary>
        /// Values from the previous row stay in _Values for columns this row lacks, since slots are
        /// only overwritten.
        /// </summary>
        private void ReadValues()
        {
            var row = _RestResult.Rows[_CurrentRecordIndex];

            if (row == null)
            {
                return;
            }

            int i =0;
			foreach (DataColumn column in _RestResult.Columns)
            {
				// A DBNull cell becomes an empty string here, which GetValue later reports as
				// null.
				ReadValues(column.ColumnName, (row[column.ColumnName]).ToString(),i);
				i++;
            }
        }

        /// <summary>
        /// Result columns that do not match a parsed field name are ignored.
        /// </summary>
        private void ReadValues(string elementName, string elementValue,int i)
		{
			string key = elementName;
			if (_PathHash.TryGetValue(key.ToUpper(), out int ordinal))
			{
				// if value is found, store it
				_Values[ordinal] = elementValue;
			}
		}

		/// <summary>
		/// Flattens nested JSON into one string joined by " ,", depth first; null leaves are
		/// skipped.
		/// </summary>
		private string ReadValues(JToken[] jTokens)
		{
			string values = string.Empty;
			foreach (var jToken in jTokens)
			{
				if (jToken.Children().Count() > 0)
				{
					if (!string.IsNullOrEmpty(values))
					{
						values += " ," + ReadValues(jToken.Children().ToArray());
					}
					else
					{
						values += ReadValues(jToken.Children().ToArray());
					}
				}
				else
				{
					var value = jToken.Value<string>();
					if (value != null)
					{
						if (!string.IsNullOrEmpty(values))
						{
							values += " ," + value;
						}
						else
						{
							values += value;
						}
					}
				}
			}

			return values;
		}

        /// <summary>
        /// Stores the text of a matching element; otherwise searches its children for matching
        /// names.
        /// </summary>
        private void ReadValues(XmlElement element)
        {
            string elementName = element.LocalName;
            if (_PathHash.TryGetValue(elementName.ToUpper(), out int ordinal))
            {
                // if value is found, store it
                _Values[ordinal] = GetElementValue(element);
            }
            else if (element.HasChildNodes)
            {
                // if nested element names are needed
                ReadValues(element.ChildNodes);
            }
        }

        private void ReadValues(XmlNodeList nodeList)
        {
            foreach (XmlElement element in nodeList.OfType<XmlElement>())
            {
                ReadValues(element);
            }
        }

        private string GetElementValue(XmlElement element)
        {
            return element.InnerText;
        }

        /// <summary>
        /// Check the state of the reader.
        /// </summary>
        /// <exception cref="SfException">when <see cref="SfCommand.Cancelled"/> is true, or reader is already closed. </exception>
        private void CheckReaderState()
        {
            if (_IsClosed)
            {
                throw new SfException(Localizable.Messages.CallToAClosedReader.Text);
            }

            if (Command != null && Command.Cancelled)
            {
                throw new SfException(Localizable.Messages.CommandWasCancelled.Text);
            }
        }

        /// <summary>
        /// Closes the <see cref="SfDataReader"/>
        /// </summary>
        public override void Close()
        {
            _IsClosed = true;
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of bool.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to bool.</returns>
        public override bool GetBoolean(int ordinal)
        {
            return (bool)GetValue(ordinal, typeof(bool));
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of byte.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to Byte.</returns>
        public override byte GetByte(int ordinal)
        {
            return (byte)GetValue(ordinal);
        }

        /// <summary>
        /// Copies a stream of bytes begining at <paramref name="dataOffset"/> of the string value,
        /// to the specified <paramref name="buffer"/> parameter starting at the <paramref name="bufferOffset"/>
        /// for <paramref name="length"/> bytes.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <param name="dataOffset">The starting byte position to be read.</param>
        /// <param name="buffer">An array of bytes to copy the data at the starting byte position.</param>
        /// <param name="bufferOffset">The index within buffer where the write operation is to start</param>
        /// <param name="length">The maximum number of characters to read from the size of the byte array.</param>
        /// <returns>Number of bytes copied to the specified buffer.</returns>
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            // Values are stored as strings, so this cast throws InvalidCastException for any
            // non-null value.
            byte[] valArray = (byte[])GetValue(ordinal);
            // The copy length is the smaller of the bytes left after dataOffset and length,
            // floored at 0; for example 10 bytes, offset 8, length 5 copies 2.
            long srcLength = Math.Min((valArray.Length - dataOffset), length);

            // can't have negative on the array copy
            srcLength = Math.Max(0, srcLength);

            for (int i = 0; i < srcLength; i++)
            {
                buffer[bufferOffset + i] = valArray[i + dataOffset];
            }

            return srcLength;
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of char.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to char.</returns>
        public override char GetChar(int ordinal)
        {
            return (char)GetValue(ordinal);
        }

        /// <summary>
        /// Copies a stream of chacters begining at <paramref name="dataOffset"/> of the string value,
        /// to the specified <paramref name="buffer"/> parameter starting at the <paramref name="bufferOffset"/>
        /// for <paramref name="length"/> characters.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <param name="dataOffset">The starting character position to be read.</param>
        /// <param name="buffer">An array of characters to copy the data at the starting character position.</param>
        /// <param name="bufferOffset">The index within buffer where the write operation is to start</param>
        /// <param name="length">The maximum number of characters to read from the size of the char array.</param>
        /// <returns>Number of characters copied to the specified buffer.</returns>
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            // Values are stored as strings, so this cast to a char array throws for any non-null
            // value.
            char[] valArray = (char[])GetValue(ordinal);
            long srcLength = Math.Min((valArray.Length - dataOffset), length);

            // can't have negative on the array copy
            srcLength = Math.Max(0, srcLength);

            for (int i = 0; i < srcLength; i++)
            {
                buffer[bufferOffset + i] = valArray[i + dataOffset];
            }

            return srcLength;
        }

        /// <summary>
        /// Gets the name of the source data type.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal position</param>
        /// <returns>Data type name</returns>
        public override string GetDataTypeName(int ordinal)
        {
            // All values are read as string.
            return typeof(string).Name;
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of <see cref="DateTime"/>.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to <see cref="DateTime"/>.</returns>
        public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)GetValue(ordinal, typeof(DateTime));
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of decimal.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to decimal.</returns>
        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)GetValue(ordinal, typeof(decimal));
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of double.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to double.</returns>
        public override double GetDouble(int ordinal)
        {
            return (double)GetValue(ordinal, typeof(double));
        }

        /// <summary>
        /// Returns null; not used.
        /// </summary>
        /// <returns>Always null; not IEnumerator used.</returns>
        public override IEnumerator GetEnumerator()
        {
            return null;
        }

        /// <summary>
        /// Gets the field type.
        /// </summary>
        /// <remarks>Always a string</remarks>
        /// <param name="ordinal">Zero-based ordinal position</param>
        /// <returns>Field type</returns>
        public override Type GetFieldType(int ordinal)
        {
            // All values are read as string.
            return typeof(string);
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of float.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to float.</returns>
        public override float GetFloat(int ordinal)
        {
            return (float)GetValue(ordinal, typeof(float));
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as <see cref="Guid"/>.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to <see cref="Guid"/>.</returns>
        public override Guid GetGuid(int ordinal)
        {
            return (Guid)GetValue(ordinal, typeof(Guid));
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of short.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to short.</returns>
        public override short GetInt16(int ordinal)
        {
            return (short)GetValue(ordinal, typeof(short));
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of int.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to int.</returns>
        public override int GetInt32(int ordinal)
        {
            return (int)GetValue(ordinal, typeof(int));
        }

        /// <summary>
        /// Get the value at the specified ordinal and return it as type of long.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to long.</returns>
        public override long GetInt64(int ordinal)
        {
            return (long)GetValue(ordinal, typeof(long));
        }

        /// <summary>
        /// Gets the name of the column at the specified <paramref name="ordinal"/>.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Column name of the value.</returns>
        public override string GetName(int ordinal)
        {
            // Returns null before any column is parsed; otherwise an ordinal out of range throws.
            if (_PathList != null && _PathList.Count > 0)
            {
                return _PathList[ordinal];
            }

            return null;
        }

        /// <summary>
        /// Gets the ordinal position of the column with the given name.
        /// </summary>
        /// <param name="name">Name of the column</param>
        /// <returns>Ordinal position of the column name.</returns>
        /// <exception cref="KeyNotFoundException">when column specified is not found.</exception>
        public override int GetOrdinal(string name)
        {
            // Throws KeyNotFoundException for unknown names; aggregates are found as EXPR0, EXPR1
            // and so on.
            return _PathHash[name.ToUpper()];
        }

        /// <summary>
        /// Returns the schema of all the columns and their properties
        /// in the current statement.
        /// </summary>
        /// <returns>A <see cref="DataTable"/>.</returns>
        public override DataTable GetSchemaTable()
        {
            return ColumnSchema.GetColumns(_Connection, _SourceTable, true, _PathList);
        }

        /// <summary>
        /// Gets the value at the specified <paramref name= "ordinal"/> and returns it as type of string.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value converted to string.</returns>
        public override string GetString(int ordinal)
        {
            return (string)GetValue(ordinal, typeof(string));
        }

        /// <summary>
        /// Gets the value at the specified <paramref name="ordinal"/>.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <param name="type">Target type</param>
        /// <returns>Value converted to the target type</returns>
        private object GetValue(int ordinal, Type type)
        {
            CheckReaderState();

            string value = _Values[ordinal];
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// Gets the value at the specified <paramref name="ordinal"/>.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>Value at the specified ordinal.</returns>
        public override object GetValue(int ordinal)
        {
            // Empty strings and missing values both come back as null, never DBNull.
            string value = _Values[ordinal];

            if (value == null)
            {
                return null;
            }

            return value.Length == 0 ? null : value;
        }

        /// <summary>
        /// Gets a complete list of values in <paramref name="values"/>.
        /// </summary>
        /// <param name="values">Array to copy the values into</param>
        /// <returns>The number of instances of <see cref="Object"/> in the array.</returns>
        public override int GetValues(object[] values)
        {
            if (_Values == null)
            {
                return 0;
            }

            // Copies the raw strings, including nulls and empty strings, so values needs at least
            // FieldCount slots.
            _Values.CopyTo(values, 0);
            return _Values.Length;
        }

        /// <summary>
        /// Checks if value at the specified <paramref name="ordinal"/> is <see cref="DBNull"/>.
        /// </summary>
        /// <param name="ordinal">Zero-based ordinal positon of the value in the tuple.</param>
        /// <returns>True if the value is DBNull; false otherwise.</returns>
        public override bool IsDBNull(int ordinal)
        {
            // GetValue returns null for empty or missing values, which count as DBNull here.
            return GetValue(ordinal) == null;
        }

        /// <summary>
        /// Advances the reader to the next statement.
        /// </summary>
        /// <remarks>There is only 1 statement per query.</remarks>
        /// <returns>False always. Since there can only be 1 SQL statement</returns>
        public override bool NextResult()
        {
            return false;
        }

        /// <summary>
        /// Dispose of the resources.
        /// </summary>
        /// <param name="disposing">True if "disposing"; False otherwise.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposing the reader also closes the connection it was created with.
            if (disposing)
            {
                _Connection?.Close();
            }

            base.Dispose(disposing);
        }
    }
}
