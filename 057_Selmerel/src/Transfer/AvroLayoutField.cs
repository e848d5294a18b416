/*
 * Avro field type that adds one rule to the base verification: a Decimal or Integer data type is
 * reported as unsupported.
 */
using System;
using System.Diagnostics;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

[Serializable]
[DebuggerTypeProxy(typeof(BaseFieldDebugView))]
public class AvroLayoutField : FileField
{
    public AvroLayoutField()
        : base() { }


    public AvroLayoutField(AvroLayoutField other)
        : base(other) { }

    internal AvroLayoutField(IMetaElement element)
        : base(element) { }

    public AvroLayoutField(BaseField source)
        : base(source) { }


    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        base.Verify(context, contextIndex, contextType);
        // The base checks run first, so their errors come before this one. The message is added to
        // context.Errors instead of being thrown, so verification goes on.
        if (DataType == DataType.Decimal || DataType == DataType.Integer)
        {
            string msg = string.Format(Localizable.Messages.DataTypeP0IsNotSupportedByAvro.Text, DataType);

            context.Errors.Add(new VerificationMessage(msg, Name, contextIndex, contextType));
        }
    }
}
