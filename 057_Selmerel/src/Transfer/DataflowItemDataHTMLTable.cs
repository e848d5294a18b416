using Selmerel.Core;

namespace Selmerel.Transfer;

using Selmerel.Transfer.Dataflow;

/// <summary>
/// Represents a Flow data type (derives from DataflowItemDataWithLayout) whose user-defined layout forms the input;
/// the outbound structure exposes a single html element.
/// </summary>
[FlowTemplateName("HTMLBuilder")]    
public class DataflowItemDataHTMLTable : DataflowItemDataWithLayout
{
    /// <summary>
    /// Caches hold the structures built from the layout; ClearMeta must reset them whenever the
    /// layout or name changes.
    /// </summary>
    public bool HtmlTable;
    private MetaObject _DisplayMeta;
    private MetaObject _InboundMeta;
    private MetaObject _OutboundMeta;

    public DataflowItemDataHTMLTable()
    {
        Layout = new RecordLayout();
    }

    /// <summary>
	/// Gets the list of supported custom field property types supported by this component; each value in the resulting enumeration
	/// will have a corresponding property in the FieldProperties collection.
	/// </summary>
	public override FieldPropertyTypes[] SupportedFieldProperties
	{
		get
		{
			return new[]
			{
				FieldPropertyTypes.Name, FieldPropertyTypes.DataType, FieldPropertyTypes.Description,
				FieldPropertyTypes.Input, FieldPropertyTypes.Variable
			};
		}
	}

	/// <summary>
	/// Determines whether it is possible to add an element in the root object of the current layout. In this case, it is
	/// possible to add an element to the input node. This method overrides DataflowItemDataWithLayout.CanAddElement; elements
	/// may not be added to output nodes; only input nodes supports this operation.
	/// </summary>
	/// <param name="objectPath">The path identifying the object or element being exposed.</param>
	/// <returns><B>true</B> if the specified path is an input node, <B>false</B> if the path is an output node; </returns>
	public override bool CanAddElement(string objectPath)
	{
		return IsInboundPath(objectPath);
	}
		
	/// <summary>
	/// Overrides DataflowItemDataWithLayout.AddElement; flushes the pre-calculated metadata used by the component
	/// since this operation causes a change in the structure of the outbound metadata.
	/// </summary>
	/// <param name="objectPath">The path where the element is to be added.</param>
	/// <param name="template">The MetaElement containing the definition of the element to add. Specify a null value
	/// to add an empty definition of the xs:any type.</param>
	/// <param name="prefix">(Optional) Specify the name prefix (<b>Output</b>, <b>Input</b>) to override automatic
	/// detection of the name of the element; this parameter should remain null for most implementations.</param>
	/// <returns>The element which was added by the operation, or null if the append operation could not complete.</returns>
	public override IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
	{
		var result = base.AddElement(objectPath, template, prefix);
		// Cached metadata is reset after the base change so the next read rebuilds it with the new
		// element.
		ClearMeta();
		return result;
	}
		
	/// <summary>
	/// Overrides DataflowItemDataElement.RemoveElement; calls ClearMeta to clear the pre-calculated metadata.
	/// </summary>
	/// <param name="elementPath"></param>
	public override void RemoveElement(string elementPath)
	{
		base.RemoveElement(elementPath);
		// The same rebuild applies after a removal.
		ClearMeta();
	}

	/// <summary>
	/// Gets the MetaUsage level of the element located at the specified path in data type.
	/// </summary>
	/// <param name="path">The path from which to determine the MetaUsage of the object/element.</param>
	/// <returns>The usage level of the requested path.</returns>
	public override MetaUsage GetPathUsage(ObjectPath path)
	{
		// "Output" is treated as the single outbound path; other paths count as inputs.
		return GetMultiInputSingleOutputPathUsage(path, "Output");
	}

	/// <summary>
	/// Gets the outbound metadata of this data type constructed by the component and exposed to the outside world.
	/// This is the layout which will receive events from this component using the attached dataflow component.
	/// </summary>
	public override IMetaObject OutboundMeta
	{
		get
		{
			// Built lazily and reused until ClearMeta runs.
			if (_OutboundMeta != null) return _OutboundMeta;
			_OutboundMeta = new MetaObject(Name);
			AddOutbound(_OutboundMeta, "Output");
			return _OutboundMeta;
		}
	}

	/// <summary>
	/// Gets the inbound structure of this data type; this is the layout which will receive events from upstream and will
	/// invoke the Process method of this data type whenever data is received.
	/// </summary>
	public override IMetaObject InboundMeta
	{
		get
		{
			if (_InboundMeta != null) return _InboundMeta;
			_InboundMeta = new MetaObject(Name);
			AddInbound(_InboundMeta, "Input");
			return _InboundMeta;
		}
	}

	/// <summary>
	/// Display structure holds the input first, then the output, in that order.
	/// </summary>
	public override IMetaObject DisplayMeta
	{
		get
		{
			if (_DisplayMeta != null) return _DisplayMeta;
			_DisplayMeta = new MetaObject(Name);
			AddInbound(_DisplayMeta, "Input");
			AddOutbound(_DisplayMeta, "Output");

			return _DisplayMeta;
		}
	}

	/// <summary>
	/// Clears all metadata
	/// </summary>
	private void ClearMeta()
	{
		_DisplayMeta = _InboundMeta = _OutboundMeta = null;
	}

	public override string Name 
	{
		get => base.Name;
		set
		{
			base.Name = value;
            // Layout can be null while the base constructor runs, before this constructor assigns
            // it.
            if (Layout != null) 
                Layout.Name = value;
			// The cached structures are named after the component, so a rename must rebuild them.
			ClearMeta();
		}
	}

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        Layout.Name = newName;
    }

    public void AddInbound(MetaObject meta, string name)
	{
		var objNode = MetaObjectBuilder.Build(Layout.Meta, name, true);
		meta.Referenced.Add(objNode);
	}

	/// <summary>
	/// The output is fixed to a single string element named "html", whatever the layout holds.
	/// </summary>
	public void AddOutbound(MetaObject meta, string name)
	{
		var objNode = new MetaObject(name);
        var elnode = new MetaElement("html", DataType.String);
        objNode.Elements.Add(elnode);

		meta.Referenced.Add(objNode);
	}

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
		return new HTMLTableProcessor(context, this);
	}
}
