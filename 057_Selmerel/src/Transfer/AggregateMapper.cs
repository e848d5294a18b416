/*
 * Maps records flat and folds them into aggregates instead of passing them on, then emits the
 * aggregated results when it closes. Process hands the first destination record of each call to an
 * AggregateMapProcessor created in OnInitialize. On close, each cached result is turned into a
 * record, the non-aggregate field maps run on it, and MappingCompleted is raised for it.
 * Verification and GetFunctions both rest on a static table of the data types that each aggregate
 * function accepts.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

public class AggregateMapper
	: FlatRecordMapperBase
{
	private AggregateMapProcessor _Processor;

	/// <summary>
	/// The main mapping function.
	/// </summary>
	public override void Process(MappingProcessArgs args)
	{
		if (args.SourceRecords.Count > 0)
		{
			ProcessFlat(args, MappingSets[0]);

			if (args.DestinationRecords.Count > 0)
			{
				_Processor.Add(args.DestinationRecords[0]);
				// Clearing the list means the caller receives no destination records from this
				// call; the mapped record only feeds the aggregate.
				args.DestinationRecords.Clear();
			}
		}
	}

	/// <summary>
	/// Called by the RecordMapper Initialize function to allow mappers to initialize them selves.
	/// </summary>
	protected override void OnInitialize()
	{
		base.OnInitialize();

		_Processor = new AggregateMapProcessor(this);
		_Processor.Initialize();
	}

	/// <summary>
	/// Verifies the current aggregate mapper.
	/// </summary>
	/// <param name="context">The verification context containing errors and warnings.</param>
	/// <param name="contextIndex">The index (<see cref="VerificationContexts" />) of the processing step.</param>
	/// <param name="contextType">The type of the context within the document.</param>
	public override void Verify(VerificationContext context, int contextIndex = -1, object? contextType = null)
	{
		base.Verify(context, contextIndex, contextType);
		VerifyAggregateFunctions(context, contextIndex, contextType);
	}

	public event EventHandler<AggregateMapperCompletionEventArgs>? MappingCompleted;

	public void RaiseCompletionEvent(RecordObject record)
	{
		MappingCompleted?.Invoke(this, new AggregateMapperCompletionEventArgs(record));
	}

	public static NameValue[] GetFunctions(DataType dataType)
	{
		var funcs = new List<NameValue>();
		// Example: DataType.Time yields None, ShallowMax and ShallowMin, while DataType.Boolean
		// yields only GroupBy. Each entry holds the function's description and its enum name.
		foreach (var f in FunctionDataTypes)
		{
			if (f.DataTypes.Contains(dataType))
				funcs.Add(new NameValue(f.Function.GetDescription(), f.Function.ToString()));
		}

		return funcs.ToArray();
	}

	private void VerifyAggregateFunctions(VerificationContext context, int contextIndex = -1, object? contextType = null)
	{
		bool isGroupByFieldMissing = false;
		foreach (FieldMapperBase fieldMapping in MappingSets[0].FieldMappers)
		{
			// Compatibility is checked only when the mapping's own verification added no error, so
			// a broken mapping does not get a second, derived message.
			int min = context.Errors.Count;
			fieldMapping.Verify(context, contextIndex, contextType);
			if (context.Errors.Count <= min)
			{
				if (fieldMapping.AggregateFunction == AggregateMapFunctionType.None)
					continue;

				if (fieldMapping.AggregateFunction == AggregateMapFunctionType.GroupBy)
				{
					// The flag turns true once a GroupBy mapping passes verification. If it is
					// still false after the loop, an error is added because at least one group-by
					// is required.
					isGroupByFieldMissing = true;
				}

				FunctionDataTypeMap map = GetFunctionDataTypeMap(fieldMapping.AggregateFunction);
				// An entry listing DataType.Unknown would accept any type; otherwise the mapping's
				// data type must appear in the entry.
				if (!map.DataTypes.Contains(DataType.Unknown) && !map.DataTypes.Contains(fieldMapping.DataType))
				{
					context.Errors.Add(
						new VerificationMessage(string.Format(Localizable.Messages.AggregateFunctionP0InFieldMapForP1IsNotCompatibleWithItsDataTypeP2.Text, fieldMapping.AggregateFunction, fieldMapping.DestinationFieldPath, fieldMapping.DataType)));
				}
			}
		}

		if (!isGroupByFieldMissing)
		{
			context.Errors.Add(
				new VerificationMessage(Localizable.Messages.AggregateMapperDoesNotContainAnyGroupByFields_ItMustContainAtLeastOneGroupByField.Text));
		}
	}

	public static bool IsFunctionValidForDataType(AggregateMapFunctionType function, DataType dataType)
	{
		FunctionDataTypeMap map = GetFunctionDataTypeMap(function);
		// Unknown is always rejected here. A function with no table entry throws from the lookup
		// before this check is reached.
		if (dataType == DataType.Unknown)
			return false;
		return
			map.DataTypes.Contains(dataType);
	}

	private static FunctionDataTypeMap GetFunctionDataTypeMap(AggregateMapFunctionType aggregateMapFunction)
	{
		foreach (FunctionDataTypeMap map in FunctionDataTypes)
			if (map.Function == aggregateMapFunction)
				return map;

		// Every enum value used needs an entry in FunctionDataTypes, or both verification and
		// IsFunctionValidForDataType throw.
		throw new TransferException(string.Format(Localizable.Messages.InvalidAggregateFunctionP0.Text,
			aggregateMapFunction));
	}


	private class FunctionDataTypeMap
	{
		public readonly DataType[] DataTypes;
		public readonly AggregateMapFunctionType Function;

		public FunctionDataTypeMap(AggregateMapFunctionType function, params DataType[] dataTypes)
		{
			Function      = function;
			DataTypes     = dataTypes;
		}
	}

	/// <summary>
	/// Repeated types in an entry, such as Integer, have no effect, because callers only use
	/// Contains.
	/// </summary>
	private static readonly FunctionDataTypeMap[] FunctionDataTypes =
	[
		new(AggregateMapFunctionType.None, DataType.Decimal, DataType.Real, DataType.Integer, DataType.String,
			DataType.CharArray, DataType.Integer, DataType.Date, DataType.Time),
		new(AggregateMapFunctionType.NoDuplicate, DataType.Decimal, DataType.Real, DataType.Integer,
			DataType.Date),
		new(AggregateMapFunctionType.First, DataType.Decimal, DataType.Real, DataType.Integer, DataType.String,
			DataType.CharArray, DataType.Date, DataType.Integer),
		new(AggregateMapFunctionType.Max, DataType.Decimal, DataType.Real, DataType.Integer, DataType.String,
			DataType.CharArray, DataType.Integer, DataType.Date),
		new(AggregateMapFunctionType.Min, DataType.Decimal, DataType.Real, DataType.Integer,
			DataType.String, DataType.CharArray, DataType.Integer, DataType.Date),
		new(AggregateMapFunctionType.ShallowMax, DataType.Decimal, DataType.Real, DataType.Integer,
			DataType.Integer, DataType.String, DataType.CharArray, DataType.Date, DataType.Time),
		new(AggregateMapFunctionType.ShallowMin, DataType.Decimal, DataType.Real, DataType.Integer,
			DataType.Integer, DataType.String, DataType.CharArray, DataType.Date, DataType.Time),
		new(AggregateMapFunctionType.Last, DataType.Decimal, DataType.Real, DataType.Integer),
		new(AggregateMapFunctionType.Sum, DataType.Decimal, DataType.Real, DataType.Integer),
		new(AggregateMapFunctionType.Count, DataType.Decimal, DataType.Real, DataType.Integer),
		new(AggregateMapFunctionType.GroupBy, DataType.Decimal, DataType.Real, DataType.Integer,
			DataType.Integer, DataType.String, DataType.CharArray, DataType.Boolean, DataType.Date),
	];

	protected override void OnClose()
	{
		base.OnClose();

		RaiseCompletion();
	}

	private void RaiseCompletion()
	{
		foreach(AggregateRecord record in _Processor.CachedRecords)
		{
			var o = record.GetRecord();
			// Only maps with function None and destination paths run, so plain fields are filled
			// on the finished aggregate record before it is raised.
			ApplyDestinationMaps(o);
			RaiseCompletionEvent(o);
		}
	}

	private void ApplyDestinationMaps(RecordObject record)
	{
		Record rec = new Record(SourceLayout);
		FieldMapperArgs args = new FieldMapperArgs(rec, record);

		foreach(FieldMapperBase map in MappingSets[0].FieldMappers)
			if (map.AggregateFunction == AggregateMapFunctionType.None && map.HasDestinationPaths)
				map.Process(args);
	}
}
