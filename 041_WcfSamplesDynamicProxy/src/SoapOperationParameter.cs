using System;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// One parameter of a <see cref="SoapOperationMethod"/>: an element of the operation's request
    /// message, typed with the CLR type of its XSD type. Anything that is not a built-in simple
    /// type is passed as a string holding the element's XML content.
    /// </summary>
    public class SoapOperationParameter : ParameterInfo
    {
        public SoapOperationParameter(MemberInfo member, string name, string elementNamespace, XmlQualifiedName xsdType, int position)
        {
            MemberImpl = member;
            NameImpl = name;
            ElementNamespace = elementNamespace;
            XsdType = xsdType ?? XmlQualifiedName.Empty;
            ClassImpl = GetClrType(XsdType);
            PositionImpl = position;
            AttrsImpl = ParameterAttributes.In;
        }

        /// <summary>
        /// Namespace of the element in the message; empty for an unqualified element.
        /// </summary>
        public string ElementNamespace { get; }

        public XmlQualifiedName XsdType { get; }

        /// <summary>
        /// True when the value is XML content rather than a simple value.
        /// </summary>
        public bool IsXml => ClassImpl == typeof(string) && !IsBuiltIn(XsdType);

        private static bool IsBuiltIn(XmlQualifiedName type)
        {
            return type.Namespace == XmlSchemaNamespace || type.Namespace == SerializationNamespace;
        }

        const string XmlSchemaNamespace = "http://www.w3.org/2001/XMLSchema";
        const string SerializationNamespace = "http://microsoft.com/wsdl/types/";

        public static Type GetClrType(XmlQualifiedName xsdType)
        {
            if (!IsBuiltIn(xsdType))
                return typeof(string);

            switch (xsdType.Name)
            {
                case "boolean": return typeof(bool);
                case "int": return typeof(int);
                case "long": return typeof(long);
                case "short": return typeof(short);
                case "byte": return typeof(sbyte);
                case "unsignedByte": return typeof(byte);
                case "unsignedShort": return typeof(ushort);
                case "unsignedInt": return typeof(uint);
                case "unsignedLong": return typeof(ulong);
                case "decimal":
                case "integer":
                case "nonNegativeInteger":
                case "nonPositiveInteger":
                case "positiveInteger":
                case "negativeInteger": return typeof(decimal);
                case "float": return typeof(float);
                case "double": return typeof(double);
                case "dateTime":
                case "date":
                case "time": return typeof(DateTime);
                case "duration": return typeof(TimeSpan);
                case "base64Binary":
                case "hexBinary": return typeof(byte[]);
                case "guid": return typeof(Guid);
                case "char": return typeof(char);
                default: return typeof(string);
            }
        }

        /// <summary>
        /// Writes a value as the text of an XML element of this parameter's XSD type.
        /// </summary>
        public static string ToXmlText(object value, XmlQualifiedName xsdType)
        {
            switch (value)
            {
                case null: return null;
                case string s: return s;
                case bool b: return XmlConvert.ToString(b);
                case DateTime d:
                    if (xsdType.Name == "date") return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                    if (xsdType.Name == "time") return d.ToString("HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
                    return XmlConvert.ToString(d, XmlDateTimeSerializationMode.RoundtripKind);
                case TimeSpan t: return XmlConvert.ToString(t);
                case double dbl: return XmlConvert.ToString(dbl);
                case float flt: return XmlConvert.ToString(flt);
                case byte[] bytes: return xsdType.Name == "hexBinary" ? Convert.ToHexString(bytes) : Convert.ToBase64String(bytes);
                case char c: return XmlConvert.ToString((ushort)c);
                case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
                default: return value.ToString();
            }
        }

        /// <summary>
        /// Reads the text of an XML element as a value of the given CLR type.
        /// </summary>
        public static object FromXmlText(string text, Type type, XmlQualifiedName xsdType)
        {
            if (type == typeof(string)) return text;
            if (string.IsNullOrEmpty(text)) return null;
            if (type == typeof(bool)) return XmlConvert.ToBoolean(text);
            if (type == typeof(DateTime)) return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            if (type == typeof(TimeSpan)) return XmlConvert.ToTimeSpan(text);
            if (type == typeof(byte[])) return xsdType.Name == "hexBinary" ? Convert.FromHexString(text) : Convert.FromBase64String(text);
            if (type == typeof(Guid)) return Guid.Parse(text);
            if (type == typeof(double)) return XmlConvert.ToDouble(text);
            if (type == typeof(float)) return XmlConvert.ToSingle(text);
            if (type == typeof(char)) return (char)XmlConvert.ToUInt16(text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
