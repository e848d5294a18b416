/*
 * Holds SOAP and XML names, namespace URLs and two lookups over XML Schema type names. MapToEnum
 * turns a type name into a DataType, and IsKnownSimpleType says whether a name is a built-in
 * simple type. Both lowercase the input first, so "DateTime" and "datetime" give the same answer.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts;

public class XmlConstants
{
    public const string soap = "soap";
    public const string soap12 = "soap12";
    public const string Envelope = "Envelope";
    public const string Body = "Body";
    public const string ns = "ns";
    public const string tns = "tns";
    public const string EnvelopNSUrl = "http://schemas.xmlsoap.org/soap/envelope/";
    /// <summary>
    /// The envelope and body constants hold the same SOAP envelope namespace URL.
    /// </summary>
    public const string BodyNSUrl = "http://schemas.xmlsoap.org/soap/envelope/";
    public const string xmlns = "xmlns";
    public const string error = "error";
    public const string ElementNotFoundMsg = "The element or type could not be found";
    public const string get = "get";

    public const string bool_const = "bool";
    public const string boolean_const = "boolean";
    public const string string_const = "string";
    public const string decimal_cont = "decimal";
    public const string int_const = "int";
    public const string double_const = "double";

    /// <summary>
    /// Only the listed names map. For example "byte" gives Integer, "duration" gives Date, "float"
    /// gives Real, and a name not listed, such as "int", gives Unknown.
    /// </summary>
    public static DataType MapToEnum(string typeName)
    {
        switch (typeName.ToLower())
        {
            case string_const:
            case "token":
            case "id":
                return DataType.String;

            case boolean_const:
                return DataType.Boolean;

            case decimal_cont:
                return DataType.Decimal;

            case double_const:
            case "float":
                return DataType.Real;

            case "duration":
            case "datetime":
            case "date":
                return DataType.Date;

            case "time":
                return DataType.Time;

            case "byte":
                return DataType.Integer;

            default:
                return DataType.Unknown;
        }
    }

    public static bool IsKnownSimpleType(string typeName)
    {
        // The name must match exactly after lowercasing and carry no namespace prefix: "xs:string"
        // returns false while "String" returns true.
        return typeName.ToLower() switch
        {
            string_const or double_const or "gmonth" or "anyuri" or "ncname" or "idrefs" or "entity" or boolean_const or
            decimal_cont or "nmtoken" or "integer" or "float" or "gyear" or "qname" or "token" or "idref" or "short" or
            "duration" or "notation" or "language" or "datetime" or "nmtokens" or "entities" or "time" or "date" or
            "gday" or "name" or "long" or "byte" or "gyearmonth" or "gmonthday" or "hexbinary" or "base64binary" or
            "unsignedlong" or "unsignedbyte" or "normalizedstring" or "id" or "nonpositiveinteger"
                or "nonnegativeinteger" or "negativeinteger" or "positiveinteger" or int_const or "unsignedint"
                or "unsignedshort" => true,
            _ => false
        };
    }
}
