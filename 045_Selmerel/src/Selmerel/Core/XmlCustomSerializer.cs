/*
 * Writes an object as XML text by reflection, honoring XmlIgnore, XmlAttribute, XmlElement naming
 * and date type, CustomFormat, and the bool XSpecified convention. WriteObject opens the start
 * tag, makes one pass over public members for attributes, closes the tag, then makes a second pass
 * for child elements, so all attributes land before any content. Values route through WriteData to
 * the attribute, collection or element writers. Values that are not simple recurse into
 * WriteObject, using the member name as the element name. The root element is named after the
 * instance's runtime type.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Xml.Serialization;

namespace Selmerel.Core;

public class XmlCustomSerializer
{
    private Type Type;

    public XmlCustomSerializer(Type type)
    {
        Type = type;
    }

    /// <summary>
    /// Null input throws ArgumentNullException before anything is written.
    /// </summary>
    public void Serialize(object instance, TextWriter writer)
    {
        if (instance == null)
        {
            throw new ArgumentNullException("instance");
        }

        WriteObject(instance, writer);
    }

    private void WriteObject(object instance, TextWriter writer, string name = null)
    {
        var instanceType = instance.GetType();
        var elementName = name ?? instanceType.Name;

        WriteElementStart(elementName, writer);
        WriteMembers(instance, writer, true);
        writer.Write(">");
        WriteMembers(instance, writer, false);
        WriteElementEnd(elementName, writer);
    }

    private void WriteElementEnd(string elementName, TextWriter writer)
    {
        writer.Write($"</{elementName}>");
    }

    private void WriteMembers(object instance, TextWriter writer, bool writeAttributes)
    {
        // GetMembers also returns methods, events and other members, but only properties and
        // fields get written, and each pass reads every member's attributes again.
        foreach (var member in instance.GetType().GetMembers(BindingFlags.Instance | BindingFlags.Public))
        {
            var attributes = member.GetCustomAttributes(false);
            if (IsXmlIgnore(attributes))
            {
                continue;
            }

            var xmlAttribute = GetXmlAttribute(attributes);
            var isAttribute = xmlAttribute != null;
            if (isAttribute && !writeAttributes)
            {
                continue;
            }

            if (!isAttribute && writeAttributes)
            {
                continue;
            }

            // XmlElementAttribute names are not looked at here, so child elements always use the
            // member name.
            var name = isAttribute && !string.IsNullOrEmpty(xmlAttribute.AttributeName) ? xmlAttribute.AttributeName : member.Name;

            if (member is PropertyInfo property)
            {
                var value = property.GetValue(instance, null);

                // A property needs a public getter, and also a public setter unless its type
                // counts as a collection.
                if (property.GetGetMethod() == null)
                {
                    continue;
                }

                if (property.GetSetMethod() == null && !property.PropertyType.IsCollection())
                {
                    continue;
                }

                // Example: if a property Age has a sibling bool property AgeSpecified that is
                // false, Age is left out.
                var specifiedMembers = property.DeclaringType?.GetMember(property.Name + "Specified");
                if (specifiedMembers is {Length:>0}
                    && specifiedMembers[0] is PropertyInfo specifiedPi
                    && specifiedPi.PropertyType == typeof(bool)
                    && !(bool)specifiedPi.GetValue(instance, null))
                {
                    continue;
                }


                WriteData(value, name, property.PropertyType, attributes, writer, isAttribute);
            }
            else if (member is FieldInfo field)
            {
                object value = field.GetValue(instance);
                WriteData(value, name, field.FieldType, attributes, writer, isAttribute);
            }
        }
    }

    private void WriteData(object fieldValue, string name, Type type, object[] attributes, TextWriter writer, bool isAttribute)
    {
        if (isAttribute)
        {
            WriteXmlAttribute(fieldValue, name, type, attributes, writer);
            return;
        }

        if (type.IsCollection())
        {
            WriteCollection(fieldValue, name, type, attributes, writer);
            return;
        }

        WriteXmlElement(fieldValue, name, type, attributes, writer);
    }


    /// <summary>
    /// Null writes an empty element; otherwise each entry becomes its own sibling element, with no
    /// wrapper named after the member. The value must implement IList and every entry must be
    /// non-null, because its runtime type picks the element name.
    /// </summary>
    private void WriteCollection(object fieldValue, string name, Type type, object[] attributes, TextWriter writer)
    {
        if (fieldValue == null)
        {
            WriteEmptyElement(name, writer);
            return;
        }

        foreach (var item in (System.Collections.IList)fieldValue)
        {
            var itemName = GetCollectionItemName(item, attributes);
            var itemType = item.GetType();
            if (itemType.IsSingleValue())
            {
                WriteXmlElement(item, itemName, itemType, attributes, writer);
                continue;
            }

            WriteObject(item, writer, itemName);
        }
    }

    /// <summary>
    /// The first XmlElement whose Type equals the entry's type wins; an untyped XmlElement matches
    /// only primitive entries. Example: with [XmlElement("Num", typeof(int))] an int entry is
    /// written as Num and a string entry as String. Strings are not primitive, so an untyped
    /// XmlElement never renames them.
    /// </summary>
    private string GetCollectionItemName(object fieldValue, object[] attributes)
    {
        foreach (var attribute in attributes)
        {
            var xmlElement = attribute as XmlElementAttribute;
            if (xmlElement == null)
            {
                continue;
            }
            if (xmlElement.Type == fieldValue.GetType() ||  (fieldValue.GetType().IsPrimitive && xmlElement.Type == null))
            {
                return string.IsNullOrEmpty(xmlElement.ElementName) ? fieldValue.GetType().Name : xmlElement.ElementName;
            }
        }
        return fieldValue.GetType().Name;
    }

    private void WriteXmlAttribute(object fieldValue, string name, Type type, object[] attributes, TextWriter writer)
    {
        // A null value leaves the attribute out entirely.
        if (fieldValue == null)
        {
            return;
        }

        var singleValue = GetSingleValueStr(fieldValue, attributes, type);
        writer.Write(" {0}=\"{1}\"", name, singleValue);
    }

    private void WriteXmlElement(object fieldValue, string name, Type type, object[] attributes, TextWriter writer)
    {
        // Null members write nothing, unlike null collections, which write an empty element.
        if (fieldValue == null)
        {
            return;
        }

        if (type.IsSingleValue())
        {
            var singleValue = GetSingleValueStr(fieldValue, attributes, type);
            writer.Write($"<{name}>{singleValue}</{name}>");
            return;
        }

        WriteObject(fieldValue, writer, name);
    }

    /// <summary>
    /// Checks in order: a CustomFormat attribute, then enums, then strings, which are escaped for
    /// markup, then dates. For a date, an XmlElement with DataType date trims the value to
    /// yyyy-MM-dd. Everything else goes to FormatValueForXml.
    /// </summary>
    private string GetSingleValueStr(object fieldValue, object[] attributes, Type type)
    {
        if (HasCustomFormatting(attributes))
        {
            return GetCustomFormat(fieldValue, attributes);
        }

        if (type.IsEnum)
        {
            return EnumProcessor.GetXmlEnum(type, fieldValue);
        }

        var dataType = type.GetDataTypeForNetType();
        if (dataType == DataType.String)
        {
            return FormatXmlString(fieldValue);
        }

        if (dataType == DataType.Date && attributes != null)
        {
            foreach (var attribute in attributes)
            {
                var xmlElement = attribute as XmlElementAttribute;
                if (xmlElement == null)
                {
                    continue;
                }
                if (xmlElement.DataType == "date")
                {
                    return ((DateTime)fieldValue).ToString("yyyy-MM-dd");
                }
            }

            return dataType.FormatValueForXml(fieldValue);
        }

        return dataType.FormatValueForXml(fieldValue);
    }

    private string FormatXmlString(object fieldValue)
    {
        // Escapes &, <, >, quote and apostrophe so the text is valid inside elements and attribute
        // values.
        return SecurityElement.Escape((string)fieldValue);
    }

    private bool HasCustomFormatting(object[] attributes)
    {
        foreach (var attribute in attributes)
        {
            if (attribute is CustomFormatAttribute)
            {
                return true;
            }
        }
        return false;
    }

    private string GetCustomFormat(object value, object[] attributes)
    {
        foreach (var attribute in attributes)
        {
            var customFormat = attribute as CustomFormatAttribute;
            if (customFormat == null)
            {
                continue;
            }

            // The first CustomFormat attribute wins. string.Format uses the current culture, so
            // {0:0.00} turns 3.14159 into 3.14 or 3,14 depending on it.
            return string.Format(customFormat.Format, value);
        }
        return null;
    }

    private XmlAttributeAttribute GetXmlAttribute(object[] attributes)
    {
        foreach (var attribute in attributes)
        {
            var xmlAttribute = attribute as XmlAttributeAttribute;
            if (xmlAttribute != null)
            {
                return xmlAttribute;
            }
        }

        return null;
    }

    private bool IsXmlIgnore(object[] attributes)
    {
        foreach (var attribute in attributes)
        {
            if (attribute is XmlIgnoreAttribute)
            {
                return true;
            }
        }

        return false;
    }

    private void WriteElementStart(string elementName, TextWriter writer)
    {
        writer.Write($"<{elementName}");
    }

    private void WriteEmptyElement(string elementName, TextWriter writer)
    {
        writer.Write($"<{elementName}/>");
    }
}

/// <summary>
/// The {0} in Format receives each simple value written for the member, including each simple entry
/// of a collection member.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class CustomFormatAttribute : Attribute
{
    public string Format;

    public CustomFormatAttribute(string format)
    {
        Format = format;
    }
}
