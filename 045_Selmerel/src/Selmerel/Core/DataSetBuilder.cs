using System;
using System.Collections.Generic;
using System.Data;
using Selmerel.Localization;

namespace Selmerel.Core
{
  /// <summary> A DataTable built from a metaobject. </summary>
  public class MyDataTable : DataTable
  {
    public const string IdSuffix = "__Id__";

    /// <summary> Different DataTable constructor. </summary>
    /// <param name="parentTable"> The parent to this table (ie. osc). </param>
    /// <param name="meta"> The metaobject. </param>
    public MyDataTable(MyDataTable parentTable, IMetaObject meta)
    {
      // A nested table is named by its dotted path, for example "Order.Line". BuildTableName must
      // produce the same form, or GetTable will not find the tables it has built.
      TableName = parentTable == null
		  ? meta.Name
		  : parentTable.TableName + "." + meta.Name;
      Meta = meta;
      ParentTable = parentTable;
    }

    /// <summary>
    /// DataTable.Clone and Copy go through this override, so copies keep the parent link and the
    /// meta object.
    /// </summary>
    protected override DataTable CreateInstance()
    {
      return new MyDataTable(ParentTable, Meta);
    }

    /// <summary> The parent table (osc). </summary>
    public MyDataTable ParentTable { get; }

    /// <summary> The name of the key for this table. </summary>
    public string KeyFieldName => TableName + IdSuffix;

    /// <summary> Dataobject meta. </summary>
    public IMetaObject Meta;
  }

	/// <summary> Makes a set of data tables from a data object. </summary>
	public abstract class DataSetBuilder
	{
		public const string IdSuffix = "__Id__";
		private readonly Dictionary<string, long> _KeyTable = new Dictionary<string, long>();
		readonly Dictionary<string, string> PathsUsed;

		protected DataSetBuilder(Dictionary<string, string> pathsUsed)
		{
			DataSet = new DataSet();
			PathsUsed = pathsUsed;
		}

		public int MaxCellLength { get; set; }

		/// <summary> Build the tables in the DataSet. </summary>
		public DataSet DataSet { get; }

		/// <summary> Add a data object to the DataSet. </summary>
		public void Add(IDataObject obj)
		{
			Add(null, obj);
		}

		/// <summary> Add descendents. </summary>
		/// <param name="parentTable"> The parent table (super obj). </param>
		/// <param name="meta"> The metaobject. </param>
		void AddDescendents(MyDataTable parentTable, IMetaObject meta)
		{
			foreach (IMetaObject referenced in meta.Referenced)
			{
				BuildReferencedOrChild(parentTable, referenced);
			}
			foreach (IMetaObject child in meta.Children)
			{
				BuildReferencedOrChild(parentTable, child);
			}
		}
		/// <summary>
		/// When PathsUsed is given, only descendants whose dotted path appears in it get tables; a
		/// null PathsUsed builds all of them.
		/// </summary>
		private void BuildReferencedOrChild(MyDataTable parentTable, IMetaObject child)
		{
			if (PathsUsed != null)
			{
				var path = parentTable != null ? parentTable.TableName + "." + child.Name : child.Name;
				if (!PathsUsed.ContainsKey(path))
				{
					return;
				}
			}
			BuildTable(parentTable, child);
		}

	    /// <summary> Add a datarelation between two MyDataTables. </summary>
		/// <param name="parentTable"> The parent table (super obj). </param>
		/// <param name="childTable"> The child table (actual obj). </param>
		void AddRelation(MyDataTable parentTable, MyDataTable childTable)
		{
			string columnName = parentTable.KeyFieldName;
			// Relations are named "0", "1", … so that names are unique within the DataSet. No
			// constraints are created, so child rows do not require a parent row to exist.
			DataRelation relation = new DataRelation((NextRelationId++).ToString(),
				parentTable.Columns[columnName],
				childTable.Columns[columnName], false);
			DataSet.Relations.Add(relation);
		}

		/// <summary> Make a new MyDataTable from the sequenced object. This
		/// makes EVERYTHING in it sequenced, whether it is or not. </summary>
		/// <returns> the created table. </returns>
		MyDataTable BuildTableInSequence(MyDataTable parentTable, ISupportsNodeSequence sequencedMeta)
		{
			IMetaObject meta = (IMetaObject) sequencedMeta;
			MyDataTable table = new MyDataTable(parentTable, meta);
			// The table is registered before its nested children are built, so they find it by
			// name. Element columns follow node order, which mixes the object path column, the key
			// column and the element columns.
			DataSet.Tables.Add(table);
			table.Columns.Add(Localizable.Strings.ObjectPath, typeof(string));

			// add key field column
			KeyColumn col = new KeyColumn(table.KeyFieldName, typeof(long));
			table.Columns.Add(col);


			foreach (object o in sequencedMeta.Nodes)
			{
				IMetaObject childObject = o as IMetaObject;
				if (childObject != null)
				{
					BuildTable(table, childObject);
				}
				else
				{
					IMetaElement element = o as IMetaElement;
					if (element != null)
					{
						IMultipleInstanceElement multiElement = o as IMultipleInstanceElement;
						if (multiElement != null && multiElement.IsCollection)
						{
							BuildTable(table, multiElement.MultiInstanceMeta);
						}
						else
						{
							AddColumn(table, element, meta.GetElementIndex(element.Name));
						}
					}
				}
			}

			// add relationship column and key column
			if (parentTable == null)
			{
				// A root table is keyed by its own id alone; a child table by the parent id plus
				// its own id.
				table.PrimaryKey = new [] { col };
			}
			else
			{
				KeyColumn relCol = new KeyColumn(parentTable.KeyFieldName, typeof(long));
				table.Columns.Add(relCol);
				table.PrimaryKey = new [] { relCol, col };
			}

			AddMoreColumns(table, meta);
			if (parentTable != null)
			{
				AddRelation(parentTable, table);
			}

			return table;
		}

		/// <summary> Make a new MyDataTable from a metaobject that doesn't have a
		/// sequence to it. </summary>
		/// <param name="parentTable"> The parent table (super obj). </param>
		/// <param name="meta"> The metaobject. </param>
		/// <returns> The created table. </returns>
		MyDataTable BuildTableInNoSequence(MyDataTable parentTable, IMetaObject meta)
		{
			MyDataTable table = new MyDataTable(parentTable, meta);
			table.Columns.Add(Localizable.Strings.ObjectPath, typeof(string));

			// add element columns
			foreach (IMetaElement element in meta.Elements)
			{
				AddColumn(table, element, meta.GetElementIndex(element.Name));
			}

			// add key field column
			KeyColumn colKey = new KeyColumn(table.KeyFieldName, typeof(long));
			table.Columns.Add(colKey);

			// add field to hold relationship to parent table
			if (parentTable == null)
			{
				table.PrimaryKey = new [] { colKey };
			}
			else
			{
				KeyColumn colRelation = new KeyColumn(parentTable.KeyFieldName, typeof(long));
				table.Columns.Add(colRelation);
				table.PrimaryKey = new [] { colRelation, colKey };
			}
			AddMoreColumns(table, meta);

			// Tables are added here only after all columns and keys are set, and before
			// descendants are built, because AddRelation needs both tables to be in the DataSet.
			DataSet.Tables.Add(table);
			if (parentTable != null)
			{
				AddRelation(parentTable, table);
			}

			// add table for each child (lines are special) and push down the table key
			AddDescendents(table, meta);

			return table;
		}

	    /// <summary> Build a MyDataTable. </summary>
		/// <param name="parentTable"> The parent table (if an actual object). </param>
		/// <param name="meta"> The metaobject. </param>
		/// <returns> The build table. </returns>
		MyDataTable BuildTable(MyDataTable parentTable, IMetaObject meta)
		{
			ISupportsNodeSequence sequencedMeta = meta as ISupportsNodeSequence;
			if (sequencedMeta == null)
			{
				return BuildTableInNoSequence(parentTable, meta);
			}
			return BuildTableInSequence(parentTable, sequencedMeta);
		}

		/// <summary> For those who inherit from this guy, there is an option to
		/// overrride this to add more columns. We'll use it to stick in the
		/// user-defined column. </summary>
		/// <param name="table"> The table being built. </param>
		protected virtual void AddMoreColumns(DataTable table, IMetaObject meta)
		{
		}

		/// <summary> Helper function to make the table name. /// </summary>
		/// <param name="parentTable"> The datatable for the parent. </param>
		/// <param name="meta"> The metaobject. </param>
		/// <returns> A string that represents the table name. </returns>
		static string BuildTableName(MyDataTable parentTable, IMetaObject meta)
		{
			if (parentTable == null)
			{
				return meta.Name;
			}
			return parentTable.TableName + "." + meta.Name;
		}
		

		/// <summary> Add a column to the table.  Each column adds that element index to its end so that we don't
		/// accidentally have a column with the name of one of the table fields.  Just to be safe... </summary>
		/// <param name="table"> The datatable we are modifying. </param>
		/// <param name="element"> The metaelement we are examining. </param>
		/// <param name="elementIndex"> The index in the overall element list.  In this case, it isn't really necessary to calling
		/// GetElementIndex.  We could just use the for loop index. </param>
		void AddColumn(DataTable table, IMetaElement element, int elementIndex)
		{
			Type systemType = typeof(string);
			try
			{
				// Types outside the SupportsSort list, or types that throw CPException, fall back
				// to string.
				Type presumedType = element.DataType.GetSystemType();
				if (SupportsSort(presumedType))
				{
					systemType = presumedType;
				}
			}
			catch (CPException)
			{
				// using the default as setup above. object type is never supported by datatable.
			}

			// The element index is added to the column name, for example "Amount3", so a column
			// cannot clash with the path or key columns. The caption keeps the plain name.
			table.Columns.Add(element.Name + elementIndex, systemType).Caption = element.Name;
		}

		private bool SupportsSort(Type dataType)
		{
			return
				(dataType == typeof(string))
				|| (dataType == typeof(long))
				|| (dataType == typeof(double))
				|| (dataType == typeof(decimal))
				|| (dataType == typeof(bool))
				|| (dataType == typeof(DateTime))
				|| (dataType == typeof(DateTimeOffset))
				|| (dataType == typeof(TimeSpan));
		}

		void Add(MyDataTable parentTable, IDataObject obj)
		{
			long parentKey = 0;
			if (parentTable != null)
			{
				parentKey = GetParentKey(parentTable, obj.Meta);
			}
			Add(parentTable, obj, parentKey);
		}

		/// <summary>
		/// Adds an empty placeholder parent row when no key is recorded for the path, then
		/// remembers that key. The cache is read under the child path but written under the parent
		/// table name.
		/// </summary>
		private long GetParentKey(MyDataTable parentTable, IMetaObject meta)
		{
			if (_KeyTable.ContainsKey(BuildTableName(parentTable, meta)))
				return _KeyTable[BuildTableName(parentTable, meta)];

			long parentKey = 0;
			if (parentTable != null)
			{
				parentKey = _KeyTable[parentTable.TableName];
			}

			var parentObject = new CDataObject(meta, null, null);
			var key = Add(parentTable, parentObject, parentKey);

			_KeyTable[parentTable.TableName] = key;
			return key;
		}

		MyDataTable GetTable(MyDataTable parentTable, IMetaObject meta)
		{
			string tableName = BuildTableName(parentTable, meta);
			if (!DataSet.Tables.Contains(tableName))
			{
				return BuildTable(parentTable, meta);
			}
			return (MyDataTable) DataSet.Tables[tableName];
		}

		long Add(MyDataTable parentTable, IDataObject obj, long parentKey)
		{
			MyDataTable table = GetTable(parentTable, obj.Meta);
			DataRow row = table.NewRow();
			// A parentKey of 0 means no parent, so the relation column is left DBNull. Real keys
			// start at 1.
			if (parentTable != null && parentKey != 0)
			{
				row[parentTable.KeyFieldName] = parentKey;
			}

			long key = NextKey++;
			row[table.KeyFieldName] = key;
			row[Localizable.Strings.ObjectPath] = obj.Meta.Name;

			for (int i = 0; i < obj.Meta.Elements.Count; i++)
			{
				object value = obj.GetValue(i);
				if (value == null)
				{
					value = DBNull.Value;
				}
			  else if (MaxCellLength > 0)
			  {
			    // if the lenght of a value exceeds the maximum cell length specified
			    // the value is truncated at the maximum limit
			    string strValue = value as string;

			    if (strValue != null && strValue.Length > MaxCellLength)
			      value = strValue.Left(MaxCellLength);
			  }
				// An ArgumentException, such as a missing column or an unconvertible value, leaves
				// that cell empty and the row is still added.
				try
				{
					row[obj.Meta.Elements[i].Name + i] = value;
				}
				catch (ArgumentException)
				{
					// skip the element and continue looping if this happens
				}
			}

			AddMoreValues(obj, row);
			// The row is added before descendants, so child rows can refer to this key. Keys come
			// from one counter and are unique across all tables.
			table.Rows.Add(row);

			AddDescendents(table, obj, key);

			return key;
		}

		/// <summary> For those who inherit from this guy, there is an option to
		/// overrride this to add more values to the row. By default the error and
		/// warning messages of the object are set on the row. </summary>
		/// <param name="obj"> The dataobj that we are making into a table. </param>
		/// <param name="row"> The row being filled. </param>
		protected virtual void AddMoreValues(IDataObject obj, DataRow row)
		{
			CDataObject cdoObject = obj as CDataObject;
			if (cdoObject != null)
			{
				if (cdoObject.Messages != null)
				{
					foreach (LogMessageInfo lmi in cdoObject.Messages)
					{
						switch (lmi.MessageType)
						{
							// Error and warning messages both mark the row; info messages are
							// ignored. A message without a field index replaces any earlier row
							// error.
							case LogMessageType.Error:
							case LogMessageType.Warning:
								if (lmi.FieldIndex > -1)
								{
									row.SetColumnError(lmi.FieldName + lmi.FieldIndex, lmi.Message);
								}
								else
								{
									row.RowError = lmi.Message;
								}
								break;
						}
					}
				}
			}
		}

		/// <summary> Add the descendents from the dataobject and tie to the
		/// previous table. </summary>
		/// <param name="parentTable"> The table for the parent object. </param>
		/// <param name="obj"> The dataobject. </param>
		/// <param name="objKey"> The key of that table. </param>
		void AddDescendents(MyDataTable parentTable, IDataObject obj, long objKey)
		{
			for (int i = 0; i < obj.Meta.Children.Count; i++)
			{
				foreach (IDataObject child in obj.GetChild(i))
				{
					Add(parentTable, child, objKey);
				}
			}
			// Null references are skipped, so no row or table is created for them.
			for (int i = 0; i < obj.Meta.Referenced.Count; i++)
			{
				if (!obj.IsReferencedNull(i))
				{
					Add(parentTable, obj.GetReferenced(i), objKey);
				}
			}
		}
		/// <summary> Running count used to name the relations. </summary>
		int NextRelationId;

	    /// <summary> Running key count. </summary>
		long NextKey = 1;
	}
}
