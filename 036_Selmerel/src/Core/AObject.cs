/*
 * Holds a set of types together with top-level rows. After loading, PerformPostLoad resolves every
 * type and then attaches types to the rows and converts their values. The data can be exported as
 * a DataTable shaped by the first type, as a correlation table built from the second type and each
 * row's first member, or as a list of data objects built in parallel.
 */
using System.Data;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Core;

/// <summary>
/// A schema with data
/// </summary>
[Serializable]
[DebuggerDisplay("{GetType().Name} {name}")]
public class AObject
{
	private List<ADataRow> _rows;
	public NamedObjectList<AType> Types = new();

	#region Constructors

	public AObject()
	{
	}

	public AObject(string name)
	{
		this.name = name;
	}

	#endregion Constructors

	#region Properties

	/// <summary>
	/// Returns the type whose name equals this object's name. It is null when the name is empty or
	/// no type matches.
	/// </summary>
	public AType Top
	{
		get
		{
			if (string.IsNullOrEmpty(name))
				return null;
			AType meta;
			if (Types.TryGet(name, out meta))
				return meta;
			return null;
		}
	}

	public string name { get; set; }

	public List<ADataRow> rows
	{
		get { return _rows ?? (_rows = new List<ADataRow>()); }
		set { _rows = value; }
	}

	#endregion Properties

	#region Methods

	public ADataRow AddRow(AType type, params object[] values)
	{
		var row = type.CreateRow(values);
		rows.Add(row);
		return row;
	}

	#endregion Methods

	#region Serialization

	public DataTable ToDataTable()
	{
		DataColumn BuildColumn(AColumn aColumn)
		{
			return new DataColumn(aColumn.name) { Caption = aColumn.name, DataType = aColumn.NetType };
		}

		// An empty table is returned only when both rows and types are empty.
		if (rows.Count == 0 && Types.Count == 0)
			return new DataTable();

		// The first type defines every column, and every row is read against it. A column the row
		// has no value for gets null, and the table name falls back to Strings.Table1.
		AType type = Types.First();
		DataTable table = new DataTable(type.name ?? Strings.Table1);
		table.Columns.AddRange(type.columns
			.Select(BuildColumn)
			.ToArray());

		foreach (var row in rows.Select(row => GetRowValues(row, type)))
		{
			table.Rows.Add(row);
		}

		return table;
	}

	private object[] GetRowValues(ADataRow row, AType type)
	{
		return type.columns
			.Select(column => GetColumnValue(row, column))
			.ToArray();
	}

	private object GetColumnValue(ADataRow row, AColumn column)
	{
		object value = row.values.GetValueOrDefault(column.name)?.value;

		// byte[] columns get the ASCII bytes of the value's string form, so "AB" becomes {65, 66}.
		// DateTime and DateTimeOffset columns go through ConvertOrDefault, and any other type is
		// returned as stored.
		var tableOfConverters = new Dictionary<Type, Func<object, object>>
		{
			{typeof (byte[]), GetStringBytes},
			{typeof (DateTime), dateTime => ConvertDateTimeValue(dateTime, typeof (DateTime))},
			{typeof (DateTimeOffset), dateTimeOffset => ConvertDateTimeValue(dateTimeOffset, typeof (DateTimeOffset))}
		};
		
		return tableOfConverters.TryGetValue(column.NetType, out var converter) ? converter(value) : value;
	}

	private byte[] GetStringBytes(object value)
	{
		string str = value?.ToString();

		return str is null ? null : System.Text.Encoding.ASCII.GetBytes(str);
	}

	private object ConvertDateTimeValue(object value, Type targetType)
	{
		return ValueConverter.ConvertOrDefault(value, targetType);
	}

	public DataTable ToDataTableCorrelation()
	{
		DataColumn BuildColumn(AColumn aColumn)
		{
			return new DataColumn(aColumn.name) { Caption = aColumn.name, DataType = aColumn.NetType };
		}

		if (rows.Count == 0 && Types.Count == 0)
			return new DataTable();

		// Columns come from the type at index 1. Values come from each row's first member, read
		// through that member's own aType, so every row needs at least one member with a type.
		AType type = Types[1];
		DataTable table = new DataTable(type.name ?? Strings.Table1);
		table.Columns.AddRange(type.columns.Select(BuildColumn).ToArray());

		foreach (var row in rows)
		{
			object[] rowvalues = row.members[0].aType.columns.Select(item =>
				item.NetType == typeof(byte[]) ? GetStringBytes(row.members[0].values.GetValueOrDefault(item.name)?.value) :
				item.NetType == typeof(DateTime) ? ValueConverter.ConvertOrDefault(row.members[0].values.GetValueOrDefault(item.name)?.value, item.NetType) :
				row.members[0].values.GetValueOrDefault(item.name)?.value
			).ToArray();

			table.Rows.Add(rowvalues);
		}

		return table;
	}
	
	public List<IDataObject> ToDataObjects()
	{
		var dataObjects = new List<IDataObject>();

		// Rows are converted in parallel, and the lock guards the shared list. The result order
		// therefore need not match the row order, and every row must already have aType set.
		Parallel.ForEach(rows, dataRow =>
		{
			var dataObject = dataRow.ToDataObject(dataRow.aType.ToMeta());
			lock (dataObjects)
				dataObjects.Add(dataObject);
		});

		return dataObjects;
	}

	public static implicit operator DataTable(AObject obj) => obj.ToDataTable();

	[OnDeserialized]
	internal void OnDeserializedMethod(StreamingContext context)
	{
		PerformPostLoad();
	}

	public void PerformPostLoad()
	{
		// Types are resolved before the rows so that SetTypesAndConvert sees resolved types. The
		// method returns early only when a row list exists and is empty.
		Types.ForEach(item => item.Resolve(this));
		if (_rows?.Count == 0)
			return;

		foreach (var item in rows)
			item.SetTypesAndConvert(this);
	}

	#endregion Serialization
}
