/*
 * Drives an XmlSchemaVisitor over schema objects through extension methods. Each Accept descends
 * into a node's children and then calls visitor.Visit on the node, so children are reported before
 * their parent. The Particle, ContentModel, GroupBase and SimpleTypeContent overloads dispatch on
 * the runtime type. Elements, simple content and the contents of a choice are not descended into,
 * and the isCollection flag starts false at complex types and is only passed along. GetSubTypes
 * separately lists the schema types derived from a given type.
 */
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace Selmerel.Transfer;

internal static class XmlSchemaExtensionMethods
{
    #region Complex Types

    public static void Accept(this XmlSchemaSequence node, XmlSchemaVisitor visitor, bool isCollection)
    {
        AcceptParticleCollection(node.Items, visitor, isCollection);
    }

    public static void Accept(this XmlSchemaAny node, XmlSchemaVisitor visitor, bool isCollection)
    {
        visitor.Visit(node);
    }

    public static void Accept(this XmlSchemaAll node, XmlSchemaVisitor visitor, bool isCollection)
    {
        AcceptParticleCollection(node.Items, visitor, isCollection);
    }

    /// <summary>
    /// Attributes come first, taken from AttributeUses, which schema compilation fills; then the
    /// content model or the particle, and the type itself last.
    /// </summary>
    public static void Accept(this XmlSchemaComplexType node, XmlSchemaVisitor visitor)
    {
        foreach (XmlSchemaAttribute item in node.AttributeUses.Values)
            item.Accept(visitor);

        if (node.ContentModel != null)
            node.ContentModel.Accept(visitor, false);
        else
            node.Particle.Accept(visitor, false);

        visitor.Visit(node);
    }

    public static void Accept(this XmlSchemaAttribute node, XmlSchemaVisitor visitor)
    {
        visitor.Visit(node);
    }

    /// <summary>
    /// Each item must be a particle, or the cast throws.
    /// </summary>
    private static void AcceptParticleCollection(XmlSchemaObjectCollection items, XmlSchemaVisitor visitor,
        bool isCollection)
    {
        foreach (XmlSchemaObject item in items)
        {
            var particle = (XmlSchemaParticle)item;
            particle.Accept(visitor, isCollection);
        }
    }

    #endregion

    #region Content Model

    /// <summary>
    /// Simple content adds nothing because its Accept is empty; the content model itself is visited
    /// after its content.
    /// </summary>
    public static void Accept(this XmlSchemaContentModel node, XmlSchemaVisitor visitor, bool isCollection)
    {
        switch (node)
        {
            case XmlSchemaSimpleContent simpleContent:
                simpleContent.Accept(visitor);
                break;
            case XmlSchemaComplexContent complexContent:
                complexContent.Accept(visitor, isCollection);
                break;
        }

        visitor.Visit(node);
    }

    public static void Accept(this XmlSchemaSimpleContent node, XmlSchemaVisitor visitor)
    {
    }

    /// <summary>
    /// Content is either an extension or a restriction; anything else fails the cast.
    /// </summary>
    public static void Accept(this XmlSchemaComplexContent node, XmlSchemaVisitor visitor, bool isCollection)
    {
        if (node.Content is XmlSchemaComplexContentExtension extension)
        {
            extension.Accept(visitor, isCollection);
        }
        else
        {
            ((XmlSchemaComplexContentRestriction)node.Content).Accept(visitor, isCollection);
        }

        visitor.Visit(node);
    }

    /// <summary>
    /// A group reference is followed to its resolved group; any other particle is treated as a
    /// sequence, choice or all.
    /// </summary>
    public static void Accept(this XmlSchemaComplexContentExtension node, XmlSchemaVisitor visitor, bool isCollection)
    {
        if (node.Particle is XmlSchemaGroupRef groupRef)
        {
            groupRef.Accept(visitor, isCollection);
        }
        else
        {
            ((XmlSchemaGroupBase)node.Particle).Accept(visitor, isCollection);
        }

        visitor.Visit(node);
    }

    /// <summary>
    /// Only plain attributes declared on the restriction are visited, since OfType drops attribute
    /// group references.
    /// </summary>
    public static void Accept(this XmlSchemaComplexContentRestriction node, XmlSchemaVisitor visitor, bool isCollection)
    {
        if (node.Attributes != null)
            AcceptAttributes(node.Attributes, visitor);

        XmlSchemaParticle particle = node.Particle;
        if (particle != null)
            particle.Accept(visitor, isCollection);

        visitor.Visit(node);
    }

    private static void AcceptAttributes(XmlSchemaObjectCollection node, XmlSchemaVisitor visitor)
    {
        foreach (var attr in node.OfType<XmlSchemaAttribute>())
            attr.Accept(visitor);
    }

    public static void Accept(this XmlSchemaSimpleContentRestriction node, XmlSchemaVisitor visitor)
    {
    }

    public static void Accept(this XmlSchemaSimpleContentExtension node, XmlSchemaVisitor visitor)
    {
    }

    #endregion

    #region Schema Particles

    /// <summary>
    /// A choice is reported as a single node and does not receive isCollection; all and sequence
    /// recurse into their items.
    /// </summary>
    public static void Accept(this XmlSchemaGroupBase groupBase, XmlSchemaVisitor visitor, bool isCollection)
    {
        if (groupBase is XmlSchemaAll all)
        {
            all.Accept(visitor, isCollection);
        }
        else if (groupBase is XmlSchemaChoice choice)
        {
            choice.Accept(visitor);
        }
        else if (groupBase is XmlSchemaSequence sequence)
        {
            sequence.Accept(visitor, isCollection);
        }
    }

    /// <summary>
    /// After compilation Particle holds the referenced group's content, so its items are walked in
    /// place.
    /// </summary>
    public static void Accept(this XmlSchemaGroupRef node, XmlSchemaVisitor visitor, bool isCollection)
    {
        node.Particle.Accept(visitor, isCollection);
    }

    public static void Accept(this XmlSchemaChoice node, XmlSchemaVisitor visitor)
    {
        visitor.Visit(node);
    }

    /// <summary>
    /// Particle kinds not matched here fall through without being visited.
    /// </summary>
    public static void Accept(this XmlSchemaParticle particle, XmlSchemaVisitor visitor, bool isCollection)
    {
        switch (particle)
        {
            case XmlSchemaAny any:
                any.Accept(visitor, isCollection);
                return;
            case XmlSchemaElement element:
                element.Accept(visitor, isCollection);
                return;
            case XmlSchemaGroupRef groupRef:
                groupRef.Accept(visitor, isCollection);
                return;
            case XmlSchemaGroupBase groupBase:
                groupBase.Accept(visitor, isCollection);
                break;
        }
    }

    /// <summary>
    /// Elements are neither descended into nor visited.
    /// </summary>
    public static void Accept(this XmlSchemaElement node, XmlSchemaVisitor visitor, bool isCollection)
    {
    }

    #endregion

    #region Simple Types

    /// <summary>
    /// The content is visited before the simple type itself.
    /// </summary>
    public static void Accept(this XmlSchemaSimpleType node, XmlSchemaVisitor visitor)
    {
        XmlSchemaSimpleTypeContent content = node.Content;
        if (content != null)
            content.Accept(visitor);

        visitor.Visit(node);
    }

    /// <summary>
    /// Lists, restrictions and unions are each reported once; their item, base and member types are
    /// not followed.
    /// </summary>
    public static void Accept(this XmlSchemaSimpleTypeContent node, XmlSchemaVisitor visitor)
    {
        switch (node)
        {
            case XmlSchemaSimpleTypeList list:
                list.Accept(visitor);
                break;
            case XmlSchemaSimpleTypeRestriction restriction:
                restriction.Accept(visitor);
                break;
            case XmlSchemaSimpleTypeUnion union:
                union.Accept(visitor);
                break;
        }
    }

    public static void Accept(this XmlSchemaSimpleTypeList node, XmlSchemaVisitor visitor)
    {
        visitor.Visit(node);
    }

    public static void Accept(this XmlSchemaSimpleTypeRestriction node, XmlSchemaVisitor visitor)
    {
        visitor.Visit(node);
    }

    public static void Accept(this XmlSchemaSimpleTypeUnion node, XmlSchemaVisitor visitor)
    {
        visitor.Visit(node);
    }

    #endregion
}

public static class XmlSchemaExtensionMethods2
{
    /// <summary>
    /// Returns the qualified names of every global schema type whose base chain reaches type,
    /// excluding type itself. For example, if C extends B and B extends A, GetSubTypes(A) gives B
    /// and C. SchemaTypes is filled only by compilation.
    /// </summary>
    public static XmlQualifiedName[] GetSubTypes(this XmlSchema schema, XmlSchemaType type)
    {
        return schema.SchemaTypes.Values.Cast<XmlSchemaType>()
            .Where(schemaType => schemaType.IsSubclassOf(type))
            .Select(schemaType => schemaType.QualifiedName).ToArray();
    }

    /// <summary>
    /// Walks BaseXmlSchemaType upward, comparing by reference, until the chain ends.
    /// </summary>
    private static bool IsSubclassOf(this XmlSchemaType subType, XmlSchemaType superType)
    {
        while (true)
        {
            if (subType.BaseXmlSchemaType == null)
                return false;

            if (subType.BaseXmlSchemaType == superType)
                return true;

            subType = subType.BaseXmlSchemaType;
        }
    }
}
