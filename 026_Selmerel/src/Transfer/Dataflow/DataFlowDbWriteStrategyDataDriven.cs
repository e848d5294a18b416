/*
 * Registers the DataDriven database write strategy, whose editor pairs the layout page with a
 * conditions page.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public class DataFlowDbWriteStrategyDataDriven : DataFlowTemplateDataWriteStrategyBase
{
    public DataFlowDbWriteStrategyDataDriven()
    {
        Name = "DataDriven";
        Descriptor = Localizable.FlowTemplates.DataDriven;
        Image = IconManager.GetImage("DataDriven");
        // The base template reports this stateless flag through its explicit
        // IDataflowActionTemplate.IsStateless implementation.
        IsStateless = true;
    }
    
    public override Type[] GetEditorPages()
    {
        return new[]
        {
            typeof(WizardPageLayoutEditorWPF),
            typeof(WizardPageDataDrivenConditionsWPF)
        };
    }
}
