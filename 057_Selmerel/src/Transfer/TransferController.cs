using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class UicObject : UicBase
	{
		/// <summary>
		/// Being readonly, this field keeps the same list instance for the object's lifetime, so
		/// callers add or remove entries instead of replacing the list.
		/// </summary>
		public readonly UicList Items = new UicList();
	}

	public class UicList : NamedObjectList<UicBase>
	{
	}

	public class UicField : UicBase
	{
	}

	public class UicCollection : UicBase
	{
	}

	public class UicTransaction
	{
		/// <summary>
		/// This field has no initializer, so it is null until a caller assigns an array.
		/// </summary>
		public UicRecordData[] Records;
	}

	public class UicRecordData
	{
		public UicRowAction RowAction { get; set; }
		public int Index { get; set; }
		/// <summary>
		/// This holds a single field value object, not a collection.
		/// </summary>
		public UicFieldValue Values { get; set; }

		public bool CanModify { get; set; }
		public bool CanDelete { get; set; }
	}

	public class UicFieldValue
	{
		public UicFieldInfo FieldInfo { get; set; }

		public object Value { get; set; }
		public UicMessage Message { get; set; }

		/// <summary>
		/// It starts as an empty array so readers can iterate it without a null check, unless null
		/// is assigned later.
		/// </summary>
		public object[] ComboValues { get; set; } = Array.Empty<object>();

		public bool IsEnabled { get; set; }
		public bool IsVisible { get; set; }
	}

	public class UicMessage
	{
		public MessageType MessageType { get; set; }
		public string Message { get; set; }
	}

	public class UicFieldInfo
	{
		public int Index { get; set; }
		public string Header { get; set; }
		public object DefaultValue { get; set; }
		public GridCellControlType ControlType { get; set; }
	}
}
