using Selmerel.Core;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a field of a file layout of parquet files.
/// </summary>
/// <remarks>
/// An instance of this class stores layout information of a field in parquet files,
/// such as name, data type and various options affecting some aspects of reading or
/// writing operations, such as default value, padding, etc. These properties are documented below.
/// </remarks>
[System.Diagnostics.DebuggerTypeProxy(typeof(BaseFieldDebugView))]
[System.Serializable]
public class ParquetLayoutField : FileField
{
    public ParquetLayoutField()
        : base()
    {
    }

    public ParquetLayoutField(ParquetLayoutField other)
        : base(other)
    {
    }

    internal ParquetLayoutField(IMetaElement element)
        : base(element)
    {
    }

    /// <summary>
    /// Lets fields of other layout kinds be turned into Parquet fields; an unsupported type is
    /// caught in Verify, not here.
    /// </summary>
    public ParquetLayoutField(BaseField source)
        : base(source)
    {
    }

    /// <summary>
    /// Base checks run first, so the unsupported type error comes after any general field errors.
    /// </summary>
    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        base.Verify(context, contextIndex, contextType);

        //Parquet layouts don't allow decimal or currency fields.
        if (DataType == DataType.Decimal)
        {
            var message = string.Format(Localization.Localizable.Messages.DataTypeP0IsNotSupportedByParquet.Text, DataType);
            // The error is added per field, so a layout with several decimal fields reports each
            // one.
            context.Errors.Add(new VerificationMessage(message, Name, contextIndex, contextType));
        }
    }
}
