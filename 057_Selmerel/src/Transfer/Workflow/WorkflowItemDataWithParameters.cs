using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Provides automatic generation of inbound/outbound metas
/// based on identified parameters of the action item.
/// </summary>
public abstract class WorkflowItemDataWithParameters
    : WorkflowItemDataBuiltIn, IFlowItemData, IFlowItemDataWithDualMetas, ICreatesProcessor
{
    /// <summary>
    /// There is no inbound type, so inbound meta comes only from the discovered parameters;
    /// outbound uses WorkflowOutboundBase.
    /// </summary>
    protected WorkflowItemDataWithParameters()
    {
        InboundType = null; 
        OutboundType = typeof(WorkflowOutboundBase);
    }

    public override void ApplyInboundMapValues(
        object mappedValue,
        ObjectPathDictionary<object> mappedPaths,
        IFlowRuntimeContext context = null)
    {
        this.ApplyMappedValues(mappedPaths, context);
    }

    private IMetaObject _inboundMeta, _outboundMeta, _displayMeta;

    /// <summary>
    /// The metas include the item name, so a rename drops them and they are rebuilt on next access.
    /// </summary>
    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        ResetMetas();
    }

    private void ResetMetas()
    {
        _inboundMeta = _outboundMeta = _displayMeta = null;
    }

    /// <summary>
    /// The display meta's referenced node and its descendants hold the parameters, so those paths
    /// are both inbound and outbound; any other path is outbound only.
    /// </summary>
    public override MetaUsage GetPathUsage(string objectPath)
    {
        // there should be only one child for display meta ... that
        // contains the parameters .. there will never be one for a
        // record meta - and that one will always be outbound only,
        // so no need to take care of that
        var path = new ObjectPath(objectPath);
        path.Validate(DisplayMeta);

        if (path.Meta == DisplayMeta.GetReferencedAt(0)
            || DisplayMeta.GetReferencedAt(0).IsAncestorOf(path))
        {
            return MetaUsage.Both;
        }

        return objectPath == DisplayMeta?.Name
            ? MetaUsage.Both
            : MetaUsage.Outbound;
    }

    /// <summary>
    /// All three metas are built together and cached. A build failure is recorded in ErrorInfo and
    /// then rethrown, so the caller still sees it.
    /// </summary>
    private void BuildMetas()
    {
        try
        {
            if (_inboundMeta != null && _outboundMeta != null && _displayMeta != null)
                return;
            
            (_inboundMeta, _outboundMeta, _displayMeta) = this.BuildMetas(GetParameters());
        }
        catch (Exception ex)
        {
            ErrorInfo = new ErrorInfo(ex);
            throw;
        }
    }
    
    [XmlIgnore] public IMetaObject InboundMeta
    {
        get
        {
            BuildMetas();
            return _inboundMeta!;
        }
    }

    [XmlIgnore] public override IMetaObject OutboundMeta
    {
        get
        {
            BuildMetas();
            return _outboundMeta!;
        }
    }

    [XmlIgnore] public IMetaObject DisplayMeta
    {
        get
        {
            BuildMetas();
            return _displayMeta!;
        }
    }

    public bool SupportsTreeLayout => true;

    public override object CreateOutput(ITaskMonitoringInfo info)
    {
        var output = this.FillOutboundDataObject();
        var outboundBase = CreateOutputObject(output.Meta, info);
        // Slot 0 holds the parameters; the outbound meta's "Output" comes second.
        output.SetReferenced(outboundBase, 1);
        return output;
    }

    /// <summary>
    /// The outbound meta is looked up under this item's Name, so each action item has its own
    /// output meta.
    /// </summary>
    protected virtual IDataObject CreateOutputObject(
        IMetaObject meta, 
        ITaskMonitoringInfo info)
    {
        var runtimeParams = new WorkflowOutboundBase(info);
        
        // create an outbound meta that is unique to this action item
        var ourOutboundMeta = NetMetaCache.GetMeta(OutboundType, Name);
        
        // convert the runtime parameters into the outbound meta format we need 
        return (IDataObject)ourOutboundMeta.ToLorlavia(runtimeParams);
    }
}
