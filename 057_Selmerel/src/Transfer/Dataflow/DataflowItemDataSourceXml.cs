/*
 * Defines an XML file source, switchable to JSON through IsJson, that can also act as a
 * transformation. In normal mode the outbound and display meta come from the layout's
 * XmlMetaObject, renamed to the item's name. In transformation mode a wrapper holds an Input
 * object with the path field and an Output object holding the layout meta. ProcessSourcePaths
 * rewrites paths for transformations and passes them to the layout unless previewing.
 * SourceXmlConverter, tied in through PreviousType, returns data unchanged and turns on
 * AddInnerXml when a mapping's start contains $InnerXml.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("XmlSource")]
[PreviousType(typeof(DataflowItemDataSourceXml), typeof(SourceXmlConverter))]
public class DataflowItemDataSourceXml : DataflowItemDataSourceFile, ISupportsEditXsd, INeedsSourcePaths, IHasVirtualModelEntityType
{
    public DataflowItemDataSourceXml()
    {
        Layout = new XmlLayout();
    }

    public override IMetaObject OutboundMeta
    {
        get
        {
            // Transformation mode skips the rename, so the "Output" name set in
            // BuildTransformationOutboundMeta is kept.
            if (IsTransformation) return base.OutboundMeta;

            if (Layout.Meta != null)
                Layout.Meta.Name = Name;

            return base.OutboundMeta;
        }
    }

    /// <summary>
    /// Unlike OutboundMeta, this returns null when the layout has no meta yet, and it requires that
    /// meta to be an XmlMetaObject.
    /// </summary>
    private IMetaObject Outbound
    {
        get
        {
            if (Layout.Meta == null) return null;

            ((XmlMetaObject)Layout.Meta).Name = Name;
            return base.OutboundMeta;
        }
    }

    public override IMetaObject DisplayMeta => IsTransformation ? base.DisplayMeta : Outbound;

    public string Encoding { get => XmlLayout.EncodingName; set => XmlLayout.EncodingName = value; }

    private XmlLayout XmlLayout => (XmlLayout)Layout;
    public bool IsJson { get => XmlLayout.IsJson; set => XmlLayout.IsJson = value; }
    public DataModelVirtualEntityType EntityType => DataModelVirtualEntityType.Xml;

    public void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing)
    {
        // Paths are converted even when previewing, but the early return keeps the layout
        // unchanged during a preview.
        var processedPaths = ProcessForTransformation(paths);

        var xmlLayout = (XmlLayout)Layout;
        if (isPreviewing) return;

        xmlLayout.ProcessSourcePaths(processedPaths);
    }

    protected override IMetaObject BuildTransformationOutboundMeta()
    {
        // The wrapper's Input object carries the path field. Output is either the layout meta,
        // renamed "Output" as a side effect, or an empty placeholder when no meta exists.
        var wrapper = new WrapperMetaObject() { Name = Name };

        var inboundMeta = new MetaObject() { Name = "Input" };
        inboundMeta.AddElement(PathName, DataType.String);

        wrapper.Referenced.Add(inboundMeta);

        if (Layout.Meta != null)
        {
            ((XmlMetaObject)Layout.Meta).Name = "Output";
            wrapper.Referenced.Add(Layout.Meta);
        }
        else
        {
            wrapper.Referenced.Add(new MetaObject() { Name = "Output" });
        }

        return wrapper;
    }

    protected override IProcessor CreateFileReader(DataflowRuntimeContext context)
    {
        return new XmlRecordReader(Layout as XmlLayout, context);
    }

    private IEnumerable<ObjectPath> ProcessForTransformation(IEnumerable<ObjectPath> paths)
    {
        var returnedPaths = new List<ObjectPath>();

        // In transformation mode each path is rebuilt from its string form after RemoveNode;
        // otherwise paths pass through. Copying into a list evaluates the incoming sequence once.
        returnedPaths.AddRange(!IsTransformation ? paths :
            paths.Select(path => new ObjectPath(path.ToString().RemoveNode())));

        return returnedPaths;
    }

    protected override IProcessor CreateReaderSetProcessor(DataflowRuntimeContext context)
    {
        return new XmlReaderSetProcessor(context, this);
    }

    [Parameterize("SchemaFile")]
    public string XsdFilePath
    {
        get => XmlLayout.ReaderOptions.XmlSchemaFilePath.UncPath;
        set => XmlLayout.ReaderOptions.XmlSchemaFilePath.SetPath(value);
    }

    public override IEnumerable<FilePath> FilePaths =>
        base.FilePaths.Concat(new[] {XmlLayout.ReaderOptions.XmlSchemaFilePath });
}

public class SourceXmlConverter : IActionConverter
{
    public bool MapsNeedConverting => true;

    public IFlowItemData Convert(IFlowItemData data)
    {
        return data;
    }

    /// <summary>
    /// This is an iterator, so AddInnerXml is only set as the caller enumerates the result. Every
    /// mapping is yielded unchanged, and the cast throws if newDat is not an XML source.
    /// </summary>
    public IEnumerable<FlowDocumentItemMap> Convert(IFlowItemData newDat, IEnumerable<FlowDocumentItemMap> map)
    {
        var foundExistingInnerXMLs = false;

        var layout = (XmlLayout)((DataflowItemDataSourceXml)newDat).Layout;

        foreach (var mapping in map)
        {
            if (!foundExistingInnerXMLs && mapping.Start.Contains("$InnerXml") && !layout.AddInnerXml)
            {
                layout.AddInnerXml = true;
            }

            yield return mapping;
        }
    }
}
