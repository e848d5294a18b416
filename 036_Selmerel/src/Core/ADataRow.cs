/*
 * Holds one row of named values with nested member rows and validation messages, shaped after an
 * AType. Types are attached by SetTypesAndConvert or SetType, which walk the member tree.
 * ConvertDataTypes turns the stored values into each column's type, and ToDataObject then builds a
 * CDataObject tree from a meta object. The collections are created on first access, while the Has
 * checks read the backing fields so that asking does not allocate.
 */
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Linq.Expressions;
using Selmerel.Core;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Core;

[Serializable]
[DebuggerDisplay("{GetType().Name} {name}")]
public class ADataRow
{
	/// <summary>
	/// This field is not serialized, so after loading it stays null until SetTypesAndConvert or
	/// SetType sets it.
	/// </summary>
	[NonSerialized]
	private AType _aType;

	private List<ADataRow> _members;

	private List<AMessage> _messages;

	private NamedObjectList<ADataValue> _values;

	#region Properties

	/// <summary>
	/// Data object type.
	/// </summary>
	[JsonIgnore]
	[XmlIgnore]
	public AType aType
	{
		get { return _aType; }
		set { _aType = value; }
	}

	[XmlIgnore]
	[JsonIgnore]
	public bool HasErrors { get; set; }
	public string name { get; set; }

	[JsonIgnore]
	public bool HasValues => _values?.Count > 0;

	/// <summary>
	/// Data values.
	/// </summary>
	public NamedObjectList<ADataValue> values
	{
		get { return _values ?? (_values = new NamedObjectList<ADataValue>(true)); }
		set { _values = value; }
	}

	[JsonIgnore]
	public bool HasMembers
		=> _members?.Count > 0;

	/// <summary>
	/// Members of the data object.
	/// </summary>
	public List<ADataRow> members
	{
		// Reading members creates an empty list. ToDataObject therefore tests _members and _values
		// to tell apart rows that never held anything.
		get { return _members ?? (_members = new List<ADataRow>()); }
		set { _members = value; }
	}

	[JsonIgnore]
	public bool HasMessages
		=> _messages?.Count > 0;

	/// <summary>
	/// Validation messages.
	/// </summary>
	public List<AMessage> messages
	{
		get { return _messages ?? (_messages = new List<AMessage>()); }
		set { _messages = value; }
	}

	#endregion Properties

	#region Methods

	/// <summary>
	/// Create a new padded data object, and add it to the members.
	/// </summary>
	public ADataRow AddMember(AType type, params object[] values)
	{
		ADataRow row = type.CreateRow(values);
		members.Add(row);
		return row;
	}

	/// <summary>
	/// Find the aType for all members in the data tree.
	/// </summary>
	public void SetTypesAndConvert(AObject data)
	{
		// A type already set is kept. Top rows have none and are looked up by their own name,
		// while members get theirs from the parent type's member entry before recursing.
		if (aType == null)
			aType = data.Types[this.name];
		ConvertDataTypes(aType);

		foreach (var item in members)
		{
			var member = aType.members[item.name];
			item.aType = data.Types[member.typeName];
			item.SetTypesAndConvert(data);
		}
	}

	/// <summary>
	/// Type names are built from the path. A row "Order" resolves to "Order", its member "Line" to
	/// "Order_Line", and that member's member "Item" to "Order_Line_Item".
	/// </summary>
	public void SetType(AObject data, string prefix = null)
	{
		string typeName;

		if (prefix == null)
		{
			typeName = name;
		}
		else
		{
			typeName = prefix + "_" + name;
		}
		aType = data.Types[typeName];

		foreach (var item in members)
		{
			item.SetType(data, typeName);
		}
	}

	/// <summary>
	/// Convert this AData object tree to a CDataObject tree
	/// </summary>
	/// <param name="meta">Meta object corresponding to this AData object</param>
	public IDataObject ToDataObject(IMetaObject meta)
	{
		var dataObject = new CDataObject(meta);
		CopyElementValues(meta, dataObject);

		// Members whose values and members were never created are skipped, so they add no empty
		// child objects.
		foreach (var item in members
			         .Where(item => item._values != null ||
			                        item._members != null)
		        )
		{
			var childName = item.name;

			// The child's name decides where it goes. Child members are appended to the list at
			// their index, Referenced ones replace the single object at their index, and any other
			// member type is ignored.
			var (memberType, memberIndex) = meta.GetMemberTypeAndIndex(childName);

			switch (memberType)
			{
				case MemberType.Child:
				{
					var childMeta = meta.GetChildAt(memberIndex);

					dataObject.Children[memberIndex].Add(item.ToDataObject(childMeta));
				}
					break;

				case MemberType.Referenced:
				{
					var childMeta = meta.GetReferencedAt(memberIndex);

					dataObject.SetReferenced(item.ToDataObject(childMeta), memberIndex);
				}
					break;
			}
		}

		CopyMessages(dataObject);

		return dataObject;
	}

	private void CopyMessages(CDataObject obj)
	{
		if (_messages is null)
			return;

		foreach (var message in messages)
		{
			var logMessage = new LogMessageInfo()
			{
				FieldIndex = message.columnIndex,
				Message = message.message,
				ErrorInfo = message.errorInfo,
				FieldName = message.column,
			};

			// When severity does not parse, MessageType keeps the default that LogMessageInfo
			// gives it.
			if (EnumProcessor.TryParse(message.severity, out LogMessageType type))
				logMessage.MessageType = type;

			obj.Messages.Add(logMessage);
		}
	}

	/// <summary>
	/// The loop walks the meta's elements, not the row's values. Values without a matching element
	/// are dropped, and null values or failed conversions leave the field unset.
	/// </summary>
	private void CopyElementValues(IMetaObject meta, CDataObject obj)
	{
		if (_values is null)
			return;

		foreach (IMetaElement element in meta.Elements)
		{
			if (!values.TryGet(element.Name, out var value))
				continue;

			if (value is null)
				continue;

			if (ValueConverter.TryConvertIncomingData(value.value, element.Type, out object valueToSet))
				obj.SetValue(element.Name, valueToSet);
		}
	}

	#endregion Methods

	/// <summary>
	/// Values with no matching column are left as they are, and so are String columns. Image and
	/// ByteArray columns go through TryGetBase64String, and every other column is converted to
	/// column.NetType with ConvertOrDefault.
	/// </summary>
	internal void ConvertDataTypes(AType type)
	{
		foreach (var item in values.Where(item => item.name != null && item.value != null))
		{
			if (type.columns.TryGet(item.name, out var column))
			{
				var colDataType = EnumProcessor.ParseOrDefault(column.dataType, DataType.String);
				if (colDataType == DataType.String)
					continue;
				
				var convertFromBase64String = colDataType is DataType.Image or DataType.ByteArray;

				if (convertFromBase64String)
				{
					// try to get base64 string first
					item.value = TryGetBase64String(item);
					continue;
				}

				item.value = ValueConverter.ConvertOrDefault(item.value, column.NetType);
			}
		}

		// Convert child members
		if (!HasMembers)
			return;

		// Only named members that the type lists are converted, each against that member entry's
		// aType.
		foreach (var item in members.Where(item => !string.IsNullOrEmpty(item.name)))
		{
			if (type.members.TryGet(item.name, out var member))
			{
				item.ConvertDataTypes(member.aType);
			}
		}
	}

	private object TryGetBase64String(ADataValue nv)
	{
		// The value's own runtime type is passed as the target type.
		return ValueConverter.ConvertIncomingData(nv.value, nv.value?.GetType());
	}
}
