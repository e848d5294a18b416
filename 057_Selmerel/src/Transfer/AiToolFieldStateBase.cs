/*
 * Base state shared by AI tool input and output fields: name, data type and parameter description.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public abstract class AiToolFieldStateBase
{
    public string Name { get; set; } = string.Empty;
    public DataType DataType { get; set; } = DataType.String;
    public string ParameterDescription { get; set; } = string.Empty;
}
