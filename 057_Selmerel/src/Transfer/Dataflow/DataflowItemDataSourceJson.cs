/*
 * Defines a JSON file source whose shape comes from a `JsonLayout`. As a plain source, its
 * outbound and display metas are the layout's meta renamed to the item's name. In the
 * transformation role it builds a wrapper meta instead: an "Input" object holding the path element
 * and an "Output" object holding the layout's meta. Selected source paths reach the layout through
 * `ProcessSourcePaths`, and records are read by a `JsonRecordReader` over that same layout.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("JsonSource")]
public class DataflowItemDataSourceJson : DataflowItemDataSourceFile, INeedsSourcePaths, ISupportsActionRoleChange,IJsonCommandBuilder
{
  /// <summary>
  /// Every instance starts with a `JsonLayout`; `ProcessSourcePaths` casts `Layout` to it, and
  /// `CreateFileReader` uses `as`, which yields null for any other layout type.
  /// </summary>
  public DataflowItemDataSourceJson() => Layout = new JsonLayout();
  public BaseLayout BodyLayout { get; set; }


  public bool _MetaNeedsRebuild { get; set; }

  protected override RecordType RecordType => RecordType.Json;

  public override LayoutBuildingModes SupportedLayoutBuildingModes =>
    base.SupportedLayoutBuildingModes | LayoutBuildingModes.FromSampleFile;

  public override bool FirstRowContainsHeaders => false;

  public BaseLayout OutputLayout
  {
    get => Layout;
    set => Layout = value;
  }

  public override FieldPropertyTypes[] SupportedFieldProperties =>
  [
    FieldPropertyTypes.Name,
    FieldPropertyTypes.DataType,
    FieldPropertyTypes.DefaultValue,
  ];

  public override IMetaObject OutboundMeta
  {
    get
    {
      // In the transformation role the base meta is returned untouched, because the wrapper from
      // `BuildTransformationOutboundMeta` renames the layout meta to "Output".
      if (IsTransformation)
      {
        return base.OutboundMeta;
      }

      if (Layout.Meta != null)
      {
        Layout.Meta.Name = Name;
      }

      return base.OutboundMeta;
    }
  }

  /// <summary>
  /// Unlike `OutboundMeta`, yields null when the layout has no meta yet, so the display shows
  /// nothing rather than the base meta.
  /// </summary>
  private IMetaObject Outbound
  {
    get
    {
      if (Layout.Meta == null)
      {
        return null;
      }

      Layout.Meta.Name = Name;

      return base.OutboundMeta;
    }
  }

  public override IMetaObject DisplayMeta => IsTransformation ? base.DisplayMeta : Outbound;

  /// <summary>
  /// In the transformation role, drops the first node of each path, so the paths match the layout's
  /// own meta rather than the wrapper around it.
  /// </summary>
  private IEnumerable<ObjectPath> ProcessForTransformation(IEnumerable<ObjectPath> paths)
  {
    var result = new List<ObjectPath>();

    result.AddRange(!IsTransformation ? paths : paths.Select(path => new ObjectPath(path.ToString().RemoveNode(0))));

    return result;
  }

  public void ProcessSourcePaths(IEnumerable<ObjectPath> paths, bool isPreviewing)
  {
    var result = ProcessForTransformation(paths);

    var jsonLayout = (JsonLayout)Layout;

    // A preview stops here, so the layout's selected paths stay as they were.
    if (isPreviewing)
    {
      return;
    }
    jsonLayout.ProcessSourcePaths(result);
  }

  protected override IMetaObject BuildTransformationOutboundMeta()
  {
    var builder = new WrapperMetaObject() { Name = Name };

    var inputObject = new MetaObject { Name = "Input" };
    inputObject.AddElement(PathName, DataType.String);

    builder.Referenced.Add(inputObject);

    if (Layout.Meta is { })
    {
      // This renames the shared layout meta; a later `OutboundMeta` read in the source role sets
      // it back to the item's name.
      Layout.Meta.Name = "Output";
      builder.Referenced.Add(Layout.Meta);
    }
    else
    {
      // An empty "Output" keeps the wrapper's shape the same before any layout exists.
      builder.Referenced.Add(new MetaObject { Name = "Output" });
    }

    return builder;
  }

  protected override IProcessor CreateFileReader(DataflowRuntimeContext context) => new JsonRecordReader(Layout as JsonLayout, context);
}
