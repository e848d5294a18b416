/*
 * Output dataframe layout page that reuses the layout editor page but loads the data frame item
 * data of the current DataflowItemDataRScript into the editor synchronously.
 */
using System;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
                    Title = "Output Dataframe Layout Builder",
                    Tooltip = "Output Dataframe Layout Builder")]
    public class WizardPageRScriptOutputLayoutWPF : WizardPageLayoutEditorWPF
    {
        protected override void OnActionChanged()
        {
            // ItemData must be a DataflowItemDataRScript, or the cast throws. When it has no data
            // frame item data, the editor is left unchanged.
            var dataFrameItemData = ((DataflowItemDataRScript)ItemData).DataflowItemDataR;
            if (dataFrameItemData == null)
                return;

            LayoutBuilderControl.ShowTreeVisibilityCommand = dataFrameItemData.SupportsTreeLayout;

            LayoutBuilderControl.TreeVisible = dataFrameItemData.SupportsTreeLayout;

            try
            {
                LayoutBuilderControl.ItemData = dataFrameItemData;

                LayoutBuilderControl.DisableColumns();

                LayoutBuilderControl.EnableOrDisableDeleteCommand();
            }
            catch(Exception ex)
            {
                // Load errors are dropped without notice in safe mode and shown to the user
                // otherwise; they are never rethrown.
                if (DesignerContext.IsSafeMode)
                {
                    return;
                }

                InfoBoxWPF.ShowError(ex);
            }
        }
    }
}
