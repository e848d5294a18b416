/*
 * Lazily builds and caches the action's metadata from two abstract hooks: subclasses supply input
 * meta objects and an output meta object, and one build produces the inbound, outbound and display
 * views together. Renaming or modifying the action clears the cache, so the next property read
 * rebuilds it under the current name.
 */
using System.Net.Http;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Polly;
using Polly.Retry;

namespace Selmerel.Transfer;

/// <summary>
/// Provides a flexible and abstract way to build custom functions over
/// the inbound - outbound, inbound, and outbound meta objects.
/// </summary>
public abstract class DataflowItemDataWithDualMetaCustom : DataflowItemDataWithDualMeta
{
    private IMetaObject _inboundMeta;
    private IMetaObject _outboundMeta;
    private IMetaObject _displayMeta;

    protected abstract MetaObject[] BuildInput();
    protected abstract MetaObject BuildOutput();

    /// <summary>
    /// Reading any of the three properties with an empty cache fills all three, because BuildMeta
    /// assigns every field itself.
    /// </summary>
    public override IMetaObject  InboundMeta  { get { if (_inboundMeta == null) BuildMeta(); return _inboundMeta; } }
    public override IMetaObject  OutboundMeta => _outboundMeta ?? (_outboundMeta = BuildMeta());
    public override IMetaObject  DisplayMeta  => _displayMeta ??  (_displayMeta  = BuildMeta());

    public override MetaUsage GetPathUsage(ObjectPath path)
    {
        // This is a reference comparison, so only paths rooted at the current display meta object
        // get no usage.
        if (path.Meta == DisplayMeta)
            return MetaUsage.None;

        // Check if path is referencing outbound meta
        if (IsOutboundPath(path.ToString()))
            return MetaUsage.Outbound;

        return MetaUsage.Both;
    }

    private MetaObject BuildMeta()
    {
        var displayMeta  = new MetaObject(Name);
        var meta         = BuildInput();

        foreach (var m in meta)
        {
            displayMeta.Referenced.Add(m);
        }

        displayMeta.Referenced.Add(BuildOutput());

        var inboundMeta = new MetaObject(Name);

        foreach (var m in meta)
            inboundMeta.Referenced.Add(m);

        _inboundMeta  = inboundMeta;
        // Outbound and display share one object holding the inputs plus the output, while inbound
        // holds only the inputs, and both reference the same input instances from a single
        // BuildInput call.
        _outboundMeta = displayMeta;
        _displayMeta  = displayMeta;
        return        displayMeta;
    }

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);

        _inboundMeta = _outboundMeta = _displayMeta = null;
    }

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        _inboundMeta = _outboundMeta = _displayMeta = null;
    }
}
