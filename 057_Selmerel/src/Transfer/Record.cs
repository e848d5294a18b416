using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Selmerel.Core;
using Selmerel.Oql;

using static System.Linq.Enumerable;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Represents the atomic datum of the dataflow.
	/// Records are self descriptive objects that are describe their own data along with their meta data.
	///
	/// Records or Record Objects are also the objects that flow within and between dataflows
	/// </summary>
	[Serializable]
	[System.Diagnostics.DebuggerTypeProxy(typeof(IDataObjectDebuggerProxy))]
	public class Record : RecordObject
	{
		#region Private Fields & Members

		private byte[] _Hash;

		// this hash code is needed to efficiently key records by itself in RecordComponentProcessor
		internal RecordHashKey _HashForProcessor;

		// hash of the original data
		// It should be stored at the Record level instead of User-tags or attributes
		// Since the number of records can be quite large
		internal byte[] _PriorHash;

		// Layout within which this record's data is to be visualized.
		private ILayout _Layout;

		private ArrayList _RecordValues;
		private RecordAttributes _RecordAttributes;
		#endregion


		public byte[] Hash
		{
			get
			{
				// The hash is computed on first read and cached, so later changes to Values do not
				// alter it until _Hash is reset.
				return _Hash ?? (_Hash = ComputeHash());
			}
			private set
			{
				_Hash = value;
			}
		}

		public string Base64Hash
		{
			get
			{
				// Unlike Hash, this does not trigger computation and returns null until the hash
				// has been computed.
				if (_Hash != null)
					return System.Convert.ToBase64String(_Hash);
				else
					return null;
			}
		}

		/// <summary>
		/// Computes hash of the given <see cref="RecordObject"/> based on
		/// the values of all fields which are the part of the <see cref="RecordMeta"/> of the <see cref="RecordObject"/>
		/// </summary>
		/// <param name="record">Record object to compute hash for</param>
		/// <returns>SHA1 hash</returns>
		public static byte[] ComputeHash(RecordObject record)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				WriteRecord(stream, record);
				// The writer leaves the stream at its end; rewinding is required or SHA1 would
				// hash zero bytes.
				stream.Position = 0;

				SHA1Managed algorithm = new SHA1Managed();
				return algorithm.ComputeHash(stream);
			}
		}

		private byte[] ComputeHash()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				WriteRecord(stream, this);
				stream.Position = 0;

				SHA1Managed algorithm = new SHA1Managed();

				// Assigning through the setter stores the result so the cached Hash getter does
				// not recompute.
				Hash = algorithm.ComputeHash(stream);

				return Hash;
			}
		}

		private static void WriteRecord(MemoryStream stream, RecordObject record)
		{
			// leaveOpen is true so disposing the writer flushes it without closing the stream the
			// caller still reads from.
			using (var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding, true))
			{
				ArraySerializer.Serialize(record.Values, writer);
			}
		}

		public bool HashEquals(byte[] hash)
		{
			return HashesEqual(hash, Hash);
		}

		public static bool HashesEqual(byte[] hash1, byte[] hash2)
		{
			// A null or different-length hash1 is unequal; a null hash2 with non-null hash1 throws
			// on Length.
			if (hash1 == null ||
					hash1.Length != hash2.Length)
			{
				return false;
			}

			// Byte-by-byte comparison; equal lengths guarantee hash1[i] is in range.
			return !hash2.Where((t, i) => t != hash1[i])
										.Any();
		}

		public Record() : base()
		{
		}

		public Record(ArrayList values)
		{
			// Only stores the list; no meta or layout is set, so CommitRecordValues returns early
			// until Layout is assigned.
			_RecordValues = values;
		}

		public Record(ILayout layout) : base(layout.Meta)
		{
			Layout = layout;
		}


		public Record(ILayout layout, QueryDataObject qro) : base(qro, null)
		{
			if (layout == null)
			{
				throw new ArgumentNullException("layout");
			}

			Layout = layout;
		}

		public Record(ILayout layout, IDataObject obj) : base(obj.Meta)
		{
			Init(layout, obj);
		}

		internal ArrayList RecordValues
		{
			get
			{
				return _RecordValues ?? (_RecordValues = new ArrayList());
			}
		}

		public ILayout Layout
		{
			get
			{
				return _Layout;
			}
			internal set
			{
				_Layout = value;
			}
		}

		#region CRecord Parity for Rebex Integration
		public string RecordText
		{
			get { return Attributes.RecordText; }
			set { Attributes.RecordText = value; }
		}
		#endregion

		private void Init(ILayout layout, IDataObject obj)
		{
			Layout = layout;

			if (obj is CDataObject)
			{
				// this is to for quick data retrieval from record when they act as a data object

				Values = ((CDataObject)obj).Values;
				// Children, Referenced and Messages are taken from the source object, then
				// reparented so traversal leads back to this record.
				Children = ((CDataObject)obj).Children;

				foreach (ObjectList children in Children)
				{
					children.Parent = this;

					foreach (CDataObject child in children)
					{
						child.Parent = this;
					}
				}

				Referenced = ((CDataObject)obj).Referenced;

				for (int i = 0; i < Referenced.Length; i++)
				{
					if (IsReferencedNull(i) == false)
					{
						((CDataObject)GetReferenced(i)).Parent = this;
					}
				}

				if (HasMessages)
				{
					// Existing messages are cleared first so the copy does not duplicate entries
					// already present.
					Messages.Clear();
				}

				if (((CDataObject)obj).HasMessages)
				{
					Messages.AddRange(((CDataObject)obj).Messages);
				}

				Parent = obj.Parent;
				Path = ((CDataObject)obj).Path;

				if (obj is RecordObject)
				{
					Source = ((RecordObject)obj).Source;
					DescendentsHaveErrors = ((RecordObject)obj).DescendentsHaveErrors;
				}
			}
			else
			{
				// visualizable object is receieved by Record component

				for (int i = 0; i < Meta.Elements.Count; i++)
				{
					// Non-CDataObject sources are copied value by value for each element of this
					// record's meta.
					Values[i] = obj.GetValue(i);
				}
			}
		}

		internal void CommitRecordValues()
		{
			if (Layout == null)
			{
				return;
			}

			for (int i = 0; i < Layout.Fields.Count; i++)
			{
				// Copies at most min(Layout.Fields.Count, RecordValues.Count) values; extra layout
				// fields keep their current values.
				if (i >= RecordValues.Count)
				{
					break;
				}

				this[i] = RecordValues[i];
			}
		}

		/// <summary>
		/// Caters to all the name-value data which does not fit in the <see cref="RecordObject"/> or any of its derivatives.
		/// Used for name-value inputs like arguments and user tags which are infrastructure dependent and is not fit of the
		/// main layout of the <see cref="RecordObject"/>. Please use with discretion.
		/// </summary>
		private RecordAttributes Attributes
		{
			get
			{
				if (_RecordAttributes == null)
				{
					_RecordAttributes = new RecordAttributes();
				}
				return _RecordAttributes;
			}
		}

		internal bool IsEveryFieldNull
		{
			get
			{
				// The all-null result is cached once and is not recalculated when values change
				// later.
				if (!Attributes.IsNullCalculated)
				{
					Attributes.IsEveryFieldNull = SetIsEveryFieldNullFlag();
					Attributes.IsNullCalculated = true;
				}

				return Attributes.IsEveryFieldNull;
			}
		}

		public string ExcelSheet
		{
			get
			{
				return Attributes.ExcelSheet;
			}
			set
			{
				Attributes.ExcelSheet = value;
			}
		}

		internal int PercentFieldsNeedingUpdate
		{
			get
			{
				// we want to return 0 here so that nothing is updated for this record
				// if we return 100, then MarkForUpdate will be called, regardless of whether
				// there are any fields to update or not. We want to prevent that.
				if (Meta.Elements.Count == 0)
				{
					return 0;
				}

				int countUpdateFields = 0;

				for (int i = 0; i < FieldNeedsUpdate.Length; i++)
				{
					if (FieldNeedsUpdate[i])
					{
						countUpdateFields++;
					}
				}

				// Integer division truncates: 1 of 3 fields gives 33, and 2 of 3 gives 66.
				return (countUpdateFields * 100) / FieldNeedsUpdate.Length;
			}
		}

		internal bool DoAnyFieldsNeedUpdate
		{
			get
			{
				for (int i = 0; i < FieldNeedsUpdate.Length; i++)
				{
					if (FieldNeedsUpdate[i])
					{
						return true;
					}
				}

				return false;
			}
		}


		internal bool AreAllFieldsNull(IList list)
		{

			return list.Cast<object>().All(IsNull);
		}

		internal bool SetIsEveryFieldNullFlag()
		{
			if (Meta == null)
			{
				return false;
			}

			for (int i = 0; i < Meta.Elements.Count; i++)
			{
				object val = this[i];
				if (!IsNull(val))
				{
					return false;
				}
			}

			return true;
		}

		bool IsNull(object obj)
		{
			// Empty strings count as null, so a record of only empty strings is treated as having
			// every field null.
			if (obj is string && ((string)obj).Length == 0)
			{
				return true;
			}

			return obj == null;
		}

		#region Constructors

		/// <summary>
		/// Passthrough ctor. Used in serializing RecordObject
		/// </summary>
		public Record(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		public Record(BinaryReader reader) : base(reader)
		{
		}

		#endregion
	}
}
