using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Qbe;
using DbDataAdapter = System.Data.Common.DbDataAdapter;
using DbException = System.Data.Common.DbException;
using IDataReader = System.Data.IDataReader;
using XmlAttribute = System.Xml.Serialization.XmlAttributeAttribute;
using XmlIgnore = System.Xml.Serialization.XmlIgnoreAttribute;
using Selmerel.Localization;

namespace Selmerel.Query
{
    [Serializable]
    public class CPOrderBy
    {
        [XmlAttribute] public string FieldName;
        [XmlAttribute] public SortOrder SortOrder;

        public CPOrderBy(string strFieldName, SortOrder sortOrder)
        {
            FieldName = strFieldName;
            SortOrder = sortOrder;
        }

        public CPOrderBy()
        {
        }
    }

    [Serializable]
    public class CPLookupObject : CPQueryObject
    {
        private string _DisplayElementName;

        public CPLookupObject(string metaName)
        {
            _Meta = CPMetaModel.Instance.LookupObjects[metaName];
        }

        public string DisplayElement
        {
            get
            {
                if (_DisplayElementName == null)
                {
                    foreach (CPMetaQueryElement eq in Meta.ResultElements)
                    {
                        if (eq.IsValidationType)
                        {
                            _DisplayElementName = eq.BaseElementName;
                            break;
                        }
                    }
                }
                return _DisplayElementName;
            }
        }
    }

    [Serializable]
    public class CPQueryObject
    {
        private readonly CPOrderByList _OrderElements = new CPOrderByList();
        private CPFilterElementList _FilterElements;
        protected CPMetaQueryObject _Meta;
        private string _OQLStatement = String.Empty;
        private DataTable _Result;
        private StringCollection _ValueElementNames;
        private StringCollection _WhereClauses = new StringCollection();

        public CPQueryObject(string metaName)
        {
            _Meta = CPMetaModel.Instance.QueryObjects[metaName];
        }

        protected CPQueryObject()
        {
        }

        public CPQueryObject(string objectName, string oql)
        {
            _Meta = new CPMetaQueryObject();
            _Meta.BaseObject = objectName;
            _OQLStatement = oql;
            foreach (PathElement element in Oql.Oql.GetElements(oql + ";"))
            {
                var metaElem = new CPMetaQueryElement();
                metaElem.BaseElementName = element.ElementName;
                metaElem.ObjectName = element.ObjectName;
                metaElem.Path = element.Path;
                
                int index = 0;
                index = Meta.ResultElements.Add(metaElem);
                metaElem.Sequence = index;
            }
        }

        [XmlIgnore]
        public CPMetaQueryObject Meta
        {
            get { return _Meta; }
        }

        public StringCollection WhereClauses
        {
            get { return _WhereClauses; }
            set { _WhereClauses = value; }
        }

        public CPFilterElementList FilterElements
        {
            get
            {
                if (_FilterElements == null)
                {
                    _FilterElements = new CPFilterElementList(Meta.FilterElements);
                }

                return _FilterElements;
            }
        }

        public string SQLStatement
        {
            get { return Oql.Oql.GetSQL(OQLStatement + ";"); }
        }

        public StringCollection ValueElementNames
        {
            get
            {
                if (_ValueElementNames == null)
                {
                    _ValueElementNames = new StringCollection();
                    var Model = CPMetaModel.Instance;
                    CPMetaObject meta = Model.MetaObjects[_Meta.BaseObject];
                    foreach (CPMetaElement ce in meta.Elements)
                    {
                        if (ce.IsPrimaryKey)
                        {
                            _ValueElementNames.Add(ce.Name);
                        }
                    }
                }

                return _ValueElementNames;
            }
        }

        public string OQLStatement
        {
            get
            {
                if (_OQLStatement.Trim() == String.Empty)
                {
                    return BuildOQL();
                }

                return _OQLStatement;
            }
        }

        public CPOrderByList OrderElements
        {
            get { return _OrderElements; }
        }

        /// <summary>
        /// Use this property to get record count.
        /// </summary>
        public Int64 RowCount
        {
            get
            {
                try
                {
                    using (IDbConnection connection = CPMetaModel.Instance.CreateConnection())
                    {
                        CPMetaModel.Instance.DataProvider.OpenConnection(connection);
                        string countOql = BuildCountOQL();
                        string countSql = Oql.Oql.GetCountSQL(countOql);
                        using (
                            IDbCommand command = CPMetaModel.Instance.DataProvider.CreateCommand(countSql, connection,
                                                                                                 (IDbTransaction) null))
                        {
                            return Convert.ToInt64(command.ExecuteScalar());
                        }
                    }
                }
                catch (DbException dbExp)
                {
                    throw new CPException(
                        String.Format(Localizable.Messages.ErrorExecutingQuery_P0.Text, dbExp.Message), dbExp);
                }
                catch (DbProviderException dbExp)
                {
                    throw new CPException(
                        String.Format(Localizable.Messages.ErrorExecutingQuery_P0.Text, dbExp.Message), dbExp);
                }
            }
        }

        /// <summary>
        /// This method reset the values entered against the filter columns.
        /// </summary>
        public void Reset()
        {
            foreach (CPFilterElement fe in FilterElements)
            {
                fe.Reset();
            }

            _WhereClauses.Clear();
        }

        private void BuildCQLSelect(StringBuilder query)
        {
            query.Append("select ");
            for (int index = 0; index < Meta.ResultElements.Count; index++)
            {
                query.Append((index%3) == 0 ? "\n " : "");
                if (index != 0)
                {
                    query.Append(", ");
                }

                query.Append(Meta.ResultElements[index].Path);
            }
            query.Append("\n");
        }

        private void BuildCQLFrom(StringBuilder query)
        {
            query.Append("from " + Meta.BaseObject + "\n");
        }

        private void BuildCQLWhere(StringBuilder query)
        {
            String where = string.Empty;
            foreach (CPMetaQueryElement meta in Meta.FilterElements)
            {
                CPFilterElement fe = FilterElements[meta.Path];
                if (fe.Value != null)
                {
                    string whereClause = Oql.Oql.BuildOQLWhere(meta.Path, meta.BaseElement.DataType, fe.Value);
                    if (where.Length == 0)
                    {
                        where += "\nwhere ";
                    }
                    else
                    {
                        where += "\nand ";
                    }

                    where += whereClause;
                }
            }

            foreach (string w in WhereClauses)
            {
                if (where.Length > 0)
                {
                    where += "\nand ";
                }
                else
                {
                    where += "\nwhere ";
                }

                where += "(" + w + ")";
            }

            if (_Meta.DefWhereClause != string.Empty)
            {
                if (where.Length > 0)
                {
                    where += "\nand ";
                }
                else
                {
                    where += "\nwhere ";
                }

                where += "(" + _Meta.DefWhereClause + ")";
            }

            query.Append(where);
        }

        private void BuildCQLOrderBy(StringBuilder query)
        {
            String orderBy = String.Empty;
            foreach (CPOrderBy co in OrderElements)
            {
                if (orderBy.Length == 0)
                {
                    orderBy += "\norder by ";
                }
                else
                {
                    orderBy += ",";
                }

                orderBy += co.FieldName;
                if (co.SortOrder == SortOrder.Ascending)
                {
                    orderBy += " asc ";
                }
                else
                {
                    orderBy += " desc ";
                }
            }

            query.Append(orderBy);
        }

        private string BuildOQL()
        {
            var query = new StringBuilder();
            BuildCQLSelect(query);
            BuildCQLFrom(query);
            BuildCQLWhere(query);
            BuildCQLOrderBy(query);
            return query.ToString();
        }

        private string BuildCountOQL()
        {
            var query = new StringBuilder();
            query.Append("select count(*) ");
            BuildCQLFrom(query);
            BuildCQLWhere(query);
            return query.ToString();
        }

        /// <summary>
        /// Paged execution; not supported, always returns null.
        /// </summary>
        /// <param name="connection">Connection instance, not used</param>
        /// <param name="startRow">From which record to return, not used</param>
        /// <param name="totalRows">How many records to return, not used</param>
        /// <returns>Always null</returns>
        public IDataReader Execute(IDbConnection connection, int startRow, int totalRows)
        {
            return null;
        }

        /// <summary>
        /// Execute the query and return result in a DataSet instance.
        /// </summary>
        /// <returns>DataSet having desired records</returns>
        public DataSet Execute()
        {
            var ds = new DataSet();
            try
            {
                using (IDbConnection connection = CPMetaModel.Instance.CreateConnection())
                {
                    using (var adapter =
                        (DbDataAdapter)(object)CPMetaModel.Instance.DataProvider.CreateDataAdapter(SQLStatement, connection))
                    {
                        adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                        CPMetaModel.Instance.DataProvider.FillDataSet(adapter, ds);
                        _Result = ds.Tables[0];
                        return ds;
                    }
                }
            }
            catch (DbProviderException exp)
            {
                throw new CPException(Localizable.Messages.CouldNotExecuteQuery.Text, exp);
            }
        }

        /// <summary>
        /// Validate a path against Query Objects.
        /// </summary>
        /// <param name="pathString">Path to validate</param>
        public static void ValidateFilterPath(string pathString)
        {
            Oql.Oql.ValidateFilterPath(new ObjectPath(pathString));
        }

        /// <summary>
        /// Get SQL string for an OQL, in specified query objects context.
        /// </summary>
        /// <param name="oql">OQL to compile</param>
        /// <returns>target SQL string for OQL</returns>
        public static string GetSqlForOql(string oql)
        {
            return Oql.Oql.GetSQL(oql);
        }

        /// <summary>
        /// Validate if correct result path for respective database
        /// </summary>
        /// <param name="path">Query path to be validated</param>
        public static void ValidateResultPath(string path)
        {
            Oql.Oql.ValidateResultPath(path);
        }

        /// <summary>
        /// Retrieve meta element corresponding to the path supplied
        /// </summary>
        /// <param name="path">Path whose meta element will be returned</param>
        /// <returns>Meta element corresponding to the query path</returns>
        public static IDbMetaElement GetMetaElement(string path)
        {
            return (IDbMetaElement)Oql.Oql.GetMetaElement(path);
        }

        /// <summary>
        /// Validate if path provided is invalid	
        /// </summary>
        /// <param name="path">Query path to be validated</param>
        public static void ValidateOrderPath(string path)
        {
            Oql.Oql.ValidateResultPath(path);
        }

        /// <summary>
        /// Validate user provided filter value for a query path.
        /// </summary>
        /// <param name="path">Query path</param>
        /// <param name="value">Search value</param>
        public static void ValidateQbeValue(string path, string value)
        {
            Qbe.Qbe.CheckQbeValue(Oql.Oql.GetDataType(path), value);
        }

        /// <summary>
        /// Retrieve data type corresponding to the path supplied
        /// </summary>
        /// <param name="path">Path whose datatype will be returned</param>
        /// <returns>Datatype corresponding to the query path</returns>
        public static DataType GetDataType(string path)
        {
            return Oql.Oql.GetDataType(path);
        }

        /// <summary>
        /// Returns SQL where clause to match value filter for a query path.
        /// </summary>
        /// <param name="path">Query path</param>
        /// <param name="filterValue">Search value</param>
        /// <returns>SQL phrase</returns>
        public static string GetWhereClause(string path, string filterValue)
        {
            DataType dt = GetDataType(path);
            string sql = Qbe.Qbe.BuildOqlWhere(path, dt, filterValue);
            return sql;
        }

        /// <summary>
        /// Validates query OQL statement 
        /// </summary>
        public void ValidateOQL()
        {
            ValidateOQL(OQLStatement);
        }

        /// <summary>
        /// Validate query OQL statement.
        /// </summary>
        /// <param name="oql">OQL statement</param>
        public static void ValidateOQL(string oql)
        {
            Oql.Oql.Compile(oql);
        }
    }

    #region CPFilterElementList class

    /// <summary>
    /// CPFilterElementList represents list of filter elements in a query object
    /// </summary>
    [Serializable]
    public class CPFilterElementList : CollectionBase
    {
        private readonly CPMetaQueryElementList _Meta;
        private readonly Hashtable _NameIndexHash = new Hashtable();

        /// <summary>
        /// Create CPFilterElementList instance
        /// </summary>
        /// <param name="meta">
        /// Meta data defining this metadata collection. This is used later at run time as
        /// a reference while retrieving/processing list elements.
        /// </param>
        public CPFilterElementList(CPMetaQueryElementList meta)
        {
            _Meta = meta;
            foreach (CPMetaQueryElement element in meta)
            {
                Add(new CPFilterElement(element.BaseElement), element.Path);
            }
        }


        /// <summary>
        /// Meta data defining this metadata collection. It can be used at runtime as
        /// a reference while retrieving/processing list elements.
        /// </summary>
        [XmlIgnore]
        public CPMetaQueryElementList Meta
        {
            get { return _Meta; }
        }

        /// <summary>
        /// Indexer property, to retrieve an element from collection
        /// </summary>
        public CPFilterElement this[int index]
        {
            get { return (CPFilterElement) List[index]; }
        }

        /// <summary>
        /// Indexer property, to retrieve an element from collection
        /// </summary>
        public CPFilterElement this[string path]
        {
            get
            {
                int index = IndexOf(path);
                if (index >= 0)
                {
                    return this[index];
                }

                throw new CPInvalidElementException(string.Format(Localizable.Messages.PathP0NotFound.Text, path));
            }
        }

        /// <summary>
        /// Internally used to add elements to collection
        /// </summary>
        internal void Add(CPFilterElement element, string path)
        {
            int index = List.Add(element);
            _NameIndexHash.Add(path, index);
        }

        /// <summary>
        /// This method returns index of an element in collection based on element name
        /// </summary>
        /// <param name="name">Full element name (base element name + object name, an unique identifier)</param>
        public int IndexOf(string name)
        {
            object index = _NameIndexHash[name];
            if (index != null)
            {
                return (int) index;
            }

            return -1;
        }
    }

    #endregion

    #region CPFilterElement class

    /// <summary>
    /// Filter element in Query Builder.
    /// </summary>
    public class CPFilterElement
    {
        private readonly CPMetaElement _Meta;
        [XmlAttribute] public object MaximumValue;
        [XmlAttribute] public object MinimumValue;
        [XmlAttribute] public CPOperator Operator;
        private string _Value;

        /// <summary>
        /// Create CPFilterElement instance
        /// </summary>
        /// <param name="meta">
        /// Meta data defining attributes of this element. All get/set operations performed on this element
        /// are validated against this meta data.
        /// </param>
        public CPFilterElement(CPMetaElement meta)
        {
            _Meta = meta;
        }

        /// <summary>
        /// Meta data defining this element. It can be used at runtime to know more attributes of an element
        /// </summary>
        [XmlIgnore]
        public CPMetaElement Meta
        {
            get { return _Meta; }
        }

        /// <summary>
        /// Filter value to be applied as part of filter, value should be set with Field value
        /// </summary>
        [XmlAttribute]
        public string Value
        {
            get { return _Value; }
            set
            {
                _Value = value == null ? null : value + ";";
            }
        }

        /// <summary>
        /// This method will reset the filter
        /// </summary>
        public void Reset()
        {
            Value = null;
            Operator = CPOperator.None;
            MinimumValue = null;
            MaximumValue = null;
        }
    }

    #endregion

    /// <summary>
    /// Represents filter operators
    /// </summary>
    public enum CPOperator
    {
        None
        , EQ
        , NotEQ
        , GT
        , LT
        , GTEQ
        , LTEQ
        , Between
        , In
    }
}
