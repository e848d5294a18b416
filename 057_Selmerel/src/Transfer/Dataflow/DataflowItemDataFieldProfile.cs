/*
 * Describes a field-profiling step: records enter through the "Input" layout and leave as one
 * FieldStats record per profiled field. The step builds its inbound, outbound and display metadata
 * lazily and caches it. Renames and designer edits clear all three caches, so the next read
 * rebuilds them from the current name and layout. FieldProfileProcessor, created by
 * CreateProcessor, reads the outbound cache directly to shape each statistics record.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Log;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("FieldProfile")] 
public class DataflowItemDataFieldProfile : DataflowItemDataWithLayout, IUsesReferencedForPreview
{
    /// <summary>
    /// Verify rejects NoStatistics, so a valid step needs another type here.
    /// </summary>
    public FieldLevelStatisticsType FieldLevelStatisticsType { get; set; } = FieldLevelStatisticsType.UniqueStatisticsCaseInsensitive;

    /// <summary>
    /// Passed unchanged to ObjectProfile as its distinct-item limit.
    /// </summary>
    public int MaxDistinctItemCount { get; set; } = 100000;

    public DataflowItemDataFieldProfile()
    {
        Layout = new RecordLayout();
    }

    private IMetaObject _DisplayMeta;
    /// <summary>
    /// Built on first read from the current layout and cached until ResetMetas clears it.
    /// </summary>
    public override IMetaObject InboundMeta
    {
        get
        {
            if (_InboundMeta == null)
            {
                _InboundMeta = new MetaObject(Name);
                _InboundMeta.Referenced.Add(MetaObjectBuilder.Build(Layout.Meta, "Input"));
            }
            return _InboundMeta;
        }
    }

    private MetaObject _InboundMeta;
    public bool IsCaseSensitive { get; set; }

    /// <summary>
    /// Internal so FieldProfileProcessor.Release can read its first referenced meta. Its shape
    /// comes from FieldStats, not the layout.
    /// </summary>
    internal NetMetaObject _OutboundMeta;
    public override IMetaObject OutboundMeta
    {
        get
        {
            if (_OutboundMeta == null)
            {
                _OutboundMeta = new NetMetaObject() {Name = Name};
                _OutboundMeta.Referenced.Add(NetMetaCache.GetMeta(typeof(FieldStats),"Output"));
            }
            return _OutboundMeta;
        }
    }

    public override IMetaObject DisplayMeta
    {
        get
        {
            if (_DisplayMeta == null)
            {
                BuildDisplayMeta();
            }
            return _DisplayMeta;
        }
    }

    protected override void OnRenamed(string oldName, string newName)
    {
        base.OnRenamed(oldName, newName);
        // The cached metas carry the old name, so they are dropped and rebuilt on next access.
        ResetMetas();
    }

    /// <summary>
    /// Nulls all three caches together so none of them keeps an old name or layout.
    /// </summary>
    void ResetMetas()
    {
        _OutboundMeta = null;
        _DisplayMeta = null;
        _InboundMeta = null;
    
    }

    public override void Verify(string name, FlowDocumentVerifier verifier)
    {
        base.Verify(name, verifier);

        if (FieldLevelStatisticsType == FieldLevelStatisticsType.NoStatistics)
            verifier.AddMessage(name, Localizable.Messages.YouMustSelectAValidStatisticsType.Text, MessageType.Error);
    }

    public override void ActionModified(DesignerContext context)
    {
        base.ActionModified(context);

        //the inbound meta based on the inbound layout
        //the outbound meta is hard-coded
        ResetMetas();
    }

    public override bool CanAddElement(string objectPath)
    {
        return IsInboundPath(objectPath);
    }

    public override MetaUsage GetPathUsage(ObjectPath path)
    {
        return GetSingleInputMultiOutputPathUsage(path);
    }

    /// <summary>
    /// The display meta puts the input layout and the FieldStats output side by side under one
    /// object, so both can be shown together.
    /// </summary>
    void BuildDisplayMeta()
    {
        var displayMeta = new MetaObject(Name);
        var fieldsMeta = NetMetaCache.GetMeta(typeof(FieldStats), "Output");
        displayMeta.Referenced.Add(MetaObjectBuilder.Build(Layout.Meta, "Input"));
        displayMeta.Referenced.Add(MetaObjectBuilder.Build(fieldsMeta));

        _DisplayMeta = displayMeta;
    }

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return new FieldProfileProcessor(context, this);
    }
}
