using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow;

/// <summary>
/// Runs variable functions against one data object that every call shares. The constructor calls
/// the abstract BuildDataObject to fill Data, so a subclass override runs before that subclass's
/// own constructor body. The record-based Process ignores its record and returns the shared object.
/// The named Process reads a variable, computes a new value by function name, and writes the value
/// back.
/// </summary>
internal abstract class ParameterProcessorBase : ProcessorBase, ISingleProcessor, IProcessor, IDisposable, IDetachedProcessor
{
	public const string STR_SetVariableMin = "$SetVariableMin";

	public const string STR_SetVariableMax = "$SetVariableMax";

	public const string STR_SetVariableIncrement = "$SetVariableIncrement";

	public const string STR_SetVariable = "$SetVariable";

	public const string STR_Abort = "$Abort";

	public const string STR_AddTrace = "$AddTrace";

	public const string STR_AddEvent = "$AddEvent";

	protected CDataObject Data { get; set; }

	protected abstract void BuildDataObject(DataflowRuntimeContext context, DataflowItemDataValuesBase itemData);

	protected ParameterProcessorBase(DataflowRuntimeContext context, DataflowItemDataValuesBase itemData)
	{
		BuildDataObject(context, itemData);
	}

	public object Process(RecordObject mapped)
	{
		return Data;
	}

	public object Process(string name, object[] args)
	{
		// args[0] is the variable name, possibly qualified; only the part after the first dot is
		// used for lookup, read, error text and the final write.
		string text = args[0] as string;
		if (string.IsNullOrEmpty(text))
		{
			throw new TransferException(Localizable.Messages.VariableNameCannotBeNull.Text);
		}
		int num = text.IndexOf('.');
		text = ((num >= 0) ? text.Substring(num + 1) : text);
		// Lookup, read and write all use the stripped name; "Vars.Count" reads and writes
		// "Count".
		IMetaElement metaElement = Data.Meta.Elements[text];
		object value = Data.GetValue(text);
		object obj;
		// Any name other than the four handled here throws a TransferException with the "variable
		// not found" message, naming the variable.
		switch (name)
		{
		case "$SetVariableMin":
			if (metaElement.DataType == DataType.Boolean)
			{
				throw new TransferException(string.Format(Localizable.Messages.VariableP0CannotBeUsedInP1Function_BooleanValuesAreNotAllowedForThisFunction.Text, text, name));
			}
			obj = SetMin(value, args[1]);
			break;
		case "$SetVariableMax":
			if (metaElement.DataType == DataType.Boolean)
			{
				throw new TransferException(string.Format(Localizable.Messages.VariableP0CannotBeUsedInP1Function_BooleanValuesAreNotAllowedForThisFunction.Text, text, name));
			}
			obj = SetMax(value, args[1]);
			break;
		case "$SetVariableIncrement":
			// The increment is computed as Int64: a stored 4 becomes 5L, and a null variable
			// starts at 1.
			if (!metaElement.DataType.IsNumeric())
			{
				throw new TransferException(string.Format(Localizable.Messages.VariableP0CannotBeUsedInP1Function_OnlyNumericValuesCanBeUsed.Text, text, name));
			}
			obj = ((value != null) ? Convert.ToInt64(value) + 1 : ((object)1));
			break;
		case "$SetVariable":
			obj = args[1];
			break;
		default:
			throw new TransferException(string.Format(Localizable.Messages.VariableP0NotFound.Text, text));
		}
		// The result is stored before it is returned, so later calls in the same processor see the
		// updated value.
		Data.SetValue(text, obj);
		return obj;
	}

	private static object SetMax(object current, object incoming)
	{
		// A null on either side yields the other value. Otherwise the comparison uses current's
		// IComparable, so incoming must be a type that current can compare with. For example,
		// current 3 and incoming 7 give 7.
		if (current == null)
		{
			return incoming;
		}
		if (incoming == null)
		{
			return current;
		}
		if (((IComparable)current).CompareTo(incoming) < 0)
		{
			current = incoming;
		}
		return current;
	}

	private static object SetMin(object current, object incoming)
	{
		// This mirrors SetMax but keeps the smaller value, so current 3 and incoming 7 give 3.
		if (current == null)
		{
			return incoming;
		}
		if (incoming == null)
		{
			return current;
		}
		if (((IComparable)current).CompareTo(incoming) > 0)
		{
			current = incoming;
		}
		return current;
	}
}
