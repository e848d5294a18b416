using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer;

/// <summary>
/// Keeps the value of a layout's incremental transfer field between runs, in the file named by
/// the reader options' IncrementalTransferFilePath. The value read is the upper bound of the
/// previous run; the value saved is the upper bound of this run.
/// </summary>
public class IncrementalFile
{
    private const string STR_Root = "IncrementalTransfer";
    private const string STR_Field = "Field";
    private const string STR_Value = "Value";
    private const string STR_Type = "Type";

    private readonly string _FilePath;
    private readonly string _FieldName;
    private object _MaxValue;

    public IncrementalFile(DbLayout layout)
    {
        _FilePath = layout.ReaderOptions.IncrementalTransferFilePath?.UncPath;
        _FieldName = layout.ReaderOptions.IncrementalTransferFieldName;
    }

    /// <summary>
    /// Null when no file exists yet, so the first run reads every row.
    /// </summary>
    public object GetLastRunIncrementalFieldValue()
    {
        if (string.IsNullOrWhiteSpace(_FilePath) || !FilePath.FileExists(_FilePath))
            return null;

        try
        {
            var root = XDocument.Parse(FilePath.ReadAllText(_FilePath)).Root;
            if (root == null || root.Name.LocalName != STR_Root)
                throw new FormatException();

            var value = root.Element(STR_Value);
            return value == null ? null : FromText((string)value.Attribute(STR_Type), value.Value);
        }
        catch (Exception ex) when (ex is XmlException or FormatException or OverflowException)
        {
            throw new TransferException(string.Format(
                Localizable.Messages.FileP0IsNotAValidIncrementalTransferInformationFile.Text, _FilePath), ex);
        }
    }

    public void SetMaxIncrementalFieldValue(object value)
    {
        _MaxValue = value is DBNull ? null : value;
    }

    /// <summary>
    /// Keeps the larger of the stored value and the given one; nulls are skipped.
    /// </summary>
    public void TrackIncrementalFieldValue(object value)
    {
        if (value == null || value is DBNull)
            return;

        if (_MaxValue == null || Compare(value, _MaxValue) > 0)
            _MaxValue = value;
    }

    /// <summary>
    /// Writes the upper bound for the next run. Nothing is written when no value was found, so
    /// the previous bound stays.
    /// </summary>
    public void Save()
    {
        if (_MaxValue == null || string.IsNullOrWhiteSpace(_FilePath))
            return;

        var directory = FilePath.GetDirectoryName(_FilePath, false);
        if (!string.IsNullOrEmpty(directory))
            FilePath.CreateDirectory(directory);

        var document = new XDocument(
            new XElement(STR_Root,
                new XElement(STR_Field, _FieldName),
                new XElement(STR_Value, new XAttribute(STR_Type, GetTypeName(_MaxValue)), ToText(_MaxValue))));

        FilePath.WriteAllText(_FilePath, document.ToString());
    }

    private static int Compare(object left, object right)
    {
        // Row versions are compared byte by byte, most significant byte first.
        if (left is byte[] leftBytes && right is byte[] rightBytes)
        {
            for (var i = 0; i < Math.Min(leftBytes.Length, rightBytes.Length); i++)
            {
                if (leftBytes[i] != rightBytes[i])
                    return leftBytes[i].CompareTo(rightBytes[i]);
            }

            return leftBytes.Length.CompareTo(rightBytes.Length);
        }

        if (left.GetType() != right.GetType() && left is IConvertible && right is IConvertible)
            right = Convert.ChangeType(right, left.GetType(), CultureInfo.InvariantCulture);

        return Comparer<object>.Default.Compare(left, right);
    }

    private static string GetTypeName(object value)
    {
        return value switch
        {
            byte[] => "ByteArray",
            DateTimeOffset => nameof(DateTimeOffset),
            Guid => nameof(Guid),
            TimeSpan => nameof(TimeSpan),
            _ => Type.GetTypeCode(value.GetType()).ToString()
        };
    }

    private static string ToText(object value)
    {
        return value switch
        {
            byte[] bytes => Convert.ToBase64String(bytes),
            DateTime dateTime => dateTime.ToString("o", CultureInfo.InvariantCulture),
            DateTimeOffset dateTimeOffset => dateTimeOffset.ToString("o", CultureInfo.InvariantCulture),
            IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };
    }

    private static object FromText(string typeName, string text)
    {
        switch (typeName)
        {
            case "ByteArray":
                return Convert.FromBase64String(text);
            case nameof(DateTimeOffset):
                return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            case nameof(Guid):
                return Guid.Parse(text);
            case nameof(TimeSpan):
                return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            case nameof(TypeCode.DateTime):
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }

        if (!Enum.TryParse(typeName, out TypeCode typeCode))
            throw new FormatException();

        return Convert.ChangeType(text, typeCode, CultureInfo.InvariantCulture);
    }
}
