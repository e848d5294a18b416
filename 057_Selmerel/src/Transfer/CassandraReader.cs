/*
 * Runs one CQL query against Cassandra and turns each returned row into a record tree, one row per
 * call. Open builds the query through the layout, executes it and keeps both the row set, whose
 * column metadata drives decoding, and an enumerator over its rows. ReadNextRecord takes a lock
 * around that shared enumerator, and ReadRecord advances it, decodes the row, stamps it with an
 * interlocked record counter and traces it. Scalar columns become named values. List, set and map
 * columns fill child collections, and tuple columns fill referenced objects, at slots given by
 * running counters that advance in column order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Selmerel.Core;
using Cassandra;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.NoSql;
using System.ComponentModel;
using System.Numerics;
using System.Net;
using CDataObject = Selmerel.Core.CDataObject;
using PathCache = Selmerel.Core.PathCache;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Open must run before reading; until then the enumerator is null and ReadRecord returns null
	/// at once.
	/// </summary>
	public class CassandraReader : BaseReader
	{
		private IEnumerator<Row> _Reader;
		private RowSet RowSet;
		protected DataflowItemDataSourceCassandra ItemData { get; set; }

		private readonly object _Locker = new object();
		private CassandraLayout CassandraLayout;

		public CassandraReader(IFlowRuntimeContext context, DataflowItemDataSourceCassandra itemData)
		{
			Context = context;
			ItemData = itemData;
			Layout = itemData.Layout;
			if (itemData.Layout is CassandraLayout cassandraLayout)
			{
				CassandraLayout = cassandraLayout;
			}
		}

		/// <summary>
		/// The row set is kept in a field because Read needs its Columns to know each value's name
		/// and type code.
		/// </summary>
		public override void Open()
		{
			var connection = new CassandraConnection(ItemData.DbInfo);
			var cql = GetCql();
			var session = connection.Cluster.Connect();

			RowSet = session.Execute(cql);
			TraceWriter.WriteJobTraceSql(
				TraceEvent.DataSourceQuery,
				string.Format(Localizable.Strings.ExecutingQueryForSourceP0, Name), cql);
			_Reader = RowSet.GetEnumerator();
		}

		/// <summary>
		/// Returns an empty query when the table name or reader options are missing, and null when
		/// the layout is not a CassandraLayout; the previewing flag is passed on to the layout's
		/// query builder.
		/// </summary>
		protected virtual string GetCql()
		{
			if (string.IsNullOrEmpty(ItemData?.TableName) || ItemData?.ReaderOptions == null)
			{
				return string.Empty;
			}

			return CassandraLayout?.GetCql(ItemData.DbInfo, ItemData.TableName, ItemData.ReaderOptions, Context.IsPreviewing);
		}

		/// <summary>
		/// The lock makes MoveNext and the read of Current happen as one step, so concurrent
		/// callers never get the same row.
		/// </summary>
		protected override RecordObject ReadNextRecord()
		{
			lock (_Locker)
			{
				var reader = _Reader;
				return ReadRecord(reader);
			}
		}

		/// <summary>
		/// _Terminating is checked both before and after MoveNext, so a stop request that arrives
		/// while the next page is fetched still ends the read with null. A failure is wrapped in a
		/// ReaderException and handed to ThrowException; null is returned if that call comes back.
		/// </summary>
		internal RecordObject ReadRecord(IEnumerator<Row> reader)
		{
			if (_Terminating)
			{
				return null;
			}

			try
			{
				if (reader == null || !reader.MoveNext() || _Terminating)
				{
					return null;
				}

				// read current record
				var parentDataObject = Read(reader.Current);

				// increment index
				parentDataObject.RecordIndex = Interlocked.Increment(ref _CurrentRecordNumber);

				TraceWriter.WriteRecordTrace(TraceEvent.DataSourceRead, Name, parentDataObject);

				return parentDataObject;
			}
			catch (Exception exception)
			{
				base.ThrowException(new ReaderException(exception.Message, exception));
				return null;
			}
		}

		/// <summary>
		/// List, set and map columns fill a child collection slot; every other complex type, such
		/// as a tuple, fills a referenced slot.
		/// </summary>
		private bool IsChildrenType(ColumnTypeCode type)
		{
			return type == ColumnTypeCode.List || type == ColumnTypeCode.Set || type == ColumnTypeCode.Map;
		}

		/// <summary>
		/// Values are matched to metadata by position, so row[j] is described by columns[j]. The
		/// slot counters start at zero for every row.
		/// </summary>
		private RecordObject Read(Row row)
		{
			// return empty record if required rowset is null
			if (RowSet is null)
			{
				return new RecordObject();
			}

			var dataObject = new CDataObject(ItemData.Layout.Meta, null);

			var cIndex = 0;
			var rIndex = 0;
			var rowSet = RowSet;
			var columns = rowSet.Columns;

			for (var j = 0; j < row.Length; j++)
			{
				var value = row[j];

				if (ItemData.IsComplexDataType(columns[j].TypeCode))
				{
					ReadComplexTypes(columns[j].TypeCode, value, columns[j].TypeInfo, dataObject, ref cIndex, ref rIndex);
				}
				else
				{
					ReadElement(dataObject, columns[j].Name, value);
				}
			}

			return new RecordObject(dataObject);
		}

		/// <summary>
		/// The post-increment hands the current slot to the callee and moves the counter on. For
		/// example, columns list, tuple, map take child 0, referenced 0 and child 1 in that order.
		/// </summary>
		private void ReadComplexTypes(ColumnTypeCode code, object value, IColumnInfo columnInfo, CDataObject dataObject, ref int cIndex, ref int rIndex)
		{
			if (IsChildrenType(code))
			{
				ReadComplexTypes(value, columnInfo, dataObject, cIndex++, rIndex);
			}
			else
			{
				ReadComplexTypes(value, columnInfo, dataObject, cIndex, rIndex++);
			}
		}

		/// <summary>
		/// A column info that matches none of the four cases adds nothing to the object.
		/// </summary>
		private void ReadComplexTypes(object value, IColumnInfo columnInfo, CDataObject dataObject, int cIndex, int rIndex)
		{
			switch (columnInfo)
			{
				case ListColumnInfo list:
					ReadCollection(list.ValueTypeCode, value, list, dataObject, cIndex, rIndex);
					break;
				case MapColumnInfo map:
					ReadMap(value, map, dataObject, cIndex, rIndex);
					break;
				case SetColumnInfo set:
					ReadCollection(set.KeyTypeCode, value, set, dataObject, cIndex, rIndex);
					break;
				case TupleColumnInfo tuple:
					ReadTuple(value, tuple, dataObject, cIndex, rIndex);
					break;
			}
		}

		/// <summary>
		/// A null collection still adds one empty child object, so the slot is never left empty.
		/// Each item gets its own counters starting at zero because nested slots are counted within
		/// the item's own metadata.
		/// </summary>
		private void ReadCollection(ColumnTypeCode code, object value, IColumnInfo columnInfo, CDataObject dataObject, int cIndex, int rIndex)
		{
			var child = dataObject.Meta.GetChildAt(cIndex);

			// return empty object if value is not available.
			if (value == null)
			{
				dataObject.Children[cIndex].Add(new CDataObject(child, null));
				return;
			}

			var collection = (System.Collections.IEnumerable)value;
			foreach (var item in collection)
			{
				var itemDataObject = new CDataObject(child, null);

				var i = 0;
				var j = 0;

				if (ItemData.IsComplexDataType(code))
				{
					if (columnInfo is ListColumnInfo list)
					{
						ReadComplexTypes(code, item, list.ValueTypeInfo, itemDataObject, ref i, ref j);
					}
					else
					{
						ReadComplexTypes(code, item, ((SetColumnInfo)columnInfo).KeyTypeInfo, itemDataObject, ref i, ref j);
					}
				}
				else
				{
					// Scalar items are stored under the fixed field name "Item".
					ReadElement(itemDataObject, "Item", item);
				}

				dataObject.Children[cIndex].Add(itemDataObject);
			}
		}

		/// <summary>
		/// A null map adds one empty child. Entries whose value is null are skipped together with
		/// their key, and scalar keys and values are stored as "Key" and "Value".
		/// </summary>
		private void ReadMap(object value, MapColumnInfo mapInfo, CDataObject dataObject, int cIndex, int rIndex)
		{
			var rChild = dataObject.Meta.GetChildAt(cIndex);

			// return empty object if value is not available.
			if (value == null)
			{
				dataObject.Children[cIndex].Add(new CDataObject(rChild, null));
				return;
			}

			var collection = (System.Collections.IDictionary)value;
			foreach (System.Collections.DictionaryEntry e in collection)
			{
				if (e.Value is null)
				{
					continue;
				}

				int cIndex_temp, rIndex_temp, cIndex_temp2, rIndex_temp2;
				cIndex_temp = rIndex_temp = cIndex_temp2 = rIndex_temp2 = 0;
				var itemDataObject = new CDataObject(rChild, null);

				if (ItemData.IsComplexDataType(mapInfo.KeyTypeCode))
				{
					ReadComplexTypes(mapInfo.KeyTypeCode, e.Key, mapInfo.KeyTypeInfo, itemDataObject, ref cIndex_temp,
						ref rIndex_temp);
				}
				else
				{
					ReadElement(itemDataObject, "Key", e.Key);
				}

				if (ItemData.IsComplexDataType(mapInfo.ValueTypeCode))
				{
					// The value continues from the key's counters, so its slot in itemDataObject
					// follows any slot the key already took.
					ReadComplexTypes(mapInfo.ValueTypeCode, e.Value, mapInfo.ValueTypeInfo, itemDataObject, ref cIndex_temp,
						ref rIndex_temp);
				}
				else
				{
					ReadElement(itemDataObject, "Value", e.Value);
				}

				dataObject.Children[cIndex].Add(itemDataObject);
			}
		}

		/// <summary>
		/// A null tuple still sets an empty referenced object at its slot.
		/// </summary>
		private void ReadTuple(object value, TupleColumnInfo tupleInfo, CDataObject dataObject, int cIndex, int rIndex)
		{
			var rChild = dataObject.Meta.GetReferencedAt(rIndex);

			// return empty object if value is not available.
			if (value is null)
			{
				dataObject.SetReferenced(new CDataObject(rChild, null), rIndex);
				return;
			}

			var tupleDataObject = new CDataObject(rChild, null);

			// Tuple elements are read by reflection, and element i is matched to
			// tupleInfo.Elements[i] by the order the properties are enumerated in. Scalar elements
			// are named from 1, so a tuple of int and text gives Value1 and Value2.
			var properties = ToDictionary(value);
			int i = 0;
			int rTempIndex = 0;
			int cTempIndex = 0;
			foreach (var property in properties)
			{
				if (ItemData.IsComplexDataType(tupleInfo.Elements[i].TypeCode))
				{
					ReadComplexTypes(tupleInfo.Elements[i].TypeCode, property.Value, tupleInfo.Elements[i].TypeInfo,
						tupleDataObject, ref rTempIndex, ref cTempIndex);
				}
				else
				{
					ReadElement(tupleDataObject, "Value" + (i + 1), property.Value);
				}

				i++;
			}

			dataObject.SetReferenced(tupleDataObject, rIndex);
		}

		private void ReadElement(CDataObject dataObject, string name, object value)
		{
			dataObject.SetValue(name, ProcessValue(value));
		}

		private object ProcessValue(object value)
		{
			switch (value)
			{
				case LocalDate date:
					// Cassandra's driver-specific date, time, tinyint, varint and inet values are
					// converted to plain CLR types. For example, sbyte -1 becomes short -1, and a
					// varint beyond long range throws OverflowException.
					return date.ToDateTimeOffset().Date;
				case LocalTime time:
					return time.ToString();
				case sbyte sbyteValue:
					return (short)sbyteValue;
				case BigInteger integerValue:
					return (long)integerValue;
				case IPAddress ipAddressValue:
					return ipAddressValue.ToString();
				default:
					return value;
			}
		}

		/// <summary>
		/// Builds a map from each property name to its value on the given object, in the order
		/// TypeDescriptor returns the properties.
		/// </summary>
		public IDictionary<object, object> ToDictionary(object source)
		{
			var dictionary = new Dictionary<object, object>();

			foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(source))
			{
				if (prop is null)
				{
					continue;
				}

				var propertyValue = prop.GetValue(source);
				dictionary.Add(prop.Name, propertyValue);
			}

			return dictionary;
		}
	}
}
