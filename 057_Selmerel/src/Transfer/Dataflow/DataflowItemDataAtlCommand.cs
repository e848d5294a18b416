/*
 * Holds a command string for a flow step. It exposes no meta (all three getters return null) and
 * its CreateProcessor returns null. It meets the dynamic-layout interface with settable
 * properties. All layout-editing members throw NotSupportedException except BuildLayout, which
 * does nothing.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System;

namespace Selmerel.Transfer.Dataflow;

[FlowTemplateName("ATL Command")]
public class DataflowItemDataAtlCommand : DataflowItemDataTaskBase, ISupportsDynamicLayout
{
    public string Command { get; set; }

    /// <summary>
    /// Callers reading meta from this step get null rather than an empty MetaObject.
    /// </summary>
    public override IMetaObject InboundMeta => null;

    public override IMetaObject OutboundMeta => null;

    public override IMetaObject DisplayMeta => null;

    public override FlowActionTemplateType TemplateType => FlowActionTemplateType.SetTransformation;

    public override IProcessor CreateProcessor(DataflowRuntimeContext context)
    {
        return null;
    }

    #region Unimplemented Interface Stubs

    protected override MetaObject BuildMetaWithDefaults()
    {
        throw new NotSupportedException();
    }

    public bool IsDynamicLayout { get; set; }
    public BaseLayout Layout { get; set; }
    public IMetaElement AddElement(string objectPath, IMetaElement template, string prefix = null)
    {
        throw new NotSupportedException();
    }

    public void AddElements(IMetaObject sourceMeta, ObjectPath endPath, string prefix = null)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Has an empty body, so building a layout over this step finishes without error, unlike the
    /// other layout members.
    /// </summary>
    public void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
    {

    }

    public bool CanAddElement(string objectPath)
    {
        throw new NotSupportedException();
    }

    public void ClearLayout(string objectPath)
    {
        throw new NotSupportedException();
    }

    public BaseLayout GetLayout(string objectPath)
    {
        throw new NotSupportedException();
    }

    public void RemoveAllElements(string objectPath)
    {
        throw new NotSupportedException();
    }

    public void RemoveElement(string elementPath)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// By default, fields added or removed here are added or removed in later objects too.
    /// </summary>
    public DynamicLayoutOptions DynamicLayoutOptions { get; set; } =
        new DynamicLayoutOptions
        {
            AddFieldsInSubsequentObjects = true,
            DeleteFieldsInSubsequentObjects = true,
        };

    #endregion
}
