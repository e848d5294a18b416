/*
 * Holds one transfer record: element values, referenced single objects and child lists, plus
 * messages, a status, a write action and a per-field update mask. Error and warning flags move
 * upward. Setting one on a record marks each RecordObject ancestor through the Descendents
 * setters, and OnParentChanged does the same when a record that already has errors is attached. A
 * record tree is written and read in a fixed binary layout, and WriteData and ReadData must keep
 * the same field order as they recurse into children and referenced records. RecordObjectMethods
 * adds JSON array output and a search for the first message in a tree.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	[Serializable]
	[DebuggerDisplay("{GetType().Name} {Meta.Name}")]
	[DebuggerTypeProxy(typeof(IDataObjectDebuggerProxy))]
	public class RecordObject : CDataObject, ISerializable, IDataObjectWithDbAction
	{
		/// <summary>
		/// FieldNeedsUpdate creates this on first read; while it is still null,
		/// WriteFieldsNeedUpdateArray writes a zero count.
		/// </summary>
		[NonSerialized] internal BitArray _FieldNeedsUpdate;
		[NonSerialized] internal object Tag;
		private bool _DescendentsHaveErrors;
		private bool _DescendentsHaveWarnings;
		/// <summary>
		/// This is the stored status; the RecordStatus getter reports Error over it whenever this
		/// record, its descendants or its source records have errors.
		/// </summary>
		private RecordStatus _RecordStatus;
		/// <summary>
		/// SourceRecords creates this on first read; HasErrors and HasWarnings test the field for
		/// null first, so checking them does not allocate a list.
		/// </summary>
		protected RecordList _SourceRecords;

		public bool RequiresPreProcessing { get; set; } = true;

		public RecordObject() { }

		public RecordObject(IMetaObject meta, IFlowRuntimeContext context)
			: base(meta, null, context?.ObjectPathCache)
		{
		}

		public RecordObject(IMetaObject meta, PathCache cache)
			: base(meta, null, cache)
		{
		}

		public RecordObject(IMetaObject meta)
			: base(meta, null, null)
		{
		}

		/// <summary>
		/// Values are copied by position and copying stops at the metadata's element count. With 7
		/// values and 5 elements only values 0 to 4 are set; with fewer values the remaining
		/// elements are left unset.
		/// </summary>
		public RecordObject(IMetaObject meta, object[] values)
			: base(meta, null, null)
		{
			for (var i = 0; i < values.Length; i++)
			{
				if (i >= meta.Elements.Count)
					break;

				SetValue(i, values[i]);
			}
		}

		public RecordObject(ObjectPath path, IFlowRuntimeContext context = null)
			: base(path, context?.ObjectPathCache)
		{
		}

		public RecordObject(ObjectPath path, PathCache cache)
			: base(path, cache)
		{
		}

		/// <summary>
		/// Makes a deep copy of any IDataObject through CopyFrom; ReadFromJson, SetReferenced and
		/// WriteDescendents use it to turn other object types into RecordObject.
		/// </summary>
		public RecordObject(IDataObject qro, IFlowRuntimeContext context = null)
			: base(qro.Meta, null, null)
		{
			CopyFrom(qro, context);
		}

		[XmlIgnore]
		internal IDataObject Source { get; set; }

		public WriteStrategyAction WriteStrategyAction { get; set; }

		public BitArray FieldNeedsUpdate
		{
			get
			{
				// The mask is created on first read with one bit per element, all true, so 4
				// elements give four set bits and every field counts as needing update until told
				// otherwise; it stays null while Meta is null.
				if (_FieldNeedsUpdate == null && Meta != null)
					_FieldNeedsUpdate = new BitArray(Meta.Elements.Count, true);
				return _FieldNeedsUpdate;
			}
			set => _FieldNeedsUpdate = value;
		}

		string IDataObjectWithDbAction.DbAction => WriteStrategyAction.ToString();

		/// <summary>
		/// Copies values by index, then referenced objects, then each child list. With a context,
		/// nested objects come from its cache when GetFromCacheOrCreate returns one; otherwise a
		/// new RecordObject copy is made. Null references are skipped. Child items are appended to
		/// Children[i], so that list has to be in place for each index. The source's messages are
		/// appended last.
		/// </summary>
		public void CopyFrom(IDataObject qro, IFlowRuntimeContext context)
		{
			for (var i = 0; i < qro.Meta.Elements.Count; i++)
				SetValue(i, qro.GetValue(i));
			for (var i = 0; i < qro.Meta.Referenced.Count; i++)
			{
				if (!qro.IsReferencedNull(i))
					SetReferenced(context?.GetFromCacheOrCreate(qro.GetReferenced(i)) ?? 
					              new RecordObject(qro.GetReferenced(i), context), i);
			}
			for (var i = 0; i < qro.Meta.Children.Count; i++)
			{
				if (qro.GetChild(i) != null)
				{
					var iterator = qro.GetChild(i);
					foreach (IDataObject item in iterator)
						Children[i].Add(context?.GetFromCacheOrCreate(item) ?? new RecordObject(item, context));
				}
			}

			if (qro is IDataObjectWithMessages source && source.HasMessages)
				Messages.AddRange(source.Messages);
		}

		/// <summary>
		/// Fills the record with defaults and recurses, building one default referenced object per
		/// slot and one default child per child list. Without EmptyAllowed it returns at once when
		/// no element has a default; with it, every element is set to an empty string. The
		/// Referenced and Children arrays are replaced, so any earlier nested objects are dropped.
		/// </summary>
		public void BuildDefaultObject(bool EmptyAllowed = false)
		{
			if (!EmptyAllowed && !Meta.HasElementsWithDefaultValues)
				return;

			for (var i = 0; i < Meta.Elements.Count; i++)
			{
				var element = Meta.Elements[i];
				AddToValue(i, EmptyAllowed, element);
			}

			if (Meta.Referenced.Count > 0)
			{
				Referenced = new IDataObject[Meta.Referenced.Count];
				for (var i = 0; i < Meta.Referenced.Count; i++)
				{
					var referenced = new RecordObject(Meta.Referenced[i]);
					referenced.BuildDefaultObject(EmptyAllowed);
					SetReferenced(referenced, i);
				}
			}

			if (Meta.Children.Count > 0)
			{
				Children = new ObjectList[Meta.Children.Count];
				for (var i = 0; i < Children.Length; i++)
				{
					Children[i] = new ObjectList(this);
					var child = new RecordObject(Meta.Children[i]);
					child.BuildDefaultObject(EmptyAllowed);
					Children[i].Add(child);
				}
			}
		}

		private void AddToValue(int i, bool EmptyAllowed, object element)
		{
			if (!EmptyAllowed)
			{
				// Elements with no default, or an empty one, are left untouched; the default
				// string is converted to the element's type by Convert.
				if (element is IHasDefaultValue el && !string.IsNullOrEmpty(el.DefaultValue))
				{
					SetValue(i, Convert((IMetaElement)element, el.DefaultValue));
				}
			}
			else
			{
				SetValue(i, string.Empty);
			}
		}

		/// <summary>
		/// Keeps every referenced slot either a RecordObject or null by deep-copying other
		/// IDataObject types first; the RecordObject casts in ErrorCount, HasRegression and
		/// WriteDescendents rely on this.
		/// </summary>
		public override void SetReferenced(IDataObject obj, int referencedIndex)
		{
			switch (obj)
			{
				case RecordObject _:
					base.SetReferenced(obj, referencedIndex);
					break;
				case null:
					base.SetReferenced(null, referencedIndex);
					break;
				default:
					base.SetReferenced(new RecordObject(obj), referencedIndex);
					break;
			}
		}

		public static CDataObject ReadFromJson(IMetaObject meta, string json)
		{
			var obj = new ObjectJsonReader(meta, json).ReadObject();
			// A reader result that is not a CDataObject gives null; a CDataObject is copied into a
			// new RecordObject rather than returned as it is.
			return obj is CDataObject cdo ? new RecordObject(cdo) : null;
		}

		public static IEnumerable<CDataObject> ReadCollectionFromJson(IMetaObject meta, string json)
		{
			var collection = new ObjectJsonReader(meta, json).ReadObjects();
			return collection.Cast<CDataObject>();
		}

		/// <summary>
		/// Joins name=value pairs in element order, each ending in a pipe: elements A=1 and B=null
		/// give A=1|B=|.
		/// </summary>
		public string GetRecordText()
		{
			StringBuilder builder = new StringBuilder();

			foreach (var element in Meta.Elements)
			{
				var value = this[element.Name];
				var item = $"{element.Name}={value}|";
				builder.Append(item);
			}
			return builder.ToString();

		}


		public RecordStatus RecordStatus
		{
			get
			{
				// Errors override the stored value, so a record set to Skipped that also has an
				// error message reads as Error, and Skipped then returns false.
				if (HasErrors || DescendentsHaveErrors || SourceRecords.HasErrors)
					return RecordStatus.Error;
				return _RecordStatus;
			}
			set => _RecordStatus = value;
		}
		public DatabaseAction DatabaseAction { get; set; }
		public int PercentComplete { get; set; }
		public int RecordIndex { get; set; }

		public bool DescendentsHaveErrors
		{
			get => _DescendentsHaveErrors;
			set
			{
				_DescendentsHaveErrors = value;
				// Only a true value climbs the parent chain; setting false clears this record
				// alone and leaves its ancestors flagged.
				if (Parent is RecordObject parentRecord && value)
					parentRecord.DescendentsHaveErrors = true;
			}
		}

		public int ErrorCount
		{
			get
			{
				// Adds this record's own error messages to the counts of every non-null referenced
				// record and every child in each child list, recursively.
				var errorCount = 0;
				if (_Messages != null)
					errorCount += Messages.ErrorCount;
				errorCount += Referenced.Where(t => t != null).Sum(t => ((RecordObject)t).ErrorCount);
				errorCount += Children.Sum(t => t.Cast<RecordObject>().Sum(obj => obj.ErrorCount));

				return errorCount;
			}
		}

		public bool HasErrors
		{
			get => _Messages?.ErrorCount > 0 || DescendentsHaveErrors || (_SourceRecords != null && SourceRecords.HasErrors);
			// The setter stores nothing on this record; a true value only sets the parent's
			// DescendentsHaveErrors, and false has no effect.
			set
			{
				if (Parent is RecordObject parentRecord && value)
					parentRecord.DescendentsHaveErrors = true;
			}
		}

		public bool HasRegression
		{
			// This is a depth-first search that returns true at the first regression message found
			// in this record, in a non-null referenced record or in any child.
			get
			{
				if (Messages.RegressionCount > 0)
					return true;
				for (int position = 0; position < Meta.Referenced.Count; position++)
				{
					if (!IsReferencedNull(position) && ((RecordObject)GetReferenced(position)).HasRegression)
						return true;
				}
				for (int position = 0; position < Meta.Children.Count; position++)
				{
					var obj = GetChild(position);
					if (obj.Cast<RecordObject>().Any(child => child.HasRegression)) return true;
				}
				return false;
			}
		}

		public bool DescendentsHaveWarnings
		{
			get => _DescendentsHaveWarnings;
			set
			{
				_DescendentsHaveWarnings = value;
				if (Parent is RecordObject parentRecord && value)
					parentRecord.DescendentsHaveWarnings = true;
			}
		}

		[XmlIgnore]
		public bool HasWarnings
		{
			get => _Messages?.WarningCount > 0 || DescendentsHaveWarnings || (_SourceRecords != null && SourceRecords.HasWarnings);
			set
			{
				if (Parent is RecordObject parentRecord && value)
					parentRecord.DescendentsHaveWarnings = true;
			}
		}

		[XmlIgnore]
		public bool Skipped => RecordStatus is RecordStatus.Skipped
			or RecordStatus.SkippedByError or RecordStatus.SkippedByFilter or RecordStatus.SkippedByLookup;

		internal bool CanProcess => !HasErrors;
		public static readonly RecordObject[] EmptyArray = Array.Empty<RecordObject>();
		public RecordList SourceRecords => _SourceRecords ?? (_SourceRecords = new RecordList());

		protected override void OnParentChanged()
		{
			base.OnParentChanged();
			// A record that already carries errors when it is attached passes the flag to its new
			// parent; warnings are not passed on here.
			if (Parent is RecordObject parentRecord)
			{
				if (HasErrors || DescendentsHaveErrors)
					parentRecord.DescendentsHaveErrors = true;
			}
		}

		/// <summary>
		/// Rebuilds the record from the single byte array that GetObjectData stores under the key
		/// r.
		/// </summary>
		public RecordObject(SerializationInfo info, StreamingContext context)
		{
			var buffer = (byte[])info.GetValue("r", typeof(byte[]));
			using (var ms = new MemoryStream(buffer))
			using (var reader = new BinaryReader(ms, ArraySerializer.DefaultEncoding))
				ReadData(reader);
		}

		public RecordObject(System.IO.BinaryReader reader)
		{
			ReadData(reader);
		}

		/// <summary>
		/// The characters are turned into bytes with ASCII encoding, so only characters below 128
		/// keep their value; the bytes are then read with the same layout as the byte-array
		/// constructor.
		/// </summary>
		public RecordObject(string asciiEncodedString)
		{
			var encoding = Encoding.ASCII;
			var buffer = encoding.GetBytes(asciiEncodedString);
			using (var ms = new MemoryStream(buffer))
			using (var reader = new BinaryReader(ms, ArraySerializer.DefaultEncoding))
				ReadData(reader);
		}

		public RecordObject(byte[] bytes)
		{
			using (var ms = new MemoryStream(bytes))
			using (var reader = new BinaryReader(ms, ArraySerializer.DefaultEncoding))
				ReadData(reader);
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			using (var ms = new MemoryStream())
			using (var writer = new BinaryWriter(ms, ArraySerializer.DefaultEncoding))
			{
				WriteData(writer);
				info.AddValue("r", ms.ToArray());
			}
		}

		public void Read(BinaryReader reader)
		{
			ReadData(reader);
		}

		/// <summary>
		/// Reads in exactly the order WriteData writes: index, status, write action, values,
		/// messages, children, referenced records, then the update mask. Any change here needs the
		/// matching change in WriteData.
		/// </summary>
		protected void ReadData(BinaryReader reader)
		{
			RecordIndex = reader.ReadInt32();
			RecordStatus = (RecordStatus)reader.ReadInt32();
			WriteStrategyAction = (WriteStrategyAction)reader.ReadInt32();
			Values = ArraySerializer.Deserialize(reader);

			ReadMessageCollection(reader);
			ReadDescendents(reader);
			ReadFieldsNeedUpdateArray(reader);
		}

		private void ReadFieldsNeedUpdateArray(BinaryReader reader)
		{
			// A count of zero leaves the mask null, so FieldNeedsUpdate's lazy all-true default
			// applies again after a round trip.
			var count = reader.ReadInt32();
			if (count > 0)
			{
				FieldNeedsUpdate = new BitArray(count);
				for (var i = 0; i < count; i++)
					FieldNeedsUpdate[i] = reader.ReadBoolean();
			}
		}

		private void ReadDescendents(BinaryReader reader)
		{
			// Children are read before referenced records, matching WriteDescendents; each child
			// list is a count followed by that many nested records.
			int childCount = reader.ReadInt32();
			if (childCount > 0)
			{
				Children = new ObjectList[childCount];
				for (var count = 0; count < childCount; count++)
				{
					ReadChildCollection(reader, count);
				}
			}

			var referencedCount = reader.ReadInt32();
			if (referencedCount > 0)
			{
				Referenced = new IDataObject[referencedCount];
				for (var count = 0; count < referencedCount; count++)
				{
					// Each referenced slot starts with a flag; true marks a null slot with no
					// record data after it.
					bool isNull = reader.ReadBoolean();
					if (!isNull)
						SetReferenced(new RecordObject(reader), count);
				}
			}
		}

		private void ReadChildCollection(BinaryReader reader, int childCollectionIndex)
		{
			Children[childCollectionIndex] = new ObjectList(this);
			var childRecordCount = reader.ReadInt32();

			for (var recordIndex = 0; recordIndex < childRecordCount; recordIndex++)
			{
				var child = new RecordObject(reader);
				Children[childCollectionIndex].Add(child);
			}
		}

		private void ReadMessageCollection(BinaryReader reader)
		{
			int msgCount = reader.ReadInt32();
			for (var ii = 0; ii < msgCount; ii++)
			{
				Messages.Add(BuildMessage(reader));
			}
		}

		private LogMessageInfo BuildMessage(BinaryReader reader)
		{
			return new LogMessageInfo(reader);
		}

		/// <summary>
		/// Writes only the values that shouldWrite selects; ReadValues reads back a given count and
		/// returns the values without storing them on this record.
		/// </summary>
		public void WriteValues(BinaryWriter writer, bool[] shouldWrite)
		{
			ArraySerializer.Serialize(Values, writer, shouldWrite);
		}

		public object[] ReadValues(BinaryReader reader, int count)
		{
			return ArraySerializer.Deserialize(reader, count);
		}

		public virtual void WriteData(BinaryWriter writer)
		{
			writer.Write(RecordIndex);
			// The status written is the getter's result, so a record with errors is stored as
			// Error.
			writer.Write((int)RecordStatus);
			writer.Write((int)WriteStrategyAction);
			ArraySerializer.Serialize(Values, writer);
			WriteMessageCollection(writer);
			WriteDescendents(writer);
			WriteFieldsNeedUpdateArray(writer);
		}

		private void WriteFieldsNeedUpdateArray(BinaryWriter writer)
		{
			if (_FieldNeedsUpdate == null)
			{
				writer.Write(0);
				return;
			}
			writer.Write(FieldNeedsUpdate.Count);
			for (var i = 0; i < FieldNeedsUpdate.Count; i++)
				writer.Write(FieldNeedsUpdate[i]);
		}

		private void WriteDescendents(BinaryWriter writer)
		{
			writer.Write(Children.Length);
			for (var count = 0; count < Children.Length; count++)
			{
				var childCollection = Children[count];
				writer.Write((childCollection.Count));
				for (var recordIndex = 0; recordIndex < childCollection.Count; recordIndex++)
				{
					// A child that is not a RecordObject is copied into one just for writing, so
					// the reader always finds the RecordObject layout.
					var childRecordObject = childCollection[recordIndex] as RecordObject;
					if (childRecordObject != null)
						childRecordObject.WriteData(writer);
					else
						new RecordObject(childCollection[recordIndex]).WriteData(writer);
				}
			}
			writer.Write(Referenced.Length);
			for (var count = 0; count < Referenced.Length; count++)
			{
				if (IsReferencedNull(count))
					writer.Write(true);
				else
				{
					writer.Write(false);
					((RecordObject)GetReferenced(count)).WriteData(writer);
				}
			}
		}

		private void WriteMessageCollection(BinaryWriter writer)
		{

			// Writes zero when the message list was never created, without creating it; otherwise
			// it writes the count and then each message's own serialized form.
			if (_Messages == null || _Messages.Count == 0)
			{
				writer.Write(0);
				return;
			}
			writer.Write(Messages.Count);
			foreach (var message in Messages)
			{
				message.GetObjectData(writer);
			}
		}
	}

	public static class RecordObjectMethods
	{

		/// <summary>
		/// Each record's JSON text is parsed back into an object and added to one array; a null
		/// sequence of records gives an empty array.
		/// </summary>
		public static string ToJsonArray(IEnumerable<IDataObject> records, Formatting formatting = Formatting.None)
		{
			var jsonArray = new JArray();
			records?.ForEach(record => {
				var json = record.ToJson(true, false, true);
				jsonArray.Add(JObject.Parse(json));
			});

			return jsonArray.ToString(formatting);
		}

		/// <summary>
		/// The search looks first for this record's first error, then goes depth-first through
		/// referenced records, then through the child lists, and finally takes this record's first
		/// message of any type. Each nested call ends with its own any-type fallback, so a warning
		/// on a referenced record is returned before the parent's child errors and its own warning.
		/// </summary>
		public static LogMessageInfo GetFirstMessage(this RecordObject record)
		{
			if (record == null)
				return null;

			var msg = record.Messages.FirstOrDefault(item => item.MessageType == LogMessageType.Error);
			if (msg != null)
				return msg;

			msg = VisitRef(record);
			if (msg != null)
				return msg;

			return VisitChild(record) ?? record.Messages.FirstOrDefault();
		}

		private static LogMessageInfo VisitChild(RecordObject obj)
		{
			foreach (var children in obj.Children)
			{
				foreach (var child in children.OfType<RecordObject>())
				{
					var msg = GetFirstMessage(child);
					if (msg != null)
						return msg;
				}
			}
			return null;
		}

		private static LogMessageInfo VisitRef(RecordObject obj)
		{
			foreach (var reference in obj.Referenced.OfType<RecordObject>())
			{
				var msg = GetFirstMessage(reference);
				if (msg != null)
					return msg;
			}
			return null;
		}
	}
}
