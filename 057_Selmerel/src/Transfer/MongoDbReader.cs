using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Localization;
using Selmerel.NoSql;
using MongoDB.Bson;
using MongoDB.Driver;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Reads the documents of a MongoDB collection, filtered by the item's filter expression, sorted by its
	/// sort keys and cut by its skip and limit counts, and turns each document into a record of the item's
	/// layout: the record's referenced object named after the collection holds the document; nested
	/// documents fill referenced objects and arrays fill child collections, as BsonTextMetaBuilder laid them out.
	/// </summary>
	public class MongoDbReader : BaseReader
	{
		private const string ArrayValueName = "__data__";

		private IEnumerator<BsonDocument> _Reader;
		private readonly object _Locker = new object();
		protected DataflowItemDataSourceMongoDb ItemData { get; set; }

		public MongoDbReader(IFlowRuntimeContext context, DataflowItemDataSourceMongoDb itemData)
		{
			Context = context;
			ItemData = itemData;
			Layout = itemData.Layout;
		}

		public override void Open()
		{
			var collection = MongoDbMetaDataHelper.GetMongoCollection(ItemData.GetConnection(), ItemData.MongoCollectionName);
			var readerOptions = new MongoReaderOptions
			{
				MongoCollection = collection,
				FilterDefinition = GetFilter(collection),
				SortDefinition = GetSort(),
				Skip = ItemData.SkipDocument > 0 ? ItemData.SkipDocument : null,
				Limit = ItemData.DocumentLimit > 0 ? ItemData.DocumentLimit : null,
				AllowDiskUse = ItemData.DbInfo.AllowDiskUse
			};

			_Reader = MongoDbMetaDataHelper.GetDocuments(readerOptions, ItemData.SortKeys.Count > 0);
			TraceWriter.WriteJobTraceSql(
				TraceEvent.DataSourceQuery,
				string.Format(Localizable.Strings.ExecutingQueryForSourceP0, Name), readerOptions.FilterDefinition?.ToString() ?? "{}");
		}

		/// <summary>
		/// The filter of the item's expression text, or null (every document) when there is none.
		/// </summary>
		private FilterDefinition<BsonDocument> GetFilter(IMongoCollection<BsonDocument> collection)
		{
			var expression = MongoDbMetaDataHelper.BuildExpression(ItemData.FilterExpressionText, ItemData.CreateInterpreter(Context));
			if (expression == null)
			{
				return null;
			}

			var visitor = new MongoDbVisitor(collection);
			visitor.Process(expression);
			return visitor.Result;
		}

		/// <summary>
		/// The sort keys in order; a key picked from the layout tree drops its leading collection name.
		/// </summary>
		private SortDefinition<BsonDocument> GetSort()
		{
			if (ItemData.SortKeys.Count == 0)
			{
				return null;
			}

			var prefix = ItemData.MongoCollectionName?.Replace(".", "_") + ".";
			var sorts = ItemData.SortKeys.Select(key =>
			{
				var field = key.FieldName.StartsWith(prefix) ? key.FieldName.Substring(prefix.Length) : key.FieldName;
				return key.IsDescending ? Builders<BsonDocument>.Sort.Descending(field) : Builders<BsonDocument>.Sort.Ascending(field);
			});
			return Builders<BsonDocument>.Sort.Combine(sorts);
		}

		/// <summary>
		/// The lock serializes MoveNext and Current on the one shared cursor.
		/// </summary>
		protected override RecordObject ReadNextRecord()
		{
			lock (_Locker)
			{
				if (_Terminating)
				{
					return null;
				}

				try
				{
					if (_Reader == null || !_Reader.MoveNext() || _Terminating)
					{
						return null;
					}

					var record = Read(_Reader.Current);
					record.RecordIndex = Interlocked.Increment(ref _CurrentRecordNumber);

					TraceWriter.WriteRecordTrace(TraceEvent.DataSourceRead, Name, record);

					return record;
				}
				catch (Exception exception)
				{
					ThrowException(new ReaderException(exception.Message, exception));
					return null;
				}
			}
		}

		private RecordObject Read(BsonDocument document)
		{
			var meta = ItemData.Layout.Meta;
			var dataObject = new CDataObject(meta, null);

			// The document goes to the collection's referenced object; a layout without one holds the
			// document's fields itself.
			if (meta.Referenced.Count > 0)
			{
				var documentObject = new CDataObject(meta.GetReferencedAt(0), null);
				Fill(documentObject, CustomBsonTypeMapper.MapToDotNetValue(document));
				dataObject.SetReferenced(documentObject, 0);
			}
			else
			{
				Fill(dataObject, CustomBsonTypeMapper.MapToDotNetValue(document));
			}

			return new RecordObject(dataObject);
		}

		/// <summary>
		/// Names are matched as BsonTextMetaBuilder wrote them (dots and at signs removed, trimmed); values
		/// the layout has no place for are left out.
		/// </summary>
		private void Fill(CDataObject dataObject, IDictionary<string, object> values)
		{
			var meta = dataObject.Meta;
			foreach (var entry in values)
			{
				var name = entry.Key.Replace(".", "").Replace("@", "").Trim();
				switch (entry.Value)
				{
					case IDictionary<string, object> document:
						var rIndex = meta.GetReferencedIndex(name);
						if (rIndex >= 0)
						{
							var referenced = new CDataObject(meta.GetReferencedAt(rIndex), null);
							Fill(referenced, document);
							dataObject.SetReferenced(referenced, rIndex);
						}

						break;
					case byte[] bytes:
						SetValue(dataObject, name, bytes);
						break;
					case IList list:
						var cIndex = meta.GetChildIndex(name);
						if (cIndex >= 0)
						{
							var childMeta = meta.GetChildAt(cIndex);
							foreach (var item in list)
							{
								var child = new CDataObject(childMeta, null);
								if (item is IDictionary<string, object> itemDocument)
								{
									Fill(child, itemDocument);
								}
								else
								{
									SetValue(child, ArrayValueName, item);
								}

								dataObject.Children[cIndex].Add(child);
							}
						}

						break;
					default:
						SetValue(dataObject, name, entry.Value);
						break;
				}
			}
		}

		private static void SetValue(CDataObject dataObject, string name, object value)
		{
			var index = dataObject.Meta.GetElementIndex(name);
			if (index < 0)
			{
				return;
			}

			// Binary values are kept as they are; the others are converted to the element's type.
			if (value is byte[])
			{
				dataObject.SetValue(index, value);
			}
			else
			{
				dataObject.SetConvertedValue(index, value);
			}
		}
	}
}
