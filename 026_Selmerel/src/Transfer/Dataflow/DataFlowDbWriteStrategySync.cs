/*
 * Registers the write strategy whose Name is "Diff". Its editor runs through connection info,
 * table choice and layout.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataFlowDbWriteStrategySync : DataFlowTemplateDataWriteStrategyBase
{
    public DataFlowDbWriteStrategySync()
    {
        Name = "Diff";
        Descriptor = Localizable.FlowTemplates.Diff;
        // This replaces the shared database image that the base constructor assigned.
        Image = IconManager.GetImage("DatabaseDiffProcessor");
    }
    
    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardpageDataflowDbInfoAndSharedConnectionWPF),
            typeof(WizardPageDataflowPickTableWriteStrategyWPF),
            typeof(WizardPageLayoutEditorWPF)
        };
    }
}
