/*
 * Loads and saves layouts as XML under the "Layout" type name. Stored rows and XML files both end
 * in GetLayout, which reads the root element name, matches it against the simple names of seven
 * layout classes and deserializes into the match. The shared flag travels in its own
 * IsSharedLayout column beside the XML.
 */
using System;
using System.Data;
using System.Xml;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using CPObjectPersistenceException = Selmerel.Persistence.CPObjectPersistenceException;

namespace Selmerel.Transfer;

internal class LayoutPersister : ObjectPersister<BaseLayout>
{
    public LayoutPersister()
        : base("Layout", "Layout")
    {
    }

    /// <summary>
    /// The stored XML goes through Common.FixDataTypes before its type is read; persistence errors
    /// are rethrown as a TransferException carrying the original message.
    /// </summary>
    protected override BaseLayout CreateObject(CPTopObject cpo)
    {
        try
        {
            string xmlData = (string)cpo.GetValue("XmlData");
            xmlData = Common.FixDataTypes(xmlData);

            return GetLayout(xmlData);
        }
        catch (CPException x)
        {
            throw new TransferException(
                string.Format(Selmerel.Localization.Localizable.Messages.ErrorLoadingLayout_P0.Text, x.Message), x);
        }
    }

    protected override void FillCPObjectElements(CPTopObject cpo, BaseLayout obj, IDbConnection connection)
    {
        cpo.SetValue(XmlDataFieldName, ConvertClassObjectToXml(obj));
        cpo.SetValue("IsSharedLayout", obj.IsSharedLayout);
    }

    protected override void FillObjectElements(CPTopObject cpo, BaseLayout obj, IDbConnection connection)
    {
        var isSharedLayout = cpo.GetValue("IsSharedLayout");
        // A missing value is read as not shared.
        obj.IsSharedLayout = isSharedLayout != null && (bool)isSharedLayout;
    }

    protected override BaseLayout GetObjectFromXml(string xml, string filePath)
    {
        return GetLayout(xml);
    }

    private BaseLayout GetLayout(string xmlLayoutData)
    {
        Type type = GetLayoutType(xmlLayoutData);
        return (BaseLayout)XmlConverter.XmlToClassObject(xmlLayoutData, type);
    }

    private Type GetLayoutType(string xmlLayoutData)
    {
        string startElement = GetStartElement(xmlLayoutData);
        return GetLayoutTypeFromName(startElement);
    }

    /// <summary>
    /// Read() lands on the first node, and IsStartElement moves past an XML declaration, comments
    /// and whitespace to the root; if no element follows, the empty string comes back and the type
    /// lookup throws.
    /// </summary>
    private string GetStartElement(string xmlData)
    {
        using (var stringReader = new System.IO.StringReader(xmlData))
        {
            using (var reader = new XmlTextReader(stringReader))
            {
                reader.Read();
                string startElement = string.Empty;
                if (reader.IsStartElement())
                {
                    startElement = reader.Name;
                }

                return startElement;
            }
        }
    }

    /// <summary>
    /// The match is exact and case-sensitive on the class name, so a root of DbLayout gives
    /// typeof(DbLayout); any other name throws CPObjectPersistenceException.
    /// </summary>
    private Type GetLayoutTypeFromName(string layoutTypeName)
    {
        LayoutNameMap[] layoutFileTypes = {
                                              new(typeof(FixedLayout)),
                                              new(typeof(ExcelLayout)),
                                              new(typeof(DbLayout)),
                                              new(typeof(DelimitedLayout)),
                                              new(typeof(QueryLayout)),
                                              new(typeof(SqlQueryLayout)),
                                              new(typeof(XmlLayout))
                                          };

        foreach (var map in layoutFileTypes)
        {
            if (layoutTypeName == map.Name)
            {
                return map.Type;
            }
        }

        throw new CPObjectPersistenceException(
            string.Format(Selmerel.Localization.Localizable.Messages.StartElementP0IsNotAValidLayoutType.Text, layoutTypeName));
    }

    /// <summary>
    /// Pairs a layout type with its simple class name, which is compared against the XML root
    /// element name.
    /// </summary>
    private struct LayoutNameMap
    {
        public readonly String Name;
        public readonly Type Type;

        public LayoutNameMap(Type type)
        {
            Type = type;
            Name = type.Name;
        }
    }
}
