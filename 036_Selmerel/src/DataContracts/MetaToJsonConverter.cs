/*
 * Turns a metadata XML document into JSON text. The XML is first normalized by
 * PrepareAndModifyXml, then deserialized into a MetaObject and wrapped in a CDataObject. A
 * JsonDataWriter then writes that object into a string. Null, empty or whitespace-only input
 * returns null.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Selmerel.Core;
using Newtonsoft.Json;
using CDataObject = Selmerel.Core.CDataObject;
using Formatting = Newtonsoft.Json.Formatting;

namespace Selmerel.DataContracts;

public class MetaToJsonConverter
{
    public static string? ConvertMetaXmlToJson(string metaXml, bool writeChildrenFieldAsArrays)
    {
        if (string.IsNullOrWhiteSpace(metaXml)) return null;

        var obejct = new CDataObject(XmlConverter.XmlToClassObject<MetaObject>(PrepareAndModifyXml(metaXml)));

        var writerString = new StringWriter();

        WriteBody(writerString, obejct, writeChildrenFieldAsArrays);
        writerString.Close();

        return writerString?.ToString();
    }

    private static void WriteBody(StringWriter writer, CDataObject dataObj, bool writeChildrenFieldAsArrays)
    {
        // Disposing the JSON writer at the end of this method also closes the StringWriter, since
        // Newtonsoft closes its output by default. Text already written stays readable through
        // ToString.
        using var jw = new JsonTextWriter(writer);

        var dataWriter = new JsonDataWriter(writeChildrenFieldAsArrays, true);
        dataWriter.Write(jw, dataObj);
        jw.Flush();
    }

    private static string PrepareAndModifyXml(string xmlInput)
    {
        // The xsi prefix is supplied through the parser context, and its declaration is added to
        // the root element when the root does not already declare it.
        var xsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
        var namespaceManager = new XmlNamespaceManager(new NameTable());
        namespaceManager.AddNamespace("xsi", xsiNamespace);
        var context = new XmlParserContext(null, namespaceManager, null, XmlSpace.None);
        var settings = new XmlReaderSettings { IgnoreWhitespace = true, DtdProcessing = DtdProcessing.Parse };
        using var reader = XmlReader.Create(new StringReader(xmlInput), settings, context);
        var document = XDocument.Load(reader);
        if (document.Root != null && document.Root.Attribute(XNamespace.Xmlns + "xsi") == null)
            document.Root.Add(new XAttribute(XNamespace.Xmlns + "xsi", xsiNamespace));

        var root = document.Root;
        if (root == null) return document.ToString();

        // Whatever the incoming root is called, it is rebuilt as a MetaObject element so that its
        // name matches the type being deserialized. It keeps the same attributes, including the
        // xsi declaration added above, and the same child elements. Text or comments sitting
        // directly under the old root are not carried over.
        var metaObjectElement = new XElement("MetaObject", root.Attributes(), root.Elements());
        document.Root?.ReplaceWith(metaObjectElement);

        return document.ToString();
    }
}
