/*
 * A debugger type proxy for ReportLayoutField showing its name, data type as text, fixed start as
 * one position, line count, vertical size type and length.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class ReportLayoutFieldDebuggerView(ReportLayoutField field)
{
    private readonly ReportLayoutField _field = field;

    public string Name => _field.Name;

    public string DataType => _field.DataType.ToString();

    public TextPosition Start => new(_field.StartLine, _field.StartColumn);

    public int LineCount => _field.LineCount;

    public FieldVerticalSizeType VerticalSizeType => _field.VerticalSizeType;

    public long Length => _field.Length;
}
