using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selmerel.Core;

namespace Selmerel.Transfer.Rest;

/// <summary>
/// Infers a layout of types, members and columns from an XML sample, as JsonMetaBuilder does
/// from JSON. Elements holding attributes or child elements become member types; leaf elements
/// and attributes become string columns, and element text beside attributes goes into a
/// "__data__" column. An element name repeated under one parent makes its member a collection.
/// </summary>
public class XmlMetaBuilder : IMetaBuilderRest
{
    private AObject Obj;
    private string TopMetaName = "XML_Body";

    public AObject Build(string sample, string topMetaName)
    {
        TopMetaName = topMetaName;
        return Build(XDocument.Parse(sample));
    }

    public AObject Build(Stream sample)
    {
        return Build(XDocument.Load(sample));
    }

    private AObject Build(XDocument document)
    {
        Obj = new AObject();
        var top = new AType(TopMetaName);
        Obj.Types.Add(top);

        if (document.Root != null)
        {
            AddElement(top, document.Root, false);
        }

        Obj.name = top.name;
        Obj.PerformPostLoad();
        return Obj;
    }

    private void AddElement(AType parent, XElement element, bool isCollection)
    {
        var name = element.Name.LocalName.Trim().MakeValidName();

        if (!element.HasElements && !element.HasAttributes && !isCollection)
        {
            AddColumn(parent, name);
            return;
        }

        // Members name their type, so elements of one name merge into one type.
        if (!parent.members.TryGet(name, out var member))
        {
            parent.members.Add(member = new AMember { name = name, typeName = name });
        }

        member.isCollection |= isCollection;

        if (!Obj.Types.TryGet(name, out var type))
        {
            Obj.Types.Add(type = new AType(name));
        }

        foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
        {
            AddColumn(type, attribute.Name.LocalName.Trim().MakeValidName());
        }

        if (!element.HasElements)
        {
            AddColumn(type, "__data__");
            return;
        }

        foreach (var group in element.Elements().GroupBy(e => e.Name))
        {
            foreach (var child in group)
            {
                AddElement(type, child, group.Count() > 1);
            }
        }
    }

    private static void AddColumn(AType type, string name)
    {
        if (!type.columns.Contains(name))
        {
            type.columns.Add(new AColumn { name = name, dataType = DataType.String.ToString() });
        }
    }
}
