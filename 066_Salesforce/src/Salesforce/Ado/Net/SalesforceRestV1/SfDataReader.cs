/*
 * Runs a SOQL query through SfRestHelper while it is being constructed and exposes the records as
 * a forward-only reader of string values. Field names and their order come from splitting the
 * query text between SELECT and FROM, not from the response. On each Read, the current row's
 * columns are copied into a string array by matching their names case-insensitively against those
 * parsed fields. When a page runs out and the response gave a next-records URL, Read fetches that
 * page and continues. Typed getters convert the stored text with Convert.ChangeType, and disposing
 * the reader closes its connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Xml;
using static Selmerel.Localization.Localizable;
using Newtonsoft.Json.Linq;

namespace Salesforce.Ado.Net.SalesforceRestV1
{
    public class SfDataReader : DbDataReader
    {
        private readonly SfConnection _Connection;
        /// <summary>
        /// Holds one slot per selected field, in SELECT order. Slots are overwritten row by row,
        /// and a selected field with no matching result column is not written.
        /// </summary>
        private readonly string[] _Values;
        private bool _Eof;
        private bool _IsClosed = false;

        /// <summary>
        /// -1 means the reader is before the first row. Read increments the index before using it.
        /// </summary>
        private int _CurrentRecordIndex = -1;

        private DataTable _RestResult;

        /// <summary>
        /// SfCommand sets this after construction so that Read and the typed getters can see
        /// Cancel. A reader without a command skips that check.
        /// </summary>
        internal SfCommand Command;
        /// <summary>
        /// Maps upper-cased field names to their position in _PathList, which makes ordinals and
        /// name lookups case-insensitive. A field selected twice makes Add throw, and construction
        /// then fails with SfException.
        /// </summary>
        private readonly Dictionary<string, int> _PathHash = new Dictionary<string, int>();
        private readonly List<string> _PathList = new List<string>();
        private string _SourceTable;
        /// <summary>
        /// Empty when the last fetched page was the final one. Otherwise it holds the route Read
        /// uses to fetch the next page.
        /// </summary>
        public string nextrecordurl = string.Empty;

        public SfDataReader()
        {

        }

        /// <summary>
        /// Sends the query first and parses the field list afterward, so the request is made even
        /// if parsing then fails. Any failure is rethrown as SfException, using the inner
        /// exception's message when there is one; this unwraps the AggregateException raised by the
        /// blocking Result.
        /// </summary>
        internal SfDataReader(SfConnection connection, string queryText)
        {
            try
            {
                connection.CheckConnectionState();

                this._Connection = connection;

                // RetrieveDeleted selects the query-all route instead of the query route. In both
                // cases the raw query text is appended directly to the route string.
                if (connection.RetrieveDeleted)
                {
                    this._RestResult = QueryREST(connection, SfRestHelper.GetQueryAllResultRoute + queryText);
                }

                else
                {
                    this._RestResult = QueryREST(connection, SfRestHelper.GetQueryResultRoute + queryText);
                }
                
                ParseQuery(queryText);

                this._Values = new string[this._PathHash.Count];

                this._CurrentRecordIndex = -1;

                this._Eof = false;
            }

            catch (Exception ex)
            {
                throw new SfException(ex.InnerException?.Message ?? ex.Message, ex.InnerException ?? ex);
            }
        }


        public override int Depth { get { return 0; } }

        /// <summary>
        /// Counts the parsed SELECT fields, not the result columns, so it stays nonzero even when
        /// no rows came back.
        /// </summary>
        public override int FieldCount { get { return this._RestResult == null ? 0 : this._PathHash.Count; } }

        /// <summary>
        /// Looks only at the page currently loaded.
        /// </summary>
        public override bool HasRows { get { return this._RestResult != null && this._RestResult.Rows.Count > 0; } }

        public override bool IsClosed { get { return this._IsClosed; } }

        public override int RecordsAffected { get { return -1; } }

        public override object this[string name]
        {
            get
            {
                var i = GetOrdinal(name);
                return GetValue(i);
            }
        }
        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }
		
        /// <summary>
        /// Blocks on the query and stores the next-page URL as a side effect, so a call replaces
        /// the reader's paging position.
        /// </summary>
        public DataTable QueryREST(SfConnection con, string queryText)
        {
            var res = SfRestHelper.SendQuery(con, queryText).Result;
            this.nextrecordurl = res.nextrecordsurl;
            return res.records;
        }

        /// <summary>
        /// For "SELECT Id, Account.Name FROM Account", the source table is Account and the fields
        /// become Id and Name, because a prefix equal to the table name is dropped. Text containing
        /// a space, such as an alias, becomes two separate fields.
        /// </summary>
        private void ParseQuery(string queryText)
        {
            var tokens = queryText.Split(new[] { ',', ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries);

            tokens = this.RemoveEmptyTokens(tokens);

            this._SourceTable = string.Empty;

            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].ToUpper().Equals("FROM"))
                {
                    if (tokens.Length < i)
                    {
                        break;
                    }

                    this._SourceTable = tokens[i + 1];
                    break;
                }
            }

            for (int i = 0; i < tokens.Length; i++)
            {
                var t = tokens[i];

                // Keywords match case-insensitively, and the first FROM ends the field list.
                if (t.ToUpper().Equals("SELECT"))
                {
                    continue;
                }

                if (t.ToUpper().Equals("FROM"))
                {
                    break;
                }

                var t2 = this.RemoveSourceTable(t);

                this._PathList.Add(t2);
                this._PathHash.Add(t2.ToUpper(), this._PathList.Count - 1);
            }
        }

        /// <summary>
        /// The trim here also removes carriage returns, which the split above does not break on. A
        /// line ending in \r\n therefore still yields clean tokens.
        /// </summary>
        private string[] RemoveEmptyTokens(string[] tokens)
        {
            var tokensList = new List<string>(tokens.Length);

            foreach (var token in tokens)
            {
                if (!string.IsNullOrWhiteSpace(token))
                {
                    tokensList.Add(token.Trim());
                }
            }

            return tokensList.ToArray();
        }

        private string RemoveSourceTable(string token)
        {
            int x = token.IndexOf('.');
            if (x < 0)
            {
                return token;
            }

            var what = token.Substring(0, x);
            // Uses the current culture's case-insensitive comparison, so account.Name is also
            // reduced to Name when the source table is Account.
            if (StringComparer.CurrentCultureIgnoreCase.Compare(what, this._SourceTable) == 0)
            {
                return token.Substring(x + 1);
            }
            return token;
        }

        /// <summary>
        /// With a 2-row page and a next URL, the third call moves the index to 2, fetches the next
        /// page, resets the index to 0 and reads that page's first row. An empty next page, or no
        /// URL, sets the end flag. After that, Read returns false without checking the reader
        /// state.
        /// </summary>
        public override bool Read()
        {
            if (this._Eof) return false;

            this.CheckReaderState();

            _CurrentRecordIndex++;

            if (this._RestResult.Rows.Count == 0 || _CurrentRecordIndex >= _RestResult.Rows.Count)
            {
                if (_CurrentRecordIndex >= _RestResult.Rows.Count && !string.IsNullOrEmpty(this.nextrecordurl))
                {
                    // Blocks on the follow-up query. Its next-records URL replaces the stored one,
                    // so paging continues until a page returns none.
                    var res = SfRestHelper.SendQuery(this._Connection, this.nextrecordurl);
                    this.nextrecordurl = res.Result.nextrecordsurl; 
                    this._RestResult = res.Result.records;

                    if(this._RestResult.Rows.Count > 0)
                    {
                        _CurrentRecordIndex = 0;
                        this.ReadValues();
                        return true;
                    }
                }

                _Eof = true;
                return false;
            }

            this.ReadValues();

            return true;
        }

        /// <summary>
        /// Copies the current row column by column. A DBNull becomes an empty string through
        /// ToString, and columns that match no selected field are ignored.
        /// </summary>
        private void ReadValues()
        {
            var row = this._RestResult.Rows[this._CurrentRecordIndex];

            if (row == null) return;

            var i = 0;

            foreach (DataColumn column in this._RestResult.Columns)
            {
                this.ReadValues(column.ColumnName, row[column.ColumnName].ToString(), i);
                i++;
            }
        }

        /// <summary>
        /// Places each value by the field's SELECT position, not by the column's position in the
        /// result table.
        /// </summary>
        private void ReadValues(string elementName, string elementValue, int i)
        {
            var nsPath = elementName;
            int index;
            if (this._PathHash.TryGetValue(nsPath.ToUpper(), out index))
            {
                this._Values[index] = elementValue;
            }
        }

        //Nested JSON child values
        private string ReadValues(JToken[] jTokens)
        {
            // Flattens the tokens depth-first into one string, joining leaf values with " ," and
            // skipping null leaves. For example, the children of [1, [2, 3]] give "1 ,2 ,3".
            var values = string.Empty;

            foreach (var jToken in jTokens)
            {
                if (jToken.Children().Count() > 0)
                {
                    if (!string.IsNullOrEmpty(values))
                    {
                        values += " ," + this.ReadValues(jToken.Children().ToArray());
                        continue;
                    }

                    values += this.ReadValues(jToken.Children().ToArray());
                }
                else
                {
                    var value = jToken.Value<string>();
                    if (value != null)
                    {
                        if (!string.IsNullOrEmpty(values))
                        {
                            values += " ," + value;
                            continue;
                        }

                        values += value;
                    }
                }
            }
            return values;
        }

        //SOAP XML element values
        private void ReadValues(XmlElement element)
        {
            // Matches the element's local name, ignoring any namespace prefix and letter case. A
            // matched element stores its whole inner text, and only unmatched elements are
            // searched further down.
            var nsPath = element.LocalName;
            int index;
            if (this._PathHash.TryGetValue(nsPath.ToUpper(), out index))
            {
                this._Values[index] = this.GetElementValue(element);
            }
            else
            {
                if (element.HasChildNodes)
                {
                    this.ReadValues(element.ChildNodes);
                }
            }
        }

        private void ReadValues(XmlNodeList nodeList)
        {
            foreach (var element in nodeList.OfType<XmlElement>())
            {
                ReadValues(element);
            }
        }

        private string GetElementValue(XmlElement element)
        {
            return element.InnerText;
        }

        /// <summary>
        /// The closed check comes first, so a reader that is both closed and cancelled reports the
        /// closed message.
        /// </summary>
        private void CheckReaderState()
        {
            if (this._IsClosed)
            {
                throw new SfException(Messages.CallToAClosedReader.Text);
            }
            if (this.Command != null && this.Command.Cancelled)
            {
                throw new SfException(Messages.CommandWasCancelled.Text);
            }
        }

        /// <summary>
        /// Only marks the reader as closed. Its connection stays open until Dispose.
        /// </summary>
        public override void Close()
        {
            this._IsClosed = true;
        }

        public override bool GetBoolean(int ordinal)
        {
            return (Boolean)GetValue(ordinal, typeof(Boolean));
        }

        public override byte GetByte(int ordinal)
        {
            return (Byte)GetValue(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var value = (Byte[])GetValue(ordinal);

            var size = Math.Min(value.Length - dataOffset, length);
            size = Math.Max(0, size);

            for (var i = 0; i < size; i++)
            {
                buffer[bufferOffset + i] = value[i + dataOffset];
            }

            return size;
        }

        public override char GetChar(int ordinal)
        {
            return (Char)GetValue(ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var value = (Char[])GetValue(ordinal);
            var size = Math.Min(value.Length - dataOffset, length);
            size = Math.Max(0, size);

            for (var i = 0; i < size; i++)
            {
                buffer[bufferOffset + i] = value[i + dataOffset];
            }

            return size;
        }

        public override string GetDataTypeName(int ordinal)
        {
            return typeof(string).Name;
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)this.GetValue(ordinal, typeof(DateTime));
        }

        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)this.GetValue(ordinal, typeof(decimal));
        }

        public override double GetDouble(int ordinal)
        {
            return (double)this.GetValue(ordinal, typeof(double));
        }

        public override IEnumerator GetEnumerator()
        {
            return null;
        }

        /// <summary>
        /// Reports string for every field, since every value is stored as text. Callers convert
        /// through the typed getters.
        /// </summary>
        public override Type GetFieldType(int ordinal)
        {
            return typeof(string);
        }

        public override float GetFloat(int ordinal)
        {
            return (float)this.GetValue(ordinal, typeof(float));
        }

        public override Guid GetGuid(int ordinal)
        {
            return (Guid)this.GetValue(ordinal, typeof(Guid));
        }

        public override Int16 GetInt16(int ordinal)
        {
            return (Int16)this.GetValue(ordinal, typeof(Int16));
        }

        public override Int32 GetInt32(int ordinal)
        {
            return (Int32)this.GetValue(ordinal, typeof(Int32));
        }

        public override Int64 GetInt64(int ordinal)
        {
            return (Int64)this.GetValue(ordinal, typeof(Int64));
        }

        /// <summary>
        /// Returns the field as written in the query, after any table prefix is removed and without
        /// upper-casing. With no parsed fields it returns null instead of throwing.
        /// </summary>
        public override string GetName(int ordinal)
        {
            if (this._PathList != null && this._PathList.Count > 0)
            {
                return this._PathList[ordinal];
            }
            return null;
        }

        /// <summary>
        /// Case-insensitive through the upper-cased key. An unknown name throws
        /// KeyNotFoundException, and the name indexer throws the same way.
        /// </summary>
        public override int GetOrdinal(string name)
        {
            return this._PathHash[name.ToUpper()];
        }

        public override String GetString(int ordinal)
        {
            return (String)this.GetValue(ordinal, typeof(String));
        }

        /// <summary>
        /// Converts through Convert.ChangeType using the current culture, so "3.5" parses as a
        /// double only where the period is the decimal separator. Null or empty text is returned
        /// without conversion.
        /// </summary>
        private object GetValue(int ordinal, Type type)
        {
            this.CheckReaderState();

            var value = this._Values[ordinal];

            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// An empty string is returned as null, never as DBNull.Value; IsDBNull reports true for
        /// these values.
        /// </summary>
        public override Object GetValue(int ordinal)
        {
            // Before the first Read, every slot is null.
            var value = this._Values[ordinal];

            if (value != null && value.Length == 0)
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Copies all slots starting at index 0, keeping empty strings as they are rather than
        /// turning them into nulls. Array.CopyTo throws if values is shorter than the field count.
        /// </summary>
        public override int GetValues(Object[] values)
        {
            if (this._Values == null)
            {
                return 0;
            }
            this._Values.CopyTo(values, 0);
            return this._Values.Length;
        }

        public override bool IsDBNull(int ordinal)
        {
            // Slots that no row ever wrote are null as well, so they also report true.
            return this.GetValue(ordinal) is null or DBNull;
        }

        public override bool NextResult()
        {
            // A query yields a single result set. Paging across pages happens inside Read.
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closes the connection this reader was built with, which sends the revoke request
                // when a token is held. A reader made with the parameterless constructor has no
                // connection to close.
                this._Connection?.Close();
            }
            base.Dispose(disposing);
        }
    }
}
