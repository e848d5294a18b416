using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

[FlowTemplateName("Normalize")]
public class DataflowItemDataNormalize : DataflowItemDataMultiGroupTransformation, ISupportsScope, IProvidesScopeInboundPath, IUsesReferencedForPreview, IElementLevelPassthruSetTransformation
{
	/// <summary>
	/// Name of a layout element; an output whose value is null for it is dropped.
	/// </summary>
	public string OmitRecordIfNullElement { get; set; }

	/// <summary>
	/// Gets the inbound structure of this data type; this is the layout which will receive events from upstream and will
	/// invoke the Process method of this data type whenever data is received.
	/// </summary>
	public override IMetaObject InboundMeta
	{
		get
		{
			if (_InboundMeta == null)
			{
				var result = new MetaObject(Name);
				AddInboundObjects(result);
				_InboundMeta = result;
			}
			return _InboundMeta;
		}
	}

	/// <summary>
	/// Gets the list of supported custom field property types supported by this component; each value in the resulting enumeration
	/// will have a corresponding property in the FieldProperties collection.
	/// </summary>
	public override FieldPropertyTypes[] SupportedFieldProperties
	{
		get { return StandardFieldProperties; }
	}

	public override string OutboundPrefix
	{
		get { return "Output"; }
	}

	/// <summary>
	/// Gets the structure of the output and input of this Normalize.
    /// It contains references to the input and the output of this Normalize.
	/// </summary>
	public override IMetaObject DisplayMeta
	{
		get
		{
			if (_DisplayMeta == null)
			{
				var result = new MetaObject(Name);
                AddOutboundObject(result);
                AddInboundObjects(result);
				_DisplayMeta = result;
			}
			return _DisplayMeta;
		}
	}
	/// <summary>
	/// Gets the outbound metadata of this data type constructed by the component and exposed to the outside world.
	/// This is the layout which will receive events from this component using the attached dataflow component.
	/// </summary>
	public override IMetaObject OutboundMeta
	{
		get
		{
			if (_OutboundMeta == null)
			{
				_OutboundMeta = new MetaObject(Name);
				AddOutboundObject(_OutboundMeta);
            }
			return _OutboundMeta;
		}
	}

    /// <summary>
    /// Gets info about whether the transformation is using mirror layouts.
    /// </summary>
    public bool IsUsingMirrorLayouts => true;

    /// <summary>
    /// Gets the inbound mapping path for the scoped transformation.
    /// </summary>
    public string ScopeInboundPath => MappingGroupCount != 0 ? Name + "." + CreateMetaName(0) : null;

    public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrMorePerSource;

	/// <summary>
	/// Creates a new DataflowItemProcessor which deals with initializing a new component which processes inbound
	/// data and actually carries out the functionality which is to be performed by the active component. This method
	/// is called whenever a new invocation of a performance chain is being initialized (basically at the beginning
	/// of a data load operation.
	/// </summary>
	/// <param name="context">The DataflowContext containing the runtime information which pertinents to this
	/// invocation of the performance chain.</param>
	/// <returns>A DataflowItemProcessor instance which can be used to perform the task of the data type; this should
	/// have a 1:1 correspondence to the active component which was added by the user onto the dataflow design canvas;
	/// in other words, there should exist only one processor per data type.</returns>
	public override IProcessor CreateProcessor(DataflowRuntimeContext context)
	{
		return new OneToManyProcessor(context, this);
	}

	private void AddInboundObjects(MetaObject meta)
	{
        var template = MetaObjectBuilder.Build(Layout.Meta, null, true);

		// Each group gets its own copy of the same layout, named Input_0, Input_1 and so on, in
		// group order.
		for (var i = 0; i < MappingGroupCount; ++i)
		{
			var input = new MetaObject(template, CreateMetaName(i));
			meta.Referenced.Add(input);
		}
	}

	private static string CreateMetaName(int index)
	{
		return $"Input_{index}";
	}

	public override void Verify(string name, FlowDocumentVerifier verifier)
	{
		base.Verify(name, verifier);
		if (MappingGroupCount < 2)
		{
			verifier.AddMessage(Name, Localizable.Messages.ThisTransformationRequiresAMinimumOfTwoGroups.Text);
		}

		if (!string.IsNullOrEmpty(OmitRecordIfNullElement))
		{
			// Checked at design time because at run time a missing name would not be found in the
			// layout.
			if (!Layout.Meta.Elements.Contains(OmitRecordIfNullElement))
			{
				verifier.AddMessage(Name,
					string.Format(Localizable.Messages.ElementP0SpecifiedInOmitRecordIfThisElementIsNullDoesNotExistInTheLayout.Text, OmitRecordIfNullElement));
			}
		}
	}
}
