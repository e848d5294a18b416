/*
 * Holds one aggregate function per meta element and exposes their current values as a flat
 * IDataObject. UpdateRecord feeds each field of an incoming record to the function at the same
 * index. GetRecord copies the results, together with DbAction, into a RecordObject. Write and the
 * reader constructor store and restore the functions in index order.
 */
using System.Collections;
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class AggregateRecord : IDataObject
{
	public WriteStrategyAction DbAction { get; set; }
	private readonly object        _Locker = new();

	private readonly AggregateFunctionBase[] _Values;
	private readonly IFlowRuntimeContext     Context;

	public AggregateRecord(AggregateMapper mapper, IFlowRuntimeContext context)
	{
		Meta = mapper.DestinationMeta;
		Context = context;

		// Slots for elements without a field mapper stay null and are skipped by UpdateRecord and
		// GetRecord.
		_Values = new AggregateFunctionBase[Meta.Elements.Count];
		for (int i = 0; i < mapper.MappingSets[0].FieldMappers.Count; i++)
		{
			var fieldMapping     = mapper.MappingSets[0].FieldMappers[i];
			_Values[fieldMapping.DestinationFieldIndex] =
							AggregateFunctionBase.CreateFunction(fieldMapping.AggregateFunction, fieldMapping.DataType);
		}
	}

	public AggregateRecord(AggregateMapperLayout layout, BinaryReader reader, IFlowRuntimeContext? context) : this(layout, context)
	{
		// Values are read in array order, which must match the order Write uses.
		foreach (var value in _Values) value.Read(reader);
	}

	public AggregateRecord(AggregateMapperLayout layout, IFlowRuntimeContext? context)
	{
		Meta = layout.Meta;
		Context = context;
		_Values = new AggregateFunctionBase[Meta.Elements.Count];
		for (int i = 0; i < layout.Fields.Count; i++)
		{
			var field = (AggregateMapperField)layout.Fields[i];
			_Values[i] = AggregateFunctionBase.CreateFunction(field.AggregateFunction, field.DataType);
		}
	}

	public void Write(BinaryWriter writer)
	{
		foreach (var value in _Values)
			value.Write(writer);
	}

	public RecordObject GetRecord()
	{
		var ret = Context.GetFromCacheOrCreate(Meta);

		for (int i = 0; i < ret.Meta.Elements.Count; i++)
			if (_Values?[i] != null && _Values[i].Value != DBNull.Value)
				ret[i] = _Values[i].Value;

		ret.WriteStrategyAction = DbAction;
		return ret;
	}

	public void UpdateRecord(RecordObject record)
	{
		// The lock keeps one record's fields together, so concurrent updates do not interleave
		// inside a record.
		lock (_Locker)
		for (int i = 0; i < Meta.Elements.Count; i++)
			_Values[i]?.Add(record.GetValue(i));
	}

	public IMetaObject Meta { get; set; }

	public object GetValue(int elementIndex) => _Values[elementIndex].Value;

	public object this[int elementIndex] => GetValue(elementIndex);

	public IEnumerable GetChild(int childIndex)
	{
		// Aggregate records are flat, so child, referenced and parent access are not supported.
		throw new NotSupportedException();
	}

	public IDataObject GetReferenced(int childIndex)
	{
		throw new NotSupportedException();
	}

	public IDataObject Parent => throw new NotSupportedException();

	public bool IsReferencedNull(int referencedIndex)
	{
		throw new NotSupportedException();
	}
}
