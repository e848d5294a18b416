/*
 * Runs a PartiQL statement against DynamoDB and serves each returned item as a record. Open blocks
 * on the async calls and loads every page into one in-memory list before any record is read, and
 * ReadNextRecord then walks that list under a lock. Each item's attributes map onto the layout
 * metadata. Scalars become named values, maps become referenced objects, and lists and sets become
 * child collections, with nested lists and maps handled recursively. List, map and set attributes
 * whose names are not in the metadata are dropped.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Amazon.DynamoDBv2;
using Amazon.DynamoDBv2.Model;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.NoSql;
using System.IO;

namespace Selmerel.Transfer
{
	public class DynamoDbReader : BaseReader
	{
		private IEnumerator<Dictionary<string, AttributeValue>> _Reader;
		private readonly DynamoDbLayout DynamoDbLayout = null;
		protected DataflowItemDataSourceDynamoDb ItemData { get; set; }

		private readonly object _Locker = new object();
		private string partiql;
		private List<Dictionary<string, AttributeValue>> _AllData;

		public DynamoDbReader(IFlowRuntimeContext context, DataflowItemDataSourceDynamoDb itemData)
		{
			Context = context;
			ItemData = itemData;
			Layout = itemData.Layout;
			if (itemData.Layout is DynamoDbLayout dynamoDbLayout)
			{
				DynamoDbLayout = dynamoDbLayout;
			}
		}

		/// <summary>
		/// The whole result set is held in _AllData, so memory use grows with the size of the query
		/// result.
		/// </summary>
		public override void Open()
		{
			try
			{
				var dynamoDbConnection = new DynamoDbConnection(ItemData.DbInfo);
				partiql = GetPartiql();
				ExecuteStatementRequest request = new ExecuteStatementRequest
				{
					Statement = partiql
				};
				var response = dynamoDbConnection.DynamoClient.ExecuteStatementAsync(request).Result;
				_AllData = response.Items;
				// Paging continues only when NextToken is non-empty. Once started, it
				// follows NextToken until the token comes back empty.
				if (!string.IsNullOrEmpty(response.NextToken))
				{
					PaginatedRequest(dynamoDbConnection.DynamoClient, partiql, response.NextToken);
				}				
				_Reader = _AllData.GetEnumerator();
				TraceWriter.WriteJobTraceSql(
					TraceEvent.DataSourceQuery,
					string.Format(Localizable.Strings.ExecutingQueryForSourceP0, Name), partiql);
			}
			catch (Exception exp)
			{
				throw exp;
			}
		}

		/// <summary>
		/// Each page's items are appended to _AllData. The loop ends when the service returns an
		/// empty NextToken.
		/// </summary>
		protected void PaginatedRequest(AmazonDynamoDBClient client, string partiql, string tokenexi)
		{
			do
			{
				ExecuteStatementRequest request = new ExecuteStatementRequest
				{
					Statement = partiql,
					NextToken = tokenexi
				};
				var response = client.ExecuteStatementAsync(request).Result;
				tokenexi = response.NextToken;
				_AllData?.AddRange(response.Items);
			} while (!string.IsNullOrEmpty(tokenexi));
		}

		protected virtual string GetPartiql()
		{
			if (string.IsNullOrEmpty(ItemData?.TableName))
			{
				return string.Empty;
			}

			return DynamoDbLayout?.GetPartiql(ItemData);
		}

		protected override RecordObject ReadNextRecord()
		{
			lock (_Locker)
			{
				var reader = _Reader;
				return ReadRecord(reader);
			}
		}

		/// <summary>
		/// As in the Cassandra reader, _Terminating is checked on both sides of MoveNext. Failures
		/// are wrapped in a ReaderException and passed to ThrowException.
		/// </summary>
		internal RecordObject ReadRecord(IEnumerator<Dictionary<string, AttributeValue>> reader)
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
				ThrowException(new ReaderException(exception.Message, exception));
				return null;
			}
		}

		private RecordObject Read(Dictionary<string, AttributeValue> row)
		{
			// return empty record if row is null
			if (row is null)
			{
				return new RecordObject();
			}

			var dataObject = new CDataObject(ItemData.Layout.Meta);
		
			TraverseColumns(row, dataObject);

			return new RecordObject(dataObject);
		}

		/// <summary>
		/// An attribute that is neither a non-empty map nor a non-empty list, which includes
		/// scalars and sets, goes to InternalValues. A non-empty map goes to SetMaps and a
		/// non-empty list to SetLists.
		/// </summary>
		private void TraverseColumns(Dictionary<string, AttributeValue> columns, CDataObject dataObject)
		{
			foreach (var column in columns)
			{
				if (column.Value != null && column.Value.M.Count == 0 && column.Value.L.Count == 0)
				{
					InternalValues(column.Value, dataObject, column.Key);
				}
				else if (column.Value.M.Count > 0)
				{
					SetMaps(column.Value.M, dataObject, column.Key);
				}
				else if (column.Value.L.Count > 0)
				{
					SetLists(column.Value.L, dataObject, column.Key);
				}
			}
		}

		/// <summary>
		/// Scalars are stored as strings. A BOOL true becomes "True", a number keeps its wire text
		/// such as "12.5", and a NULL becomes the text "null".
		/// </summary>
		private void InternalValues(AttributeValue item, CDataObject dataObject, string name)
		{
			if (item.B is not null || item.IsBOOLSet || item.N is not null || item.S is not null || item.NULL == true)
			{
				var value = GetScalarValue(item);

				ReadElement(dataObject, name, value.ToString());
			}
			else if (item.L.Count > 0)
			{
				SetLists(item.L, dataObject, name);
			}
			else if (item.M.Count > 0)
			{
				SetMaps(item.M, dataObject, name);
			}
			else if (item.SS.Count > 0 || item.NS.Count > 0 || item.BS.Count > 0)
			{
				CheckForSets(item, dataObject, name);
			}
		}

		/// <summary>
		/// The first element's type decides which elements are kept. For [S "a", N "1", S "b"] only
		/// "a" and "b" are added. Elements with no scalar or set type, such as nested lists and
		/// maps, give null from GetDataType and are always kept.
		/// </summary>
		private void SetLists(List<AttributeValue> item, CDataObject dataObject, string name)
		{
			var cIndex = dataObject.Meta.GetChildIndex(name);
			if (cIndex != -1)
			{
				var child = dataObject.Meta.GetChildAt(cIndex);
				string type = GetDataType(item[0]);

				for (int i = 0; i < item.Count; i++)
				{
					if (GetDataType(item[i]) == type || GetDataType(item[i]) == null)
					{
						var itemDataObject = new CDataObject(child);
						InternalValues(item[i], itemDataObject, "Item");
						dataObject.Children[cIndex].Add(itemDataObject);
					}
				}
			}
		}

		/// <summary>
		/// A map fills the referenced slot of the same name, and its attributes are traversed as
		/// columns of the new object.
		/// </summary>
		private void SetMaps(Dictionary<string, AttributeValue> Item, CDataObject dataObject, string name)
		{
			var rIndex = dataObject.Meta.GetReferencedIndex(name);
			if (rIndex != -1)
			{
				var rChild = dataObject.Meta.GetReferencedAt(rIndex);
				if (Item.Values.Count > 0)
				{
					var itemDataObject = new CDataObject(rChild);
					TraverseColumns(Item, itemDataObject);
					dataObject.SetReferenced(itemDataObject, rIndex);
				}
			}
		}

		/// <summary>
		/// Only the first non-empty set kind is read, checked in the order SS, NS, BS.
		/// </summary>
		private void CheckForSets(AttributeValue item, CDataObject dataObject, string name)
		{
			if (item.SS.Count > 0)
			{
				PopulateSets(item.SS, dataObject, name);
			}
			else if (item.NS.Count > 0)
			{
				PopulateSets(item.NS, dataObject, name);
			}
			else if (item.BS.Count > 0)
			{
				PopulateBinarySets(item.BS, dataObject, name);
			}
		}

		/// <summary>
		/// Each binary set member is stored as its Base64 text.
		/// </summary>
		private void PopulateBinarySets(List<MemoryStream> Items, CDataObject dataObject, string name)
		{
			var cIndex = dataObject.Meta.GetChildIndex(name);
			if (cIndex != -1)
			{
				var child = dataObject.Meta.GetChildAt(cIndex);
				foreach (MemoryStream item in Items)
				{
					var itemDataObject = new CDataObject(child);
					var bytes = item.ToArray();
					ReadElement(itemDataObject, "Item", Convert.ToBase64String(bytes));
					dataObject.Children[cIndex].Add(itemDataObject);
				}
			}
		}

		/// <summary>
		/// Number set members stay as the strings DynamoDB returns; they are not parsed.
		/// </summary>
		private void PopulateSets(List<string> Items, CDataObject dataObject, string name)
		{
			var cIndex = dataObject.Meta.GetChildIndex(name);
			if (cIndex != -1)
			{
				var child = dataObject.Meta.GetChildAt(cIndex);
				foreach (string item in Items)
				{
					var itemDataObject = new CDataObject(child);
					ReadElement(itemDataObject, "Item", item);
					dataObject.Children[cIndex].Add(itemDataObject);
				}
			}
		}

		/// <summary>
		/// When several fields are set, the first in the order B, BOOL, N, S, NULL wins, and binary
		/// data comes back as Base64.
		/// </summary>
		private object GetScalarValue(AttributeValue item)
		{
			if (item.B is not null)
			{
				var bytes = item.B.ToArray();
				return Convert.ToBase64String(bytes);
			}
			else if (item.IsBOOLSet)
			{
				return item.BOOL;
			}
			else if (item.N is not null)
			{
				return item.N;
			}
			else if (item.S is not null)
			{
				return item.S;
			}
			else if (item.NULL == true)
			{
				return "null";
			}

			return null;
		}

		/// <summary>
		/// Returns the type name used by SetLists to compare list elements. Lists, maps and empty
		/// sets are not detected and give null.
		/// </summary>
		private string GetDataType(AttributeValue item)
		{
			if (item.B is not null)
				return nameof(DynamoDbInternalTypes.B);
			if (item.BS.Count > 0)
				return nameof(DynamoDbInternalTypes.BS);
			if (item.IsBOOLSet)
				return nameof(DynamoDbInternalTypes.BOOL);
			if (item.N is not null)
				return nameof(DynamoDbInternalTypes.N);
			if (item.NS.Count > 0)
				return nameof(DynamoDbInternalTypes.NS);
			if (item.S is not null)
				return nameof(DynamoDbInternalTypes.S);
			if (item.SS.Count > 0)
				return nameof(DynamoDbInternalTypes.SS);
			if (item.NULL == true)
				return nameof(DynamoDbInternalTypes.NULL);

			return null;
		}

		/// <summary>
		/// Unlike the Cassandra reader, the value is stored without any type conversion.
		/// </summary>
		private void ReadElement(CDataObject dataObject, string name, object value)
		{
			dataObject.SetValue(name, value);
		}
	}

}
