/*
 * Base for record transformation steps whose editable field properties are name, type and
 * description, with two per-step switches for incoming record errors and null defaults.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowItemDataRecordTransformation : DataflowItemDataExpressionListBase, ISupportRecordErrorOptions
{
	public override FieldPropertyTypes[] SupportedFieldProperties =>
		new[]
			{
				FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Description
			};

	/// <summary>
	/// Broader set adding input, output, variable and calculation columns; each access returns a
	/// new array.
	/// </summary>
	public static FieldPropertyTypes[] StandardFieldProperties =>
		new[]
			{
				FieldPropertyTypes.Name,
				FieldPropertyTypes.DataType,
				FieldPropertyTypes.Description,
				FieldPropertyTypes.Input,
				FieldPropertyTypes.Output,
				FieldPropertyTypes.Variable,
				FieldPropertyTypes.Calculation
			};

	public bool ClearIncomingRecordErrors { get; set; }

	public bool DoNotOverwriteDefaultsWithNullValues { get; set; }
}
