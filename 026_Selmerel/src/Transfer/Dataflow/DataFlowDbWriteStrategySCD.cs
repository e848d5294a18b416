/*
 * Registers the SCD write strategy, whose editor goes from database info and shared connection, to
 * picking the SCD table, to the layout.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataFlowDbWriteStrategySCD : DataFlowTemplateDataWriteStrategyBase
{
    public DataFlowDbWriteStrategySCD()
    {
        Name = "SCD";
        Descriptor = Localizable.FlowTemplates.SCD;
        Image = IconManager.GetImage(Localizable.Images.DataModelDimension);
        // Both lines move this strategy into the data warehouse grouping; they replace the
        // write-strategy category that the base constructor set.
        GroupCategory = TagGroup.DataWarehouse;
        Category = Localizable.TemplateCategories.DataWarehouse;
    }
    
    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageDataflowAdmDbInfoAndSharedConnectionWPF),
            typeof(WizardpageDataflowPickTableScdWPF),
            typeof(WizardPageLayoutEditorWPF)
        };
    }
}
