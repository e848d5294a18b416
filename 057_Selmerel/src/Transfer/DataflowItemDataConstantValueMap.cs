/*
 * Models a constant string in a mapping. The value is exposed as a one-element outbound meta
 * object and as a display meta whose long text is shortened. There is no inbound side, and a
 * ConstantValueProcessor handles the value at runtime.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a static value in mappings
/// </summary>
public class DataflowItemDataConstantValueMap : DataflowItemDataMapBase
{
    /// <summary>
    /// Gets or sets the <see cref="string"/> value of this constant.
    /// </summary>
    public string Value { get; set; }

    private IMetaObject _outboundMeta;

    /// <summary>
    /// <see cref="IMetaObject"/> representation of the constant value.
    /// </summary>
    public override IMetaObject OutboundMeta
    {
        // Built on first read and cached; OnRenamed clears this cache so the next read rebuilds it
        // under the new name.
        get => _outboundMeta ?? (_outboundMeta = CreateSingleValueMeta(nameof(Value), DataType.String, Value));
    }

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Context;

    private IMetaObject _displayMeta;
    public override IMetaObject DisplayMeta =>
        _displayMeta ??= CreateSingleValueMeta(nameof(Value), DataType.String, GetTruncatedValue(Value));


    private static string GetTruncatedValue(string value)
    {
        if (string.IsNullOrEmpty(value)) return string.Empty;
        // Example: a 1000-character value gives its first 600 characters plus "...", while a
        // 600-character value comes back whole.
        return value[..Math.Min(600, value.Length)] + (value.Length > 600 ? "..." : string.Empty);
    }

    public override IMetaObject InboundMeta => null;

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        _outboundMeta = null;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
        => new ConstantValueProcessor(context, this);

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);
        // Both null and empty values are reported, so an empty string is not an acceptable
        // constant.
        if (string.IsNullOrEmpty(Value))
            verifier.AddMessage(name, Localizable.Messages.ValueCannotBeNull.Text);
    }
}
