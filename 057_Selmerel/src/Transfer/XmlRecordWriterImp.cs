/*
 * Writes RecordObject instances to an XmlWriter, driven by the XmlMetaObject metadata of an
 * XmlLayout, either as XML or as XML annotated for JSON. When CompleteObject is set, each record
 * is written as a full subtree through WriteWholeObject. Otherwise WriteObject opens the root
 * element once and leaves it open, so later root-level records add their members inside it.
 * Callers wrap the records with WriteSurroundingElement and WriteEndSurroundingElement, which open
 * and close the ancestors of the top mapped object. In JSON mode the first start element is always
 * named "root", and elements carry a "type" attribute ("object", "array", "number", "boolean" or
 * "string"). Flags for root, namespaces and skipped roots persist across calls.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Selmerel.Transfer;

internal class XmlRecordWriterImp
{
    /// <summary>
    /// A value that starts with this marker and ends with "]]&gt;" is written as a real CDATA
    /// section instead of escaped text.
    /// </summary>
    private const string STR_CDATA = "<![CDATA[";

    private readonly XmlWriter _XmlWriter;
    /// <summary>
    /// Makes the xmlns declarations appear only once, on the first element that calls
    /// AddNamespacesIfNecessary.
    /// </summary>
    private bool _NamespacesAddded;
    /// <summary>
    /// Set after the first root-level record in WriteObject, so later root records reuse the open
    /// root instead of starting a second one.
    /// </summary>
    private bool _RootWritten;

    // Makes sure that the root is not written along with the top mapped object
    public bool DoNotWriteRoot = false;

    /// <summary>
    /// The first WriteStartElement call in JSON mode writes "root" in place of the requested name.
    /// </summary>
    private bool firstStartWritten = false;
    /// <summary>
    /// Records that a root element was left open for later records, so WriteEndSurroundingElement
    /// closes it.
    /// </summary>
    private bool _SkippingMultipleRoots;
    private readonly bool CompleteObject;
    private readonly bool IsJson;
    private readonly XmlLayout Layout;
    private readonly ObjectPath TopMappedObject;

    public XmlRecordWriterImp(XmlWriter writer, XmlLayout layout, ObjectPath topMappedObject, bool completeObject, bool isJson)
    {
        _XmlWriter = writer;
        Layout = layout;
        TopMappedObject = topMappedObject;
        CompleteObject = completeObject;
        IsJson = isJson;
        if (isJson)
        {
            // Only JSON mode reads OmitRoot; in XML mode the field stays false unless a caller
            // sets it.
            DoNotWriteRoot = layout.WriterOptions.OmitRoot;
        }
    }
    /// <summary>
    /// isArrayItem affects only the complete-object path, where it names the element "item" in JSON
    /// mode.
    /// </summary>
    public void Write(RecordObject record, bool isArrayItem = false)
    {
        if (CompleteObject)
        {
            WriteWholeObject(_XmlWriter, record, isArrayItem);
        }
        else
        {
            WriteObject(_XmlWriter, record);
        }
    }

    internal void WriteSurroundingElement()
    {
        //a function that takes topMappedObjectlooks at topMappedObject and gets its ansesotrs
        var ancestorPaths = GetAncestorPaths();
        foreach (var ancestor in ancestorPaths)
        {
            // In JSON mode WriteStartElement also writes the "object" type attribute.
            WriteStartElement(_XmlWriter, ancestor.Name, ancestor.Namespace);
            AddNamespacesIfNecessary();
        }
    }

    /// <summary>
    /// Walks up from the top mapped object and pushes each parent's element name. Enumerating a
    /// Stack yields the last push first, so for a path a/b/c the parents b and a are pushed and
    /// come back as a then b, outermost first.
    /// </summary>
    private IEnumerable<XmlQualifiedName> GetAncestorPaths()
    {
        var parentPath = TopMappedObject.GetParentPath();
        var stack = new Stack<XmlQualifiedName>();
        while (parentPath != null)
        {
            stack.Push(((XmlMetaObject)parentPath.Meta).XmlElement);
            parentPath = parentPath.GetParentPath();
        }
        return stack;
    }

    /// <summary>
    /// Closes one element per ancestor. The enumeration order does not matter, because each
    /// WriteEndElement closes the innermost open element.
    /// </summary>
    internal void WriteEndSurroundingElement()
    {
        var ancestorPaths = GetAncestorPaths();
        foreach (var ancestor in ancestorPaths)
        {
            CompWriteEndElement(_XmlWriter);
        }

        if (!DoNotWriteRoot)
        {
            // This is the root that WriteObject kept open across records, closed here only when
            // the root is written at all.
            if (_SkippingMultipleRoots)
            {
                CompWriteEndElement(_XmlWriter);
            }
        }
    }

    private void WriteWholeObject(XmlWriter writer, IDataObject obj, bool isArrayItem = false, XmlMember member = null)
    {
        // A member's metadata is used only when the object carries none of its own.
        var meta = GetMeta(obj, member);
        var supressExtraJsonObjects = SupressExtraJsonObjects(meta);
        if (IsJson)
        {
            if (!supressExtraJsonObjects)
            {
                // An array wrapper gets no element of its own; WriteChild gives its array the
                // wrapper's name instead.
                WriteStartElement(writer, isArrayItem ? "item" : meta.XmlElement.Name, isArray: isArrayItem, isLeaf: IsLeaf(meta));
            }
        }
        else
        {
            WriteStartElement(writer, meta.XmlElement.Name, meta.XmlElement.Namespace);
        }

        // Non-empty $InnerXml replaces attributes and members entirely, and the element is closed
        // at once.
        var writtenInnerXml = WriteInnerXml(writer, obj);
        if (writtenInnerXml)
        {
            CompWriteEndElement(writer);
            return;
        }
        if (!IsJson)
        {
            AddNamespacesIfNecessary();
        }
        WriteAttributes(writer, obj, member);
        WriteObjectMembers2(writer, obj, member);
        // In XML mode this flag is always false, because IsObjectJsonArrayWrapper requires IsJson.
        if (!supressExtraJsonObjects)
        {
            writer.WriteEndElement();
        }
    }

    private bool SupressExtraJsonObjects(XmlMetaObject xmlMeta)
    {
        return IsObjectJsonArrayWrapper(xmlMeta);
    }

    private bool IsRoot(XmlMetaObject meta)
    {
        return meta.Parent is null;
    }

    /// <summary>
    /// An array wrapper is a JSON-mode object with exactly one child, named "item", and no
    /// referenced objects.
    /// </summary>
    private bool IsObjectJsonArrayWrapper(XmlMetaObject xmlMeta)
    {
        return IsJson && xmlMeta.Children.Count == 1
            && xmlMeta.Referenced.Count == 0 &&
            xmlMeta.Children[0].Name == "item";
    }

    private XmlMetaObject GetMeta(IDataObject obj, XmlMember member)
    {
        var objMeta = obj.Meta as XmlMetaObject;
        if (objMeta != null)
        {
            return objMeta;
        }
        // Falls back to the member's metadata, or to the layout's top metadata when no member is
        // given.
        return member == null ? Layout.Meta as XmlMetaObject : member.Meta as XmlMetaObject;
    }

    public void WriteStartElement(XmlWriter writer, string name, string nspace = null, bool isArray = false, bool isLeaf = false)
    {
        // The root substitution ignores both name and nspace, but the "type" attribute below is
        // still added.
        if (IsJson && !firstStartWritten)
        {
            firstStartWritten = true;
            CompWriteStartElement(writer, "root");
        }
        else if (string.IsNullOrEmpty(nspace))
        {
            CompWriteStartElement(writer, name);
        }
        else
        {
            CompWriteStartElement(writer, name, nspace);
        }

        // Leaf elements get no type here, because WriteObjectMembers2 sets it from the value's
        // data type.
        if (IsJson && !isLeaf)
        {
            CompWriteAttributeString(writer, "type", isArray ? "array" : "object");
        }

    }
    /// <summary>
    /// Each Comp* helper passes a diagnostic message to WriateDiagMessage and then makes the
    /// matching XmlWriter call.
    /// </summary>
    static void CompWriteStartElement(XmlWriter writer, string name, string nspace = null)
    {
        WriateDiagMessage($"Writing start for '{name}'");
        writer.WriteStartElement(name, nspace);
    }

    static void CompWriteEndElement(XmlWriter writer)
    {
        WriateDiagMessage(Localizable.Strings.WritingEndElement);
        writer.WriteEndElement();
    }

    static void CompWriteValue(XmlWriter writer, string value)
    {
        WriateDiagMessage($"Writing string '{value}'");

        writer.WriteValue(value);
    }

    static void CompWriteAttributeString(XmlWriter writer, string name, string value)
    {
        WriateDiagMessage($"Writing attribute for '{name}:{value}'");
        writer.WriteAttributeString(name, value);
    }

    private void WriteObject(XmlWriter writer, IDataObject obj)
    {
        try
        {
            var meta = GetMeta(obj);
            // Despite its name, writeRoot is true when the start element must be skipped: the
            // object is the root and either a root was already written or DoNotWriteRoot is set.
            var writeRoot = meta.Parent is null && (_RootWritten || DoNotWriteRoot);
            if (!writeRoot)
            {
                WriteStartElement(writer, meta.XmlElement.Name, meta.XmlElement.Namespace);
                AddNamespacesIfNecessary();
                WriteAttributes(writer, obj);
            }
            else
            {
                _SkippingMultipleRoots = true;
            }
            // Members are written even when the root element is skipped, so they land inside the
            // root that is already open.
            WriteObjectMembers2(writer, obj);
            //close the element at once unless the object is the root
            if (meta.Parent != null)
            {
                CompWriteEndElement(writer);
            }
            else if (!_RootWritten && meta.Parent is null)
            {
                _RootWritten = true;
            }
        }
        catch (InvalidOperationException ex)
        {
            // XmlWriter throws InvalidOperationException for writes that would make the document
            // invalid, such as a second top-level element, and that case is reported as a
            // TransferException with the writer's message as a prefix.
            throw new TransferException(string.Format("{0}:" + Localizable.Messages.ThisMayBeDueToAnInvalidXMLDocument_CheckTheMappingAndMakeSureThatElementsUnderTheRootAreMappedToSourceRecordsThatOccurOnlyOnce.Text, ex.Message), ex);
        }
    }

    private static void WriateDiagMessage(string message)
    {
    }

    private XmlMetaObject GetMeta(IDataObject obj)
    {
        var objMeta = obj.Meta as XmlMetaObject;

        if (objMeta == null)
        {
            return (XmlMetaObject)Layout.Meta;
        }

        return objMeta;
    }

    /// <summary>
    /// Only a non-empty string under "$InnerXml" counts. It is written raw, unescaped, and any
    /// other value falls through to normal member writing.
    /// </summary>
    private bool WriteInnerXml(XmlWriter writer, IDataObject obj)
    {
        if (!obj.Meta.Elements.Contains("$InnerXml")) return false;

        var value = obj.GetValue("$InnerXml");

        if (!(value is string stringValue)
            || string.IsNullOrEmpty(stringValue)) return false;

        writer.WriteRaw(stringValue);
        return true;
    }
    private void AddNamespacesIfNecessary()
    {
        if (_NamespacesAddded)
        {
            return;
        }
        AddNamespaces();
        _NamespacesAddded = true;
    }
    /// <summary>
    /// For each layout namespace, a URI the writer already maps to a prefix is only recorded.
    /// Otherwise an xmlns attribute is written with the layout's prefix, renamed through
    /// GetNextPrefix if this loop has already used that prefix.
    /// </summary>
    private void AddNamespaces()
    {

        Dictionary<string, string> writtenNamespaces = new Dictionary<string, string>();
        foreach (XmlQualifiedName sNamespace in Layout.Namespaces)
        {
            string existingPrefix = _XmlWriter.LookupPrefix(sNamespace.Namespace);
            string nextPrefix = sNamespace.Name;
            if (existingPrefix != null)
            {
                if (!writtenNamespaces.ContainsKey(existingPrefix))
                {
                    writtenNamespaces.Add(existingPrefix, sNamespace.Namespace);
                }
            }
            else
            {
                //write new attribute
                if (writtenNamespaces.ContainsKey(nextPrefix))
                {
                    nextPrefix = GetNextPrefix(nextPrefix);
                }
                writtenNamespaces.Add(nextPrefix, sNamespace.Namespace);

                _XmlWriter.WriteAttributeString("xmlns", nextPrefix, null, sNamespace.Namespace);
            }
        }
    }

    /// <summary>
    /// Scans back from the end to the last non-digit and parses from there. For "ns", the scan
    /// stops at 's', "s" does not parse, so the number is 0 and the result is "ns1". Empty becomes
    /// "q1", and an all-digit name such as "12" is returned unchanged.
    /// </summary>
    private string GetNextPrefix(string prefixName)
    {
        string name = prefixName;
        if (string.IsNullOrEmpty(name))
        {
            name = "q";
        }
        int num;

        for (num = name.Length - 1; num > -1; num--)
        {
            if (!char.IsDigit(name[num]))
                break;
        }
        if (num < 0)
        {
            return name;
        }
        int.TryParse(name.Substring(num), out int oldNumber);

        return (name + ++oldNumber);
    }

    private void WriteAttributes(XmlWriter writer, IDataObject obj, XmlMember member = null)
    {
        XmlMetaObject meta = GetMeta(obj, member);
        for (int i = 0; i < obj.Meta.Elements.Count; i++)
        {
            XmlMetaElement metaElement = meta.Elements[i];
            // Only elements mapped to XML attributes are written here; JSON has no attributes, so
            // WriteForJSON turns each into a typed child element.
            if (metaElement.XmlNodeType == XmlNodeType.Attribute)
            {
                var value = obj.GetValue(i);
                if (ShouldWrite(metaElement, value))
                {
                    if (IsJson)
                        WriteForJSON(writer, metaElement, value);
                    else
                        WriteForXML(writer, metaElement, value);
                }
            }
        }
    }

    private void WriteForXML(XmlWriter writer, XmlMetaElement metaElement, object value)
    {
        string valueString = FormatValueForXml(metaElement.DataType, value);
        writer.WriteAttributeString(metaElement.XmlElement.Name, metaElement.XmlElement.Namespace, valueString);
    }

    private void WriteForJSON(XmlWriter writer, XmlMetaElement metaElement, object value)
    {
        string valueString = FormatValueForXml(metaElement.DataType, value);
        WriteElement(writer, metaElement, value,  null);
    }

    private void WriteObjectMembers2(XmlWriter writer, IDataObject obj, XmlMember objMember = null)
    {
        var objMeta = GetMeta(obj, objMember);
        // When the root is already open and this is the root object, text and simple elements are
        // skipped, but referenced objects and children are still written.
        var writeRoot = _RootWritten && objMeta.Parent == null;
        if (!writeRoot)
        {
            if (IsJson)
            {
                if (objMeta.Elements.Contains("Text"))
                {
                    var textValue = obj.GetValue("Text");
                    if (textValue != null)
                    {
                        // A leaf object with Text becomes a typed scalar: the type attribute is
                        // the JSON type of the DataType, and the value is written directly.
                        if (IsLeaf(objMeta))
                        {
                            var type = obj.Meta.Elements["Text"].DataType;
                            // Anything other than a number or boolean falls back to the "string"
                            // type.
                            string typeStr = GetJsonDataType((XmlMetaElement)objMeta.Elements["Text"], textValue) ?? "string";
                            CompWriteAttributeString(writer, "type", typeStr); 
                            writer.WriteString(FormatValueForXml(type, textValue));
                        }
                        else
                        {
                            WriteElement(writer, (XmlMetaElement)objMeta.Elements["Text"], textValue, objMeta);
                        }
                    }
                }
            }
            else if (objMeta.Elements.Contains("Text"))
            {
                var textValue = obj.GetValue("Text");
                if (textValue != null)
                {
                    writer.WriteString(FormatValueForXml(obj.Meta.Elements["Text"].DataType, textValue));
                }
            }
        }

        // Documentation: Do not sort member sequence list as the output
        // is affected and should be ordered as how it appears in the layout

        foreach (XmlMember member in objMeta.XmlMembers.MemberSequenceList.Values)
        {
            switch (member.MemberType)
            {
                case MemberType.Element:
                    var metaElement = (XmlMetaElement)member.Meta;
                    if (!writeRoot)
                    {
                        // In XML mode Text was already written as element content above, so it is
                        // skipped here.
                        if (metaElement.Name != "Text" || IsJson)
                        {
                            var value = obj.GetValue(member.MemberIndex);
                            WriteElement(writer, metaElement, value,  null);
                        }
                    }
                    break;
                case MemberType.Referenced:
                    // A null reference writes nothing, not an empty element.
                    if (!obj.IsReferencedNull(member.MemberIndex))
                    {
                        WriteWholeObject(writer, obj.GetReferenced(member.MemberIndex), false, member);
                    }

                    break;
                case MemberType.Child:

                    WriteChild(writer, obj, member.MemberIndex, member);

                    break;
            }
        }
    }

    /// <summary>
    /// A leaf has no members at all in its sequence list.
    /// </summary>
    private bool IsLeaf(XmlMetaObject xmlMeta)
    {
        return xmlMeta.XmlMembers.MemberSequenceList.Values.Count == 0;
    }

    private void WriteChild(XmlWriter writer, IDataObject obj, int childIndex, XmlMember member = null)
    {
        var objMeta = member != null ? ((XmlMetaObject)member.Meta)
            : (XmlMetaObject)obj.Meta.Children[childIndex];
        var children = obj.GetChild(childIndex).Cast<IDataObject>().ToArray();
        var childrenCount = children.GetCount();

        if (IsJson)
        {
            // An empty collection writes nothing in JSON mode, so no empty array appears.
            if (childrenCount == 0)
            {
                return;
            }
            // When the parent is an array wrapper whose own element was suppressed, the array
            // takes the parent's name.
            string xmlName = SupressExtraJsonObjects(objMeta.Parent) ? GetName(objMeta.Parent) : GetName(objMeta);
            WriteStartElement(writer, xmlName, isArray: true);
        }

        foreach (var item in children)
        {
            WriteWholeObject(writer, item,false, member);
        }
        if (IsJson)
        {
            // The array element stays open only when it belongs to the root and the root is
            // omitted.
            if (!IsRoot((XmlMetaObject)member?.Meta) || !DoNotWriteRoot)
            {
                CompWriteEndElement(writer);
            }
        }
    }

    /// <summary>
    /// Uses the XML element name when it is non-empty, and otherwise the metadata's plain Name.
    /// </summary>
    private string GetName(IMetaObject meta)
    {
        var xmlMeta = meta as XmlMetaObject;
        if (xmlMeta != null)
        {
            if (xmlMeta.XmlElement?.Name.Length > 0)
            {
                return xmlMeta.XmlElement.Name;
            }
        }
        return meta.Name;
    }

    private void WriteElement(XmlWriter writer, XmlMetaElement metaElement, object value, XmlMetaObject metaObj = null)
    {
        if (!ShouldWrite(metaElement, value)) return;

        if (IsJson)
        {
            WriteJsonElement(writer, metaElement, value, metaObj);
        }
        else
        {
            WriteXMLElement(writer, metaElement, value);
        }
    }
   
    private void WriteXMLElement(XmlWriter writer, XmlMetaElement metaElement, object value)
    {
        string valueString = FormatValueForXml(metaElement.DataType, value);
        // CDATA-wrapped values skip escaping, and the empty-namespace case uses the overload that
        // takes no namespace.
        if (IsCData(valueString))
        {
            WriteCData(writer, metaElement, valueString);
            return;
        }
        if (string.IsNullOrEmpty(metaElement.XmlElement.Namespace))
        {
            writer.WriteElementString(metaElement.XmlElement.Name, valueString);
        }
        else
        {
            writer.WriteElementString(metaElement.XmlElement.Name, metaElement.XmlElement.Namespace, valueString);
        }
    }

    private void WriteJsonElement(XmlWriter writer, XmlMetaElement metaElement, object value, XmlMetaObject metaObj)
    {
        string valueString = FormatValueForXml(metaElement.DataType, value);
        // A Text element takes its owning object's name, so the value appears under the object's
        // key rather than under "Text".
        XmlQualifiedName name = (metaElement.XmlElement.Name == "Text" && metaObj != null) ? metaObj.XmlElement : metaElement.XmlElement;
        CompWriteStartElement(writer, name.Name, name.Namespace);
        string valueType = GetJsonDataType(metaElement, value);
        if (valueType != null)
        {
            writer.WriteStartAttribute("type");
            CompWriteValue(writer, valueType);
            writer.WriteEndAttribute();
        }
        // A null that is not allowed is replaced by the formatted initial value of the element's
        // system type, while an allowed null becomes the literal "null".
        if (value == null && !metaElement.AllowsNull)
        {
            //Use default value
            valueString = GetDefaultValue(metaElement);
        }
        else if (value == null && metaElement.AllowsNull)
        {
            valueString = "null";
        }
        CompWriteValue(writer, valueString);
        CompWriteEndElement(writer);
    }

    private string GetDefaultValue(XmlMetaElement metaElement)
    {
        var systemType = metaElement.DataType.GetSystemType();
        var initValue = systemType.GetInitValue(true);
        return FormatValueForXml(metaElement.DataType, initValue);
    }

    /// <summary>
    /// Required elements are written even when null; any other element is written only when its
    /// value is non-null.
    /// </summary>
    private bool ShouldWrite(XmlMetaElement metaElement, object value)
    {
        //Always write required elements
        if (metaElement.IsRequired) return true;
        //If value is null, no need to write element
        if (value == null) return false;
        return true;
    }

    private string GetJsonDataType(XmlMetaElement element, object value)
    {
        // A null that is allowed is typed "number", so the literal "null" value is given a type
        // attribute.
        if (value == null && element.AllowsNull)
        {
            return "number";
        }
        var dataType = element.DataType;
        switch (dataType)
        {
            case DataType.Integer:
            case DataType.Real:
            case DataType.Decimal:
                return "number";
            case DataType.Boolean:
                return "boolean";
        }
        return null;
    }
    /// <summary>
    /// For example, "&lt;![CDATA[a&lt;b]]&gt;" is written as a CDATA section containing "a&lt;b".
    /// </summary>
    private bool IsCData(string valueString)
    {
        return
            !string.IsNullOrEmpty(valueString)
            && valueString.StartsWith(STR_CDATA)
            && valueString.EndsWith("]]>");
    }
    private void WriteCData(XmlWriter writer, XmlMetaElement metaElement, string valueString)
    {
        WriteStartElement(writer, metaElement.XmlElement.Name);
        // Strips the 9-character marker and the 3-character "]]>". For "<![CDATA[x]]>", of length
        // 13, Substring(9, 1) gives "x".
        var dataString = valueString.Substring(STR_CDATA.Length, valueString.Length - STR_CDATA.Length - 3);
        writer.WriteCData(dataString);
        CompWriteEndElement(writer);
    }

    public static string FormatValueForXml(DataType dataType, object value)
    {
        return DataTypeExtensionMethods.FormatValueForXml(dataType, value);
    }
}

/// <summary>
/// Writes &lt;name xsi:nil="true"/&gt;, binding xsi to the XML Schema instance namespace to mark an
/// element that has no value.
/// </summary>
public static class XmlWriterExtensions
{
    /// <summary>
    /// Writes an empty element marked as nil
    /// </summary>
    /// <param name="writer">XMLWriter</param>
    /// <param name="name">Name of the element</param>
    public static void WriteEmptyElement(this XmlWriter writer, string name)
    {
        if (name == null)
            throw new ArgumentNullException("name");

        writer.WriteStartElement(name);

        // The finally block closes the element even if writing the attribute throws, so the
        // writer's element stack stays balanced.
        try
        {
            writer.WriteAttributeString("xsi", "nil",
                                        "http://www.w3.org/2001/XMLSchema-instance", "true");
        }
        finally
        {
            writer.WriteEndElement();
        }
    }
}
