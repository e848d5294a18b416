/*
 * Forward-only reader over the results of one SOQL query. The constructor runs query or queryAll,
 * then parses the query text and maps each upper-cased select-list token to an ordinal. Read walks
 * the records of the current page and fetches later pages with queryMore until the server reports
 * done. Each record's XML elements are matched against the column paths and stored as text in
 * _Values, which every getter reads, so typed getters convert on demand. Read, until end of data,
 * and the typed getters throw once the reader is closed or its command is cancelled.
 */
using System;
using Selmerel.Salesforce.WebReference;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Xml;

using SystemMath = System.Math;
using Selmerel.Localization;

namespace Salesforce.Ado.Net.Legacy
{
    public class SfDataReader : DbDataReader
    {
        private readonly SfConnection _Connection;
        private QueryResult _Result;
        private readonly string[] _Values;
        /// <summary>
        /// Position within the current page only. It is -1 before the first Read and reset to 0
        /// when a new page is fetched.
        /// </summary>
        private int _CurrentRecordIndex = -1;
        /// <summary>
        /// Once set, Read returns false without checking state or contacting the server.
        /// </summary>
        private bool _Eof;
        private bool _IsClosed;

        /// <summary>
        /// Upper-cased column path mapped to its ordinal, so GetOrdinal and element matching ignore
        /// case.
        /// </summary>
        private readonly Dictionary<string, int> _PathHash = new Dictionary<string, int>();
        /// <summary>
        /// Column names as written in the query, with a matching source-table prefix removed, in
        /// select order; GetName returns these.
        /// </summary>
        private readonly List<string> _PathList = new List<string>();
        /// <summary>
        /// Assigned by the owning command. Once that command is cancelled, Read and the typed
        /// getters throw.
        /// </summary>
        internal SfCommand Command;
        private string _SourceTable;

        public SfDataReader()
        {
        }

        /// <summary>
        /// The connection must be open. The query runs before the text is parsed, and _Values is
        /// sized to the parsed column count. Any failure is rethrown as SfException.
        /// </summary>
        internal SfDataReader(SfConnection connection, string queryText)
        {
            try
            {
                connection.CheckConnectionState();
                _Connection = connection;
                if (connection.RetrieveDeleted)
                {
                    _Result = _Connection.Server.queryAll(queryText);
                }
                else
                {
                    _Result = _Connection.Server.query(queryText);
                }

                ParseQuery(queryText);
                _Values = new string[_PathHash.Count];
                _CurrentRecordIndex = -1;
                _Eof = false;
            }
            catch (Exception e)
            {
                throw new SfException(e.Message, e);
            }
        }

        public override int Depth
        {
            get { return 0; }
        }

        public override int FieldCount
        {
            get
            {
                // Returns 0 when the current page has no record array.
                if (null == _Result.records || _PathHash.Count <= 0) return 0;
                return _PathHash.Count;
            }
        }

        public override bool HasRows
        {
            // True when the current page holds records, whether or not Read has been called.
            get { return _Result?.records != null && _Result.records.Length > 0; }
        }

        public override bool IsClosed
        {
            get { return _IsClosed; }
        }

        /// <summary>
        /// Queries change nothing, so -1 is returned as ADO.NET defines for select statements.
        /// </summary>
        public override int RecordsAffected
        {
            get { return -1; }
        }

        public override object this[string name]
        {
            get
            {
                var ord = this.GetOrdinal(name);
                return this.GetValue(ord);
            }
        }

        public override object this[int ordinal]
        {
            get { return this.GetValue(ordinal); }
        }

        /// <summary>
        /// Commas and whitespace split the text into tokens. For "SELECT Account.Name, Id FROM
        /// Account", the source table is "Account" and the columns are "Name" at 0 and "Id" at 1.
        /// </summary>
        private void ParseQuery(string queryText)
        {
            var tempTokens =
                queryText.Split(new char[] { ',', ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var tokens = RemoveEmptyTokens(tempTokens);

            _SourceTable = string.Empty;
            //Get Source Table
            for (int i = 0; i < tokens.Length; i++)
            {
                if (tokens[i].ToUpper() == "FROM")
                {
                    if (tokens.Length < i) break;
                    _SourceTable = tokens[i + 1];
                    break;
                }
            }

            for (int i = 0; i < tokens.Length; i++)
            {
                var t = tokens[i];
                if (t.ToUpper() == "SELECT") continue;
                if (t.ToUpper() == "FROM") break;
                // The prefix is removed only when it matches the source table, ignoring case.
                // "Owner.Name" in a query on Account stays whole and is matched against nested XML
                // elements.
                var s = RemoveSourceTable(t);
                _PathList.Add(s);
                // A column listed twice makes Dictionary.Add throw ArgumentException, which the
                // constructor rethrows as SfException.
                _PathHash.Add(s.ToUpper(), _PathList.Count - 1);
            }
        }

        /// <summary>
        /// Trims each token and drops whitespace-only ones, such as a leftover '\r'.
        /// </summary>
        private string[] RemoveEmptyTokens(string[] tokens)
        {
            var list = new List<string>(tokens.Length);
            foreach (var t in tokens)
            {
                if (string.IsNullOrWhiteSpace(t)) continue;
                list.Add(t.Trim());
            }
            return list.ToArray();
        }

        private string RemoveSourceTable(string token)
        {
            var ind = token.IndexOf('.');
            if (ind < 0)
            {
                return token;
            }
            var s = token.Substring(0, ind);
            if (StringComparer.CurrentCultureIgnoreCase.Compare(s, _SourceTable) == 0)
            {
                return token.Substring(ind + 1);
            }

            return token;
        }

        /// <summary>
        /// When the current page is used up and more remain, queryMore replaces _Result with the
        /// next page using the query locator. An empty next page ends the data. HasRows and
        /// FieldCount then describe the new page.
        /// </summary>
        public override bool Read()
        {
            if (_Eof) return false;
            CheckReaderState();
            _CurrentRecordIndex++;
            if (_Result.records != null && _CurrentRecordIndex < _Result.records.Length)
            {
                ReadValues();
                return true;
            }
            else if (!_Result.done)
            {
                _Result = _Connection.Server.queryMore(_Result.queryLocator);
                if (_Result.records.Length != 0)
                {
                    _CurrentRecordIndex = 0;
                    ReadValues();
                    return true;
                }
            }
            _Eof = true;
            return false;
        }

        private void ReadValues()
        {
            sObject record = _Result.records[_CurrentRecordIndex];
            if (null == record) return;
            // Clearing first makes fields absent from this record read as null instead of keeping
            // the previous record's text.
            Array.Clear(_Values, 0, _Values.Length);
            foreach (XmlElement node in record.Any)
            {
                ReadValues(node);
            }
        }

        /// <summary>
        /// Matches elements by their dotted path from the record, ignoring case. Unmatched elements
        /// are searched depth-first, extending the path with each element's local name.
        /// </summary>
        private void ReadValues(XmlElement element)
        {
            ReadValues(element, string.Empty);
        }

        /// <summary>
        /// If "Owner" matches no column but has a child "Name", the search continues with
        /// "Owner.Name". A matched element's whole InnerText is stored, and its children are not
        /// searched further.
        /// </summary>
        private void ReadValues(XmlElement element, string prefix)
        {
            var name = prefix + element.LocalName;
            int index;
            if (_PathHash.TryGetValue(name.ToUpper(), out index))
            {
                _Values[index] = GetElementValue(element);
            }
            else if (element.HasChildNodes)
            {
                foreach (var child in element.ChildNodes.OfType<XmlElement>())
                {
                    ReadValues(child, name + ".");
                }
            }
        }

        private string GetElementValue(XmlElement element)
        {
            return element.InnerText;
        }

        private void CheckReaderState()
        {
            // The closed check comes before the cancellation check.
            if (_IsClosed)
            {
                throw new SfException(Localizable.Messages.CallToAClosedReader.Text);
            }
            else if (Command != null && Command.Cancelled)
            {
                throw new SfException(Localizable.Messages.CommandWasCancelled.Text);
            }
        }

        public override void Close()
        {
            // Only sets the flag; nothing on the server is released or cancelled.
            _IsClosed = true;
        }


        public override bool GetBoolean(int ordinal)
        {
            return (bool)GetValue(ordinal, typeof(bool));
        }

        public override byte GetByte(int ordinal)
        {
            return (byte)GetValue(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var byteCount = (byte[]) GetValue(ordinal);
            var cnt = SystemMath.Min(byteCount.Length - dataOffset, length);
            cnt = SystemMath.Max(0, cnt);
            for (var i = 0; i < cnt; i++)
            {
                buffer[bufferOffset + i] = byteCount[i + dataOffset];
            }

            return cnt;
        }

        public override char GetChar(int ordinal)
        {
            return (char)GetValue(ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var byteCount = (char[]) GetValue(ordinal);
            var cnt = SystemMath.Min(byteCount.Length - dataOffset, length);
            cnt = SystemMath.Max(0, cnt);
            for (var i = 0; i < cnt; i++)
            {
                buffer[bufferOffset + i] = byteCount[i + dataOffset];
            }

            return cnt;
        }

        public override string GetDataTypeName(int ordinal)
        {
            // Every column is reported as string, whatever the field's type on the server.
            return typeof(string).Name;
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return (DateTime)GetValue(ordinal, typeof(DateTime));
        }

        public override decimal GetDecimal(int ordinal)
        {
            return (decimal)GetValue(ordinal, typeof(decimal));
        }

        public override double GetDouble(int ordinal)
        {
            return (double)GetValue(ordinal, typeof(double));
        }

        public override IEnumerator GetEnumerator()
        {
            return null;
        }

        public override Type GetFieldType(int ordinal)
        {
            return typeof(string);
        }

        public override float GetFloat(int ordinal)
        {
            return (float)GetValue(ordinal, typeof(float));
        }

        public override Guid GetGuid(int ordinal)
        {
            return (Guid)GetValue(ordinal, typeof(Guid));
        }

        public override short GetInt16(int ordinal)
        {
            return (short)GetValue(ordinal, typeof(Int16));
        }

        public override int GetInt32(int ordinal)
        {
            return (int)GetValue(ordinal, typeof(Int32));
        }

        public override long GetInt64(int ordinal)
        {
            return (long)GetValue(ordinal, typeof(Int64));
        }

        public override string GetName(int ordinal)
        {
            // Returns null when there are no columns; an ordinal out of range throws
            // ArgumentOutOfRangeException.
            if (_PathList != null && _PathList.Count > 0)
            {
                return _PathList[ordinal];
            }
            return null;
        }

        public override int GetOrdinal(string name)
        {
            // Ignores case. An unknown name throws KeyNotFoundException.
            return _PathHash[name.ToUpper()];
        }

        public override string GetString(int ordinal)
        {
            return (string)GetValue(ordinal, typeof(string));
        }

        /// <summary>
        /// Empty or unset text is returned without conversion. Other text goes through
        /// Convert.ChangeType with the invariant culture, so "12.5" becomes 12.5m for decimal.
        /// </summary>
        private object GetValue(int ordinal, Type type)
        {
            CheckReaderState();
            var s = _Values[ordinal];
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null and empty text are both reported as null, so IsDBNull is true for an empty field.
        /// This overload does not check reader state.
        /// </summary>
        public override object GetValue(int ordinal)
        {
            var s = _Values[ordinal];
            if (s == null)
                return null;
            if (string.IsNullOrEmpty(s))
                return null;
            return s;
        }

        /// <summary>
        /// Copies the raw strings, including nulls and empty strings. The array must have room for
        /// every column, or CopyTo throws ArgumentException.
        /// </summary>
        public override int GetValues(object[] values)
        {
            if (_Values == null) return 0;
            _Values.CopyTo(values, 0);
            return _Values.Length;
        }

        public override bool IsDBNull(int ordinal)
        {
            return GetValue(ordinal) == null;
        }

        public override bool NextResult()
        {
            // A query yields a single result set, so there is never a next one.
            return false;
        }
    }
}
