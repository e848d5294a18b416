using System;
using System.IO;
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
        // Returns null for blank input rather than parsing it.
        if (string.IsNullOrWhiteSpace(metaXml)) return null;

        // The root element is renamed to MetaObject so the XML can deserialize as MetaObject
        // whatever its original root name.
        var obejct = new CDataObject(XmlConverter.XmlToClassObject<MetaObject>(PrepareAndModifyXml(metaXml)));

        var writerString = new StringWriter();

        WriteBody(writerString, obejct, writeChildrenFieldAsArrays);
        // Closing the StringWriter does not clear its buffer, so ToString still returns the
        // written JSON.
        writerString.Close();

        return writerString?.ToString();
    }

    private static void WriteBody(StringWriter writer, CDataObject dataObj, bool writeChildrenFieldAsArrays)
    {
        using var jw = new JsonTextWriter(writer);

        var dataWriter = new JsonDataWriter(writeChildrenFieldAsArrays, true);
        dataWriter.Write(jw, dataObj);
        jw.Flush();
    }

    private static string PrepareAndModifyXml(string xmlInput)
    {
        // The xsi namespace declaration is inserted just before the first '>'. This assumes that
        // first '>' closes the root tag; a leading XML declaration or a self-closing root breaks
        // the insert, and a string with no '>' throws.
        var rootTagEnd = xmlInput.IndexOf('>');
        var xsiNamespace = " xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance'";
        var document = XDocument.Parse(xmlInput.Insert(rootTagEnd, xsiNamespace));

        var root = document.Root;
        if (root == null) return document.ToString();

        var metaObjectElement = new XElement("MetaObject", root.Attributes(), root.Elements());
        document.Root?.ReplaceWith(metaObjectElement);

        return document.ToString();
    }
}
