/*
 * Turns a qualified XML name into a flat name by joining the schema's prefix for its namespace to
 * the local name.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using Selmerel.Core;

namespace Selmerel.Transfer;

public class XmlNamespaceHelper
{
    private readonly XmlSchema _Schema;

    public XmlNamespaceHelper(XmlSchema schema)
    {
        if (schema == null)
            throw new ArgumentNullException(nameof(schema));

        _Schema = schema;
    }

    /// <summary>
    /// E.g. if the schema maps prefix "po" to the name's namespace, "Order" becomes "po_Order";
    /// with no namespace or no matching prefix, the bare local name is returned.
    /// </summary>
    public string GetPrefixedQualifiedName(XmlQualifiedName name)
    {
        string result;

        if (String.IsNullOrEmpty(name.Namespace))
        {
            result = name.Name;
        }
        else
        {
            string prefix = GetPrefix(_Schema, name.Namespace);

            if (!String.IsNullOrEmpty(prefix))
            {
                result = prefix + "_" + name.Name;
            }
            else
            {
                result = name.Name;
            }
        }

        return result;
    }

    /// <summary>
    /// Compares namespace URIs case-insensitively and returns the prefix of the first matching
    /// declaration, or null.
    /// </summary>
    private string GetPrefix(XmlSchema schema, string namespaceName)
    {
        XmlQualifiedName[] namespaces = schema.Namespaces.ToArray();

        foreach (var ns in namespaces)
        {
            if (namespaceName.Equals(ns.Namespace, JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                return ns.Name;
        }

        return null;
    }
}
