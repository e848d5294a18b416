/*
 * Parameter holding one scalar value. Strings come in through SetValues and are normalized by
 * GetConvertedValue into _CurrentValue and _NewValue. SetStrings writes them back as trimmed text.
 * Comparison uses ToString text, and verification checks that the new text fits the declared
 * DataType.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections.Concurrent;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [XmlInclude(typeof(ParameterInfoFilePath))]
    [XmlInclude(typeof(ParameterInfoDirectoryPath))]
    public class ParameterInfoSingleValue : ParameterInfoBase
    {
        [XmlIgnore]
        public bool ValueChanged { get; internal set; }

        protected DataType _DataType = DataType.FilePath;

        public ParameterInfoSingleValue()
        {
        }

        public ParameterInfoSingleValue(string name, DataType dataType)
        {
            Name     = name;
            DataType = dataType;
        }

        /// <summary>
        /// Only the current value is set, stored as its ToString text; Name stays unset.
        /// </summary>
        public ParameterInfoSingleValue(object currentValue, DataType dataType)
        {
            DataType        = dataType;
            _CurrentValue   = currentValue?.ToString();
        }

        /// <summary>
        /// Null values produce null strings rather than empty ones.
        /// </summary>
        public override void SetStrings()
        {
            Name            = Name;
            CurrentValueStr = _CurrentValue?.ToString()?.Trim();
            NewValueStr     = _NewValue?.ToString()?.Trim();
        }

        public override object GetCurrentValueClone()
        {
            return GetCurrentValue();
        }

        public override void SetValues()
        {
            SetCurrentValueImp(CurrentValueStr);
            SetNewValueImp(NewValueStr);
        }

        /// <summary>
        /// A conversion failure leaves the current value null. SetNewValueImp, by contrast, lets
        /// the exception propagate.
        /// </summary>
        protected override void SetCurrentValueImp(object value)
        {
            try
            {
                _CurrentValue = GetConvertedValue(value);
            }
            catch
            {
                _CurrentValue = null;
            }
        }

        protected override void SetNewValueImp(object value)
        {
            _NewValue = GetConvertedValue(value);
        }

        /// <summary>
        /// Strings are trimmed first, so "  " becomes "" and returns null. Strings that need
        /// resolving stay text, and FilePath and TableInfo become UncPath or FullName. DataType.Any
        /// and values invalid for the type's system type are returned unconverted; only valid
        /// values reach ValueConverter.ChangeType.
        /// </summary>
        protected object GetConvertedValue(object value)
        {
            value = (value is String) ? value.ToString()?.Trim() : value;

            switch (value)
            {
                case null:
                    return null;

                case string and "":
                    return null;

                case string val when ParameterContext.NeedsResolving(val):
                    return val;

                case FilePath filePath:
                    return filePath.UncPath;

                case TableInfo tableInfo:
                    return tableInfo.FullName;
            }

            if (DataType == DataType.Any) return value;
            if (!ValueConverter.IsValueValidForType(value, DataType.GetSystemType(), true)) return value;
            return ValueConverter.ChangeType(value, DataType);
        }

        /// <summary>
        /// Uses string.CompareTo, which is culture-sensitive. Null on either side gives false, so
        /// two empty values are not equal.
        /// </summary>
        public override bool CurrentValueEquals(object value)
        {
            if (_CurrentValue == null || value == null) return false;

            return _CurrentValue.ToString()?.CompareTo(value.ToString()) == 0;
        }

        protected override bool AreCurrentAndNewValuesSameImp()
        {
            if (_CurrentValue == null || _NewValue == null) return false;

            return _CurrentValue.ToString()?.CompareTo(_NewValue.ToString()) == 0;
        }
        
        /// <summary>
        /// Blank new text skips the remaining checks. Otherwise references in the text are checked,
        /// then the text must be valid for the DataType's system type, or an error naming the
        /// parameter, value and type is added.
        /// </summary>
        public override void Verify(string name, FlowDocumentVerifier verifier)
        {
            base.Verify(name, verifier);

            if (string.IsNullOrWhiteSpace(NewValueStr))
            {
                return;
            }

            verifier.VerifyParameteredString(name, NewValueStr, Name);
            var systemType = DataType.GetSystemType();

            if (!ValueConverter.IsValueValidForType(NewValueStr, systemType))
            {
                verifier.AddMessage(name, 
                    string.Format(Localizable.Messages.InvalidValueForParameterP0_ValueP1IsNotValidForDataTypeP2.Text,
                    Name,_NewValue, DataType), MessageType.Error);
            }
        }
    }
}
