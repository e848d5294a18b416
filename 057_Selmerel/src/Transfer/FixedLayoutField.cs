/*
 * Fits field text into a fixed-width column and checks the settings of such a field.
 * ConvertDestination takes the FileField conversion and pads the result with spaces up to Length
 * according to Alignment. GetPaddedText does the same for header and data text and also deals with
 * text that is too long, either logging an error on the record or truncating it. Verify reports a
 * non-positive Length, VerifyDefaultValue a string default longer than the field, and
 * VerifyCobolProperties a numeric field without a COBOL picture, the last one as a warning.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Cobol;

namespace Selmerel.Transfer;

[Serializable]
[DebuggerTypeProxy(typeof(BaseFieldDebugView))]
public class FixedLayoutField : FileField
{
    [XmlAttribute] private Alignment _Alignment;

    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        base.Verify(context, contextIndex, contextType);

        // Every fixed field needs a positive width, because padding and truncation are both
        // measured against Length.
        if (Length <= 0)
        {
            var error = string.Format(Localizable.Messages.FieldP0InvalidLengthP1.Text, Name, Length);
            context.Errors.Add(new VerificationMessage(error, Name, contextIndex, contextType));
        }
    }

    internal override object ConvertDestination(object data)
    {
        // A null result from the base conversion becomes the empty string and is padded to full
        // width; text at or above Length is returned as it is, without truncation.
        var result = base.ConvertDestination(data)?.ToString() ?? string.Empty;

        if (result.Length >= Length)
            return result;

        var spaces = (int) (Length - result.Length);

        switch (Alignment)
        {
            case Alignment.Left:
                result = result.PadRight((int) Length, ' ');
                break;

            case Alignment.Right:
                result = result.PadLeft((int) Length, ' ');
                break;

            // Center puts the odd space on the right: Length 7 with "ab" leaves 5 spaces, 2 before
            // the text and 3 after it.
            case Alignment.Center:
                result = new string(' ', spaces / 2) + result;
                result += spaces % 2 == 0 ? new string(' ', spaces / 2) : new string(' ', spaces / 2 + 1);
                break;
        }

        return result;
    }

    internal override void VerifyDefaultValue(LayoutVerificationContext context, int contextIndex)
    {
        // Only string defaults are measured against Length here; every type then goes on to the
        // base check.
        if (DefaultValue != null && DataType == DataType.String && DefaultValue.Length > Length)
        {
            var message = string.Format(Localizable.Messages.LengthOfDefaultValueP0IsGreaterThanFieldLengthP1.Text,
                DefaultValue.Length, Length);
            context.Errors.Add(new VerificationMessage(message, Name, contextIndex, ContextType.Mapper));
        }

        base.VerifyDefaultValue(context, contextIndex);
    }

    /// <summary>
    /// This method returns the string by padding as per spaces available. 
    /// </summary>
    /// <param name="record">the record for recording the string length over the fixed field length.</param>
    /// <param name="stringToPad">the string to be padded.</param>
    /// <param name="isHeader">header flag to indicate if string is a header</param>
    internal string GetPaddedText(RecordObject record, string stringToPad, bool isHeader, bool truncate)
    {
        var position = Index;

        if (stringToPad.Length == Length) return stringToPad; // nothing to pad.

        // Overlong text is handled only when a record is given: without truncate an error is
        // logged on the record and the text is kept, and with truncate it is cut to its first
        // Length characters.
        if (stringToPad.Length > Length)
        {
            if (record != null)
            {
                if (!truncate)
                {
                    var reason = string.Format(Selmerel.Localization.Localizable.Strings.LengthP0OfDataP1IsLargerThanTheFieldSizeP2, stringToPad.Length,
                        Name ?? stringToPad, Length);

                    record.Messages.Add(new LogMessageInfo(position, Name, reason, ProcessingStep.Writing){MessageType = LogMessageType.Error});
                }
                else
                {
                    stringToPad = stringToPad.Substring(0, (int)Length);
                }
            }
        }

        var spaces = Math.Abs((int)Length - stringToPad.Length);

        // Headers are always left-aligned, whatever Alignment is set to.
        if (isHeader)
        {
            stringToPad = stringToPad.PadRight((int)Length, ' ');
        }
        else
        {
            switch (Alignment)
            {
                case Alignment.Left:
                    stringToPad = stringToPad.PadRight((int)Length, ' ');
                    break;

                case Alignment.Right:
                    stringToPad = stringToPad.PadLeft((int)Length, ' ');
                    break;

                case Alignment.Center:
                    stringToPad = new string(' ', spaces / 2) + stringToPad;
                    stringToPad += spaces % 2 == 0 ? new string(' ', spaces / 2) : new string(' ', (spaces / 2) + 1);
                    break;
            }
        }

        return stringToPad;
    }

    public override bool IsLengthOK(object value)
    {
        // Null always fits; any other value is measured by its string form, so 12345 fails a
        // Length of 4.
        if (value == null)
            return true;

        if (value is string valueAsString)
            return valueAsString.Length <= Length;

        var strVal = value.ToString();
        return strVal.Length <= Length;
    }

    internal void VerifyCobolProperties(VerificationContext context, int contextIndex, ContextType contextType)
    {
        // Only Integer and Real fields need a picture clause, and a missing one is added as a
        // warning, not an error.
        if (DataType is not DataType.Integer and not DataType.Real) return;

        if (string.IsNullOrWhiteSpace(CobolPicture))
        {
            var message = string.Format(Localizable.Messages.APictureClauseMustBeSpecifiedForNumericFieldP0.Text, Name);
            var verificationMessage = new VerificationMessage(message)
            {
                ContextIndex = contextIndex,
                MessageType = MessageType.Warning,
                ContextType = contextType.ToString(),
                Name = Name,
            };
            context.Warnings.Add(verificationMessage);
        }
    }

    public FixedLayoutField()
    {
    }

    public FixedLayoutField(FixedLayoutField source)
        : base(source)
    {
        // Length is set again after the FileField copy, together with the fixed-layout position,
        // alignment and COBOL settings.
        StartPosition = source.StartPosition;
        Length = source.Length;
        Alignment = source.Alignment;
        CobolPicture = source.CobolPicture;
        CobolUsage = source.CobolUsage;
    }

    public FixedLayoutField(IMetaElement element)
        : base(element)
    {
        // A database element supplies its own length as the field width.
        if (element is IDbMetaElement dbMetaElement)
            Length = dbMetaElement.Length;
    }

    public FixedLayoutField(BaseField source)
        : base(source)
    {
    }

    [XmlAttribute] public int StartPosition { get; set; }

    public Alignment Alignment
    {
        get => _Alignment;
        set => _Alignment = value;
    }

    [XmlAttribute]
    public string CobolPicture { get; set; }

    [XmlAttribute]
    public CobolUsage CobolUsage { get; set; }

    /// <summary>
    /// Kept out of XML; unlike CobolPicture, which holds the clause text, this holds a CobolPicture
    /// object.
    /// </summary>
    [XmlIgnore]
    internal CobolPicture Picture
    {
        get;
        set;
    }
}
