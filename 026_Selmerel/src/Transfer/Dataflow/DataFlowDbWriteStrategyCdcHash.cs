/*
 * Registers the CdcHash database write strategy, whose editor has a layout page followed by a CDC
 * options page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataFlowDbWriteStrategyCdcHash : DataFlowTemplateDataWriteStrategyBase
{
    public DataFlowDbWriteStrategyCdcHash()
    {
        Name = "CdcHash";
        Descriptor = Localizable.FlowTemplates.CdcHash;
        // This runs after the write-strategy base constructor, so it replaces the shared database
        // image.
        Image = IconManager.GetImage("SourceDiffProcessor");
    }

    public override Type[] GetEditorPages()
    {
        return new[] { typeof(WizardPageLayoutEditorWPF), typeof(WizardPageCdcOptionsWPF) };
    }
}
