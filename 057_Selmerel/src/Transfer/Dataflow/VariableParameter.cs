/*
 * One variable's name, value and data type name, stored as strings; the type defaults to "String".
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

public class VariableParameter
{
	public string Name { get; set; } = string.Empty;


	public string Value { get; set; } = string.Empty;


	public string DataType { get; set; } = "String";

}
