/*
 * Sets the defaults that every database write strategy inherits: category, default expansion,
 * data-comparison template type and a fallback image.
 */
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataFlowTemplateDataWriteStrategyBase : DataflowTemplateBase
{
    protected DataFlowTemplateDataWriteStrategyBase()
    {
        Category = Localizable.TemplateCategories.DatabaseWriteStrategy;
        IsDefaultExpanded = true;
        TemplateType = FlowActionTemplateType.DataComparison;
        // Derived constructors run after this one, so any subclass that sets Image replaces this
        // value.
        Image = IconManager.GetImage("DatabaseConnection");
    }
}
