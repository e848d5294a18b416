/*
 * Sets the shared defaults for testing and diagnostics templates, such as the contingency table
 * and correlation analysis, and gives them no editor pages by default.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowTemplateAnalyticsTestingDiagnostics : DataflowTemplateSetTransformation
{
    protected DataflowTemplateAnalyticsTestingDiagnostics()
    {
        Category = Localizable.TemplateCategories.TestingDiagnostics;
        IsDefaultExpanded = true;
        TemplateType = FlowActionTemplateType.AnalyticsTestDiagnostics;
        // Subclasses set their own Image afterwards, which replaces this shared default.
        Image = IconManager.GetImage("BatchNew16.Image");
    }

    public override Type[] GetEditorPages()
    {
        // This is an empty array rather than null; subclasses override it to supply their pages.
        return Array.Empty<Type>();
    }
}
