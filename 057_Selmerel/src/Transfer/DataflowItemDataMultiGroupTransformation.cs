using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;


namespace Selmerel.Transfer;

using Core;

/// <summary>
/// Base for transformations with several inbound groups that share one record layout.
/// </summary>
public abstract class DataflowItemDataMultiGroupTransformation : DataflowItemDataRecordTransformation
{
    protected DataflowItemDataMultiGroupTransformation()
	{
        Layout = new RecordLayout();
	}

	public override IMetaObject OutboundMeta
	{
		get
		{
			// Builds the outbound structure on first use and caches it until the design changes.
			if (_OutboundMeta == null)
			{
				var result = new MetaObject(Name);

				AddOutboundObject(result);
				_OutboundMeta = result;
			}

			return _OutboundMeta;
		}
	}
    /// <summary>
    /// Gets or sets the number of inbound structures expected to be passed to this component
    /// by the upstream data type.
    /// </summary>
    public virtual int MappingGroupCount { get; set; } = 2;

    /// <summary>
    /// Plot settings of a step that draws plots; null for a step that does not.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore]
    [System.Text.Json.Serialization.JsonIgnore]
    [Newtonsoft.Json.JsonIgnore]
    public PlotPropertiesBase PlotProperties => (this as ISupportsVisualization)?.PlotProperties;
    protected MetaObject _DisplayMeta;
	protected MetaObject _InboundMeta;
    protected MetaObject _OutboundMeta;

    public override void ActionModified(DesignerContext context)
	{
		base.ActionModified(context);
		// Any design change invalidates all cached structures.
		_InboundMeta = _OutboundMeta = _DisplayMeta = null;
	}

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        _InboundMeta = _OutboundMeta = _DisplayMeta = null;
    }

    public override MetaUsage GetPathUsage(ObjectPath path)
	{
		return GetMultiInputSingleOutputPathUsage(path, "Output");
	}

	protected void AddOutboundObject(MetaObject meta)
	{
		// The output mirrors the layout, renamed to "Output".
		var objNode = MetaObjectBuilder.Build(Layout.Meta, null, true);
		objNode.Name = "Output";
		meta.Referenced.Add(objNode);
	}

	protected void VerifyMappingSetCountGreaterThanOne(FlowDocumentVerifier verifier)
	{
		if (MappingGroupCount < 2)
		{
			verifier.AddMessage(Name, Localizable.Messages.ManytoOneOrOnetoManyTransformationMustHaveTwoOrMoreMappingGroups.Text);
		}
	}

    /// <summary>
    /// Determines whether it is possible to add an element in the root object of the current layout. Elements
    /// may be added to any path that is not the outbound path.
    /// </summary>
    /// <param name="objectPath">The path identifying the object or element being exposed.</param>
    /// <returns>True if the path is not an outbound path; otherwise false.</returns>
    public override bool CanAddElement(string objectPath)
    {
	    return IsNotOutboundPath(objectPath);
    }
}
