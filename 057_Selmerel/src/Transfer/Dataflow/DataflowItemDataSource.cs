/*
 * Base for steps that emit records; ActionRole decides whether the step is a plain source, a loop
 * or a set transformation, which sets its template type and input ordering. Sources have no
 * inbound meta, and the outbound meta is either the base tree or, for types implementing
 * ISupportsOutboundMetaTransform, a display layout from OutboundTransform cached until
 * ActionModified.
 */
using Selmerel.Core;
using Newtonsoft.Json;
using Selmerel.Localization;
using Selmerel.Versioning;
using NJsonSchema;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowItemDataSource : 
    DataflowItemDataWithLayout, 
    ISupportsIteratorOptions, 
    ISupportsActionRoleChange
{
    private IMetaObject _TransformedLayout;

    public override FlowActionTemplateType TemplateType =>
        IsTransformation ? FlowActionTemplateType.SetTransformation : FlowActionTemplateType.Source;

    protected override MetaUsage SingleMetaUsage => MetaUsage.Outbound;

    /// <summary>
    /// A source takes no records from upstream, so callers get null for the inbound tree.
    /// </summary>
    public override IMetaObject InboundMeta => null;
    public bool IsIterator => ActionRole == FlowActionRole.Loop;
    public bool IsTransformation => ActionRole == FlowActionRole.Transformation;

    protected override ContextType VerificationContextType => ContextType.SourceRecord;

    public ActionMetaTransform OutboundTransform { get; set; } = new();

    protected void AddField(string name, DataType dataType = DataType.String)
    {
        var layout = Layout;
        AddField(layout, name, dataType);
    }

    /// <summary>
    /// Appends a field without checking for an existing one of the same name; the type defaults to
    /// string.
    /// </summary>
    protected static void AddField(BaseLayout layout, string name, DataType dataType = DataType.String)
    {
        layout.Fields.Add(new RecordField() { Name = name, DataType = dataType});
    }

    public virtual void ProcessSourcePaths(ObjectPath[] paths)
    {
		
    }

    /// <summary>
    /// In transformation role records keep the order of the prior step; other roles impose no
    /// order.
    /// </summary>
    public InputOrderType InputOrder => IsTransformation ? InputOrderType.MaintainPriorStepSequence : InputOrderType.None;

    /// <summary>
    /// Returns an empty array, so no key-based ordering is offered.
    /// </summary>
    public KeyComparer[] GetComparers()
    {
        return System.Array.Empty<KeyComparer>();
    }

    protected DataflowItemDataSource()
    {
		
    }

    public DbLayout DbLayout => Layout as DbLayout;

    public bool ContinueIterationOnError { get; set; }

    public FlowActionRole ActionRole { get; set; }

    public virtual bool IsActionRoleAllowed(FlowActionRole role)
    {
        return true;
    }

    public override FieldPropertyTypes[] SupportedFieldProperties =>
        new[]
        {
            FieldPropertyTypes.Name,
            FieldPropertyTypes.DataType,
            FieldPropertyTypes.Format,
            FieldPropertyTypes.AllowsNull,
            FieldPropertyTypes.Description
        };

    public override LayoutBuildingModes SupportedLayoutBuildingModes => LayoutBuildingModes.Default;

    public override bool IsDestination => false;

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);
        _TransformedLayout = null;
    }

    public override IMetaObject OutboundMeta
    {
        get
        {
            // Falls back to the base tree when there is no layout, no layout meta, or the step
            // lacks the transform interface; otherwise the transformed tree is built once and kept
            // until ActionModified clears it.
            if (Layout?.Meta == null || !(this is ISupportsOutboundMetaTransform))
            {
                return base.OutboundMeta;
            }

            return _TransformedLayout
                   ?? (_TransformedLayout = OutboundTransform.BuildDisplayLayout(this as ISupportsOutboundMetaTransform));
        }
    }

    public override IMetaObject DisplayMeta => OutboundMeta;

    public virtual IMetaObject OutboundRawMeta => Layout?.Meta;

    public virtual string OutboundPathPrefix => null;

    public override void OnSerializing()
    {
        base.OnSerializing();
    }
}
