/*
 * Reads an Avro data file as a stream of layout records. ReadHeaderRecord must run first: it opens
 * the Avro file reader over the base class's Stream, keeps the top-level record schema, and fills
 * the header with that schema's field names. Each ReadRecord call then pulls one Avro record.
 * Scalar fields go into the record's values, while nested records and arrays become referenced
 * objects and child collections through ReadReferencedRecords and ReadArrayRecords. Those two
 * recurse through CreateObject to any depth, taking each nested object from
 * Context.GetFromCacheOrCreate for the matching meta object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Avro;
using Avro.File;
using Avro.Generic;
using Newtonsoft.Json;
using GenericRecord = Avro.Generic.GenericRecord;
using Schema = Avro.Schema;

namespace Selmerel.Transfer
{
	internal class AvroReader : FileReader
	{
		/// <summary>
		/// Top-level schema of the open file; it stays null when that schema is not a record
		/// schema, and the header then has no fields.
		/// </summary>
		private Schema schema;

		/// <summary>
		/// One Avro Field per top-level schema field, in schema order, filled together with the
		/// header names.
		/// </summary>
		internal ArrayList AvroHeaderFields { get; } = new ArrayList();

		/// <summary>
		/// Null until ReadHeaderRecord opens the file; ReadRecord returns null while it is null.
		/// </summary>
		private IFileReader<GenericRecord> reader;
		private int _currentIndex;

		/// <summary>
		/// Name of the top-level record schema, or null when the file's schema is not a record.
		/// </summary>
		public string SchemaName;

        /// <summary>
        /// Initializes a new instance of the <see cref="AvroReader"/> class.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="context">The context.</param>
        public AvroReader(AvroLayout layout, IFlowRuntimeContext context,long startOffset = 0, long endOffset = 0)
            : base(layout, context, startOffset, endOffset)
        {
            Context = context;
			Init(layout);
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="AvroReader"/> class.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="options">The options.</param>
		public AvroReader(string filePath, FileReaderOptions options) : base(filePath, options)
		{
			// Avro headers come from the schema, so the flag is set on the passed options; this
			// constructor assigns no layout.
			options.FirstRowContainsHeaders = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AvroReader" /> class.
		/// </summary>
		/// <param name="layout">The layout.</param>
		/// <param name="filePath">The file path.</param>
		/// <param name="context">The context.</param>
		public AvroReader(AvroLayout layout, string filePath, IFlowRuntimeContext context) : base(layout, filePath)
		{
			Context = context;
			Init(layout);
		}

        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        /// <value>The options.</value>
        public AvroReaderOptions Options
		{
			// The as-cast yields null when the stored options are not AvroReaderOptions.
			get => _Options as AvroReaderOptions;
			set => _Options = value;
		}

        /// <summary>
        /// Initializes the specified layout.
        /// </summary>
        /// <param name="layout">The layout.</param>
		private void Init(AvroLayout layout)
		{
			// Assigned first because the header flag below is set through Options.
			Options = layout.ReaderOptions;
			Layout = layout;
			CanProvidePercentComplete = true;
			Options.FirstRowContainsHeaders = true;
		}

        /// <summary>
        /// Builds the layout from the file's Avro schema.
        /// </summary>
		protected override ILayout BuildLayoutFromFile()
		{
			var layoutBuilder = new AvroLayoutBuilder(FilePath, Options);
			// Carries the flow's document context, or null when no flow context was given.
			var webContextAdapter = new DesignerContext
			{
				DocumentContext = Context?.DocumentContext,
			};
			return layoutBuilder.Build(webContextAdapter);
		}

        /// <summary>
        /// Reads the next Avro record. Nested records and arrays become the record's referenced
        /// objects and children; scalar fields become its values, in schema order. Null at the end
        /// of the file.
        /// </summary>
		protected override Record ReadRecord()
		{
			if (reader == null || !reader.HasNext())
			{
				return null;
			}

			var avroRecord = reader.Next();
			_currentIndex++;

			// Values keep schema order but skip nested fields. For fields (id, address record,
			// name), RecordValues holds [id, name] and address becomes a referenced object.
			var record = Layout == null ? new Record() : new Record(Layout);

			for (int i = 0; i < avroRecord.Schema.Fields.Count; i++)
			{
				var value = avroRecord.GetValue(i);
				if (value is GenericRecord nestedRecord)
				{
					ReadReferencedRecords(nestedRecord, record, avroRecord.Schema.Fields[i].Name);
				}
				else if (value is object[] array)
				{
					// The field schema goes through CheckForUnionSchema before the cast; if the
					// result is not an ArraySchema, the item schema is null and the items are read
					// as scalars.
					ReadArrayRecords(array, record, (AvroLayoutBuilder.CheckForUnionSchema(avroRecord.Schema.Fields[i].Schema)
						as ArraySchema)?.ItemSchema, avroRecord.Schema.Fields[i].Name);
				}
				else
				{
					record.RecordValues.Add(value);
				}
			}

			return record;
		}

        /// <summary>
        /// Reads the header record.
        /// </summary>
		protected override void ReadHeaderRecord()
		{
            // The header is read only once, so repeated calls do not reopen the Avro reader over
            // the stream.
            if (HeaderRecord != null)
			{
				return;
			}

			try
			{
                reader = DataFileReader<GenericRecord>.OpenReader(Stream);
                schema = reader.GetSchema() as RecordSchema;

				SchemaName = schema?.Name;

				// Created before the schema check, so a non-record schema still yields an empty,
				// non-null header.
				HeaderRecord = new Record();

                if (schema == null)
                    return;

				foreach (var field in ((RecordSchema)schema).Fields)
				{
					AvroHeaderFields.Add(field);
					HeaderRecord.RecordValues.Add(field.Name);
				}
			}
			catch (SchemaParseException ex)
			{
				// Schema parse errors keep the library's message; any other failure gets the
				// generic localized Avro access error.
				throw new TransferException(ex.Message);
			}
			catch (Exception)
			{ 
				throw new TransferException(Localization.Localizable.Messages.ErrorAccessingAvroFile.Text); ;
			}
		}

		/// <summary>
		/// Adds one child object per array item to the collection named by the last dot-separated
		/// segment of childName. A record item gets a fresh child whose referenced slot, found by
		/// the item schema's name, holds the object CreateObject builds; a scalar item becomes the
		/// child's first value.
		/// </summary>
		private void ReadArrayRecords(IEnumerable<object> avroRecordsArray, RecordObject record, Schema itemSchema, string childName)
		{
			itemSchema = AvroLayoutBuilder.CheckForUnionSchema(itemSchema);

			if (childName == null)
			{
				return;
			}

			childName = GetMemberName(childName);
			IList collectionList = null;
			int referencedIndex = 0;
			var index = record.Meta.GetChildIndex(childName);

			if (itemSchema is RecordSchema)
			{
				// Looked up once, since every item shares the same item schema.
				referencedIndex = record.Meta.Children[childName].Referenced.IndexOf(itemSchema.Name);
			}
			else
			{
				collectionList = record.Children[index];
			}

			foreach (var collectionItem in avroRecordsArray)
			{

				if (itemSchema is RecordSchema)
				{
					var metaReferenced = record.Meta.Children[childName].Referenced[itemSchema.Name];
					collectionList = record.Children[index];
					var childCollection = Context.GetFromCacheOrCreate(((IList)record.Meta.Children)[index] as IMetaObject);
					var referenced = CreateObject(collectionItem as GenericRecord, metaReferenced);
					childCollection.SetReferenced(referenced, referencedIndex);
					collectionList.Add(childCollection);
				}
				else
				{
					var childObject = Context.GetFromCacheOrCreate(((IList)record.Meta.Children)[index] as IMetaObject);
					childObject.SetValue(0, collectionItem);

					collectionList?.Add(childObject);
				}
			}
		}

		/// <summary>
		/// Builds the nested record with CreateObject and stores it in the referenced slot matching
		/// the member name's last dot-separated segment.
		/// </summary>
		private void ReadReferencedRecords(GenericRecord referencedAvroRecord, RecordObject record, string memberName)
		{
			if (memberName == null)
			{
				return;
			}

			var referencedIndex = record.Meta.GetReferencedIndex(GetMemberName(memberName));
			var metaReferenced = record.Meta.GetReferencedAt(referencedIndex);

			var referenced = CreateObject(referencedAvroRecord, metaReferenced);
			record.SetReferenced(referenced, referencedIndex);
		}

		private static string GetMemberName(string memberName)
		{
			// "order.customer" gives "customer"; a name without dots is returned unchanged.
			return memberName.Split(".").Last();
		}

		/// <summary>
		/// Mirrors ReadRecord for a nested record. Nested records and arrays go back through
		/// ReadReferencedRecords and ReadArrayRecords, and the scalar values are set at once, in
		/// schema order.
		/// </summary>
		private RecordObject CreateObject(GenericRecord referencedAvroRecord, IMetaObject meta)
		{
			var referencedObject = Context.GetFromCacheOrCreate(meta);

			var referencedChildValues = new ArrayList();
			// If referencedAvroRecord is null, the lifted comparison is false, so the loop is
			// skipped and the object gets an empty value list.
			for (int i = 0; i < referencedAvroRecord?.Schema?.Fields.Count; i++)
			{
				if (referencedAvroRecord.GetValue(i) is GenericRecord nestedGenericReferencedRecord)
				{
					ReadReferencedRecords(nestedGenericReferencedRecord, referencedObject, referencedAvroRecord.Schema?.Fields[i].Name);
				}
				else if (referencedAvroRecord.GetValue(i) is object[] array)
				{
					ReadArrayRecords(array, referencedObject, (AvroLayoutBuilder.CheckForUnionSchema(referencedAvroRecord.Schema?.Fields[i].Schema)
						as ArraySchema)?.ItemSchema, referencedAvroRecord.Schema?.Fields[i].Name);
				}
				else
				{
					referencedChildValues.Add(referencedAvroRecord.GetValue(i));
				}
			}

			referencedObject.SetValues(referencedChildValues);
			return referencedObject;
		}
	}
}
