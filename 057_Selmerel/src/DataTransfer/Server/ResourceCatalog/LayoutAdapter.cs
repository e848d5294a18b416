/*
 * Converts a BaseLayout tree into a HierachialLayoutField tree. The constructor seeds Data with
 * one "Record" root whose Path is the layout name plus "__". Convert then walks the layout from
 * that root and adds a leaf for each field and a container node for each referenced and child
 * layout. It recurses into each container. Paths are built by concatenation, so layout "Order"
 * with field "Id" and child "Line" holding "Qty" yields "Order__", "Order__Id", "Order__Line__"
 * and "Order__Line__Qty".
 */
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.Server.ResourceCatalog;

public class LayoutAdapter
{
    public List<HierachialLayoutField> Data { get; set; } = new List<HierachialLayoutField>();
    public BaseLayout Layout { get; set; }
    public long ArtifactId { get; set; }
    public int nodeKey = 1;

    public LayoutAdapter(BaseLayout layout, long artifactId)
    {
        Layout = layout;
        ArtifactId = artifactId;
        IntializeData();
    }

    public HierachialLayoutField GetNewNode(string name, string description, string dataType, bool isChildRequired, string previousPath)
    {
        // Id and key share one fresh Guid, so each conversion gives new ids.
        var guid = Guid.NewGuid();
        var node = new HierachialLayoutField
        {
            ArtifactId = ArtifactId,
            DataType = dataType,
            Description = description,
            Name = name,
            Id = guid,
            key = guid,
            GlossaryList = new List<FieldsGlossary>(),
            Path = previousPath + name + (isChildRequired ? "__" : ""),

        };

        // Only container nodes get a Children list; leaves keep null, which the HierarchicalFields
        // walks treat as a leaf.
        if (isChildRequired)
        {
            node.Children = new List<HierachialLayoutField>();
        }

        return node;
    }

    private void IntializeData()
    {
        var guid = Guid.NewGuid();
        Data.Add(new HierachialLayoutField()
        {
            ArtifactId = ArtifactId,
            DataType = string.Empty,
            Description = string.Empty,
            Name = "Record",
            Id = guid,
            key = guid,
            Path = Layout.Name + "__",
            Children = new List<HierachialLayoutField>()
        });
    }

    public void Convert()
    {
        var node = GetLastNode();
        ConvertLayout(Layout, node);
    }

    public HierachialLayoutField GetLastNode()
    {
        return Data.Count > 0 ? Data[Data.Count - 1] : new HierachialLayoutField();
    }

    public void ConvertLayout(BaseLayout node, HierachialLayoutField fieldNode)
    {
        var children = node.Children;
        var fields = node.Fields;
        var referenceds = node.Referenced;

        // Fields are added first, then referenced layouts, then child layouts, and this order is
        // the order of Children.
        foreach (ReportLayoutField field in fields)
        {
            HierachialLayoutField newNode;
            newNode = GetNewNode(field.Name, field.Description, field.DataType.ToString(), false, fieldNode.Path);
            fieldNode.Children.Add(newNode);
        }

        foreach (BaseLayout referenced in referenceds)
        {
            var newNode = GetNewNode(referenced.Name, string.Empty, string.Empty, true, fieldNode.Path);
            fieldNode.Children.Add(newNode);
            ConvertLayout(referenced, newNode);
        }

        foreach (BaseLayout child in children)
        {
            var newNode = GetNewNode(child.Name, string.Empty, string.Empty, true, fieldNode.Path);
            fieldNode.Children.Add(newNode);
            ConvertLayout(child, newNode);
        }
    }
}
