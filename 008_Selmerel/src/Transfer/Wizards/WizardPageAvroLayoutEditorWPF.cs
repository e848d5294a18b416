/*
 * Wizard page that binds a layout-holding item to the layout builder control. It hides the tree
 * visibility command and shows the tree only when the item supports tree layouts.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

/// <summary>
/// Wizard page class for defining Layout Editor
/// </summary>
[PageProperties(ImageName = "TreeLayoutPage", Title = "Output Dataframe Layout Builder", Tooltip = "Output Dataframe Layout Builder")]
public class WizardPageAvroLayoutEditorWPF : WizardPageLayoutEditorWPF
{
    protected override void OnActionChanged()
    {
        // Item data without a layout leaves the builder untouched.
        if (!(ItemData is IHasLayout itemData)) 
            return;

        LayoutBuilderControl.ShowTreeVisibilityCommand = false;
        LayoutBuilderControl.TreeVisible = itemData.SupportsTreeLayout;
        try
        {
            LayoutBuilderControl.ItemData = itemData;
            LayoutBuilderControl.DisableColumns();
            LayoutBuilderControl.EnableOrDisableDeleteCommand();
        }
        catch (Exception e)
        {
            // In safe mode a binding failure is dropped without a message; otherwise the exception
            // is shown as an error.
            if(DesignerContext is not null && DesignerContext.IsSafeMode)
                return;

            InfoBoxWPF.ShowError(e);
        }
    }
}
