/*
 * Base visitor whose Visit overloads all do nothing; subclasses override the node kinds they need,
 * and the Accept extension methods call them after visiting a node's children.
 */
using System.Xml.Schema;

namespace Selmerel.Transfer;

internal class XmlSchemaVisitor
{
    /// <summary>
    /// Built from the same schema so that overrides can flatten qualified names.
    /// </summary>
    public XmlNamespaceHelper NamespaceHelper;

    private XmlSchema Schema;

    public XmlSchemaVisitor(XmlSchema schema)
    {
        NamespaceHelper = new XmlNamespaceHelper(schema);
        Schema = schema;
    }

    public virtual void Visit(XmlSchemaAttribute node)
    {
    }

    /// <summary>
    /// Complex and simple content nodes also land here, because there is no narrower overload for
    /// them.
    /// </summary>
    public virtual void Visit(XmlSchemaContentModel node)
    {
    }

    public virtual void Visit(XmlSchemaComplexContentExtension node)
    {
    }

    public virtual void Visit(XmlSchemaComplexContentRestriction node)
    {
    }

    public virtual void Visit(XmlSchemaComplexType node)
    {
    }

    public virtual void Visit(XmlSchemaAny node)
    {
    }

    public virtual void Visit(XmlSchemaChoice node)
    {
    }

    public virtual void Visit(XmlSchemaSimpleType node)
    {
    }

    public virtual void Visit(XmlSchemaSimpleTypeList node)
    {
    }

    public virtual void Visit(XmlSchemaSimpleTypeRestriction node)
    {
    }

    public virtual void Visit(XmlSchemaSimpleTypeUnion node)
    {
    }
}
