/*
 * Converts data objects to and from XML in two layouts. Writing produces version "2": a DataObject
 * element with Version and Name attributes, one DataElement per non-null value carrying Name and
 * Value attributes, nested DataObject elements for referenced objects and one Collection element
 * per child collection. Reading loads the whole text into an XmlDocument and checks the root's
 * Version attribute. "2" selects ReadXml2; any other value selects the older reader, which looks
 * up values and children by their meta names. Both readers build new CDataObject instances and
 * recurse through the referenced and child metas.
 */
using Selmerel.Localization;
using System.Text;
using System.Xml;

namespace Selmerel.Core;

/// <summary>
/// Serializes data objects to XML and deserializes them back.
/// </summary>
public static class ObjectXmlConverter
{
    private const string DataObject = "DataObject";
    private const string Collection = "Collection";
    private const string Version = "Version";
    private const string DataElement = "DataElement";
    private const string ValueName = "Value";
    private const string NameName = "Name";
    /// <summary>
    /// Written on every object, but checked only on the root when reading.
    /// </summary>
    private const string NewVersion = "2";

    /// <summary>
    /// Serializes the Object to XML as a string.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static string WriteXml(this IDataObject obj)
    {
        var str = new StringBuilder();

        // The writer is disposed before ToString, which flushes its output into the builder.
        using (var writer = XmlWriter.Create(str))
        {
            WriteXml(obj, writer);
        }

        return str.ToString();
    }

    public static CDataObject ReadXml(this IMetaObject meta, string xmlText)
    {
        using (var reader = XmlReader.Create(new StringReader(xmlText)))
        {
            // Resolves to the private XmlReader overload, which loads the document and picks the
            // reader by version.
            return ReadXml(meta, reader);
        }
    }

    private static void WriteXml(this IDataObject obj, XmlWriter writer)
    {
        writer.WriteStartElement(DataObject);
        writer.WriteAttributeString(Version, NewVersion);
        writer.WriteAttributeString(NameName, obj.Meta.Name);

        for (int i = 0; i < obj.Meta.Elements.Count; i++)
        {
            IMetaElement element = obj.Meta.GetElementAt(i);
            object? val = obj.GetValue(i);

            // Null values are omitted, so reading leaves those elements unset.
            if (val != null)
            {
                writer.WriteStartElement(DataElement);
                writer.WriteAttributeString(NameName, element.Name);
                writer.WriteStartAttribute(ValueName);
                writer.WriteValue(val);
                writer.WriteEndAttribute();
                writer.WriteEndElement();
            }
        }

        for (int i = 0; i < obj.Meta.Referenced.Count; i++)
        {
            if (!obj.IsReferencedNull(i))
            {
                var referenced = obj.GetReferenced(i);
                // Referenced objects nest as full DataObject elements, matched by their Name
                // attribute on read. Null ones are omitted.
                referenced.WriteXml(writer);
            }
        }

        for (int i = 0; i < obj.Meta.Children.Count; i++)
        {
            var childCollection = obj.GetChild(i);
            // A Collection element is written even for an empty collection.
            writer.WriteStartElement(Collection);
            writer.WriteAttributeString(NameName, obj.Meta.GetChildAt(i).Name);

            foreach (IDataObject child in childCollection)
            {
                child.WriteXml(writer);
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Older layout reader. valuesAttributes picks attribute lookup over element lookup; the call
    /// from the version check uses the default, and the recursion passes it down.
    /// </summary>
    private static CDataObject ReadXml(this IMetaObject meta, XmlElement objXmlElement, bool valuesAttributes = false)
    {
        var newObject = new CDataObject(meta, null, null);

        // Get all the values
        foreach (IMetaElement element in meta.Elements)
        {
            // GetElementsByTagName searches all descendants, so the first match in document order
            // is taken, which may lie inside a nested object.
            var valueStr = valuesAttributes
                ? objXmlElement.GetAttribute(element.Name)
                : objXmlElement.GetElementsByTagName(element.Name).OfType<XmlElement>().FirstOrDefault()?.InnerText;

            // The raw text is stored by element name.
            if (valueStr != null)
                newObject.SetValue(element.Name, valueStr);
        }

        // Get all referenced members - assume null if they do not exist
        foreach (IMetaObject referencedMeta in meta.Referenced)
        {
            var referencedXml = objXmlElement.GetElementsByTagName(referencedMeta.Name).OfType<XmlElement>()
                .FirstOrDefault();

            if (referencedXml != null)
            {
                var referenced = referencedMeta.ReadXml(referencedXml, valuesAttributes);
                // The member's index is looked up by name so the object lands in the right slot.
                newObject.SetReferenced(referenced, meta.GetReferencedIndex(referencedMeta.Name));
            }
        }

        foreach (IMetaObject childMeta in meta.Children)
        {
            var childElementCollection = objXmlElement.GetElementsByTagName(childMeta.Name).OfType<XmlElement>();

            // The Select is lazy; the foreach below runs the reads.
            var children = childElementCollection.Select(xmlChild => childMeta.ReadXml(xmlChild, valuesAttributes));

            // Each child is added through an IList cast of the collection returned for the child's
            // name.
            foreach (CDataObject child in children)
            {
                ((System.Collections.IList)newObject.GetChild(childMeta.Name)).Add(child);
            }
        }

        return newObject;
    }

    private static void WriteElement(XmlWriter writer, object value, IMetaElement element)
    {
        // Writes the element form that the older reader finds by element name.
        writer.WriteStartElement(element.Name);
        writer.WriteValue(value);
        writer.WriteEndElement();
    }

    private static void WriteAttribute(XmlWriter writer, object value, IMetaElement element)
    {
        // Writes the attribute form that the older reader uses when valuesAttributes is true.
        writer.WriteStartAttribute(element.Name);
        writer.WriteValue(value);
        writer.WriteEndAttribute();
    }

    private static CDataObject? ReadXml(this IMetaObject meta, XmlReader reader)
    {
        var doc = new XmlDocument();
        doc.Load(reader);

        var docElement = doc.DocumentElement;

        // A document without a root element yields null.
        if (docElement == null)
        {
            return null;
        }

        // Only the root's version is checked; nested objects are read by whichever reader the root
        // selected.
        var obj = docElement.GetAttribute(Version) == NewVersion
            ? ReadXml2(meta, docElement)
            : meta.ReadXml(docElement);

        // Clears the loaded nodes once the object has been built from them.
        doc.RemoveAll();

        return obj;
    }

    private static CDataObject ReadXml2(IMetaObject meta, XmlElement containerXml)
    {
        // Sets one value from a DataElement's Name and Value attributes.
        void ReadElement(CDataObject obj, XmlElement element)
        {
            var name = element.GetAttribute(NameName);
            var valueStr = element.GetAttribute(ValueName);

            if (name == null || valueStr == null)
                return;

            var elementIndex = obj.Meta.Elements.IndexOf(name);

            // An index below zero means the meta has no element of that name, so the value is
            // dropped.
            if (elementIndex >= 0)
            {
                obj.SetValue(elementIndex, valueStr);
            }
        }

        var newObject = new CDataObject(meta, null, null);

        // These lookups search direct children only, so DataElement entries from nested objects
        // are not applied to this object.
        XmlElement[] dataElements = containerXml.ChildNodes.OfType<XmlElement>().Where(e => e.Name == DataElement).ToArray();
        // Referenced objects found here are the direct DataObject children only. Names that do not
        // match a referenced member are skipped.
        XmlElement[] referencedContainers = containerXml.ChildNodes.OfType<XmlElement>().Where(e => e.Name == DataObject).ToArray();

        // Child collections are likewise taken only from direct children.
        XmlElement[] childrenCollections = containerXml.ChildNodes.OfType<XmlElement>().Where(e => e.Name == Collection).ToArray();

        foreach (var element in dataElements)
            ReadElement(newObject, element);

        // Get all referenced members - assume null if they do not exist
        foreach (XmlElement referencedContainerXml in referencedContainers)
        {
            var name = referencedContainerXml.GetAttribute(NameName);

            if (string.IsNullOrWhiteSpace(name))
                continue;

            // Index among the meta's referenced members; a negative value means no such member.
            var childIndex = meta.GetReferencedIndex(name);

            if (childIndex < 0)
                continue;

            // Recurses with the referenced meta, so nested objects get their own direct-child
            // lookups.
            newObject.SetReferenced(
                ReadXml2(meta.GetReferencedAt(childIndex), referencedContainerXml),
                childIndex);
        }

        foreach (XmlElement childCollection in childrenCollections)
        {
            var name = childCollection.GetAttribute(NameName);

            if (string.IsNullOrWhiteSpace(name))
                continue;

            // Collections whose name matches no child meta are ignored.
            var childIndex = meta.GetChildIndex(name);

            if (childIndex >= 0)
            {
                // Every direct DataObject child of the collection is read as a child; deeper ones
                // belong to those children.
                var children = childCollection.ChildNodes.OfType<XmlElement>().Where(e => e.Name == DataObject).ToArray()
                    .Select(xmlChild => ReadXml2(meta.GetChildAt(childIndex), xmlChild));

                foreach (CDataObject child in children)
                {
                    newObject.Children[childIndex].Add(child);
                }
            }
        }

        return newObject;
    }
}
