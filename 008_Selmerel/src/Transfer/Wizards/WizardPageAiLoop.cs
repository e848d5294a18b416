/*
 * Wizard page for an AI loop node. Before advancing, it requires a data source name when the loop
 * reads from a data source. It then rebuilds the item's layout from the project's shared items.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer.AiAgent;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Loop", Tooltip = "Loop")]
public class WizardPageAiLoop : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlAiLoopWPF);

    public override bool CanMoveNext
    {
        get
        {
            var sharedItemsProvider = IdeManager.Instance.ProjectController.GetSharedItemsProvider();
            var item = (AiFlowItemDataLoop)ItemData;
            if (item.LoopSourceType == AiLoopSourceType.DataSource &&
                string.IsNullOrEmpty(item.DataSourceName))
            {
                InfoBoxWPF.ShowError("Data source is required.");
                return false;
            }

            // The layout is rebuilt on every successful check, and the base page's own check is
            // not consulted.
            item.BuildLayout(sharedItemsProvider);
            
            return true;
        }
    }
}
