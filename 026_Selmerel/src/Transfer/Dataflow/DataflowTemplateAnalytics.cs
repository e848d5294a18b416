/*
 * Sets the shared defaults for analytical model templates and, by default, gives them no editor
 * pages.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Wizards;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Dataflow;

public abstract class DataflowTemplateAnalytics : DataflowTemplateSetTransformation
{
    protected DataflowTemplateAnalytics()
    {
        Category = Localizable.TemplateCategories.AnalyticalModels;
        IsDefaultExpanded = true;
        TemplateType = FlowActionTemplateType.Analytics;
        // Derived constructors run later and may replace this shared batch image.
        Image = IconManager.GetImage("BatchNew16.Image");
    }

    public override Type[] GetEditorPages()
    {
        // Returns an empty array, not null, so callers can iterate over it without a null check;
        // subclasses override this to supply real pages.
        return Array.Empty<Type>();
    }
}
