/*
 * Single-selection grid that lists condition rules. Users cannot add or delete rows directly, so
 * changes go through the rule commands, which reach the editor through RulesControl.
 */
using System.Windows.Controls;
using Selmerel.IDE;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class FlowConditionRulesGridWPF : SelmerelDataGridWpf
{
    private const string _MenuName = "ConditionalRuleListGridPopupMenu";

    public FlowConditionRulesGridWPF()
    {
        MRUTag = "FlowConditionRulesGrid";
        SelectionMode = DataGridSelectionMode.Single;
        CanUserAddRows = false;
        CanUserDeleteRows = false;
        CanUserResizeColumns = false;
    }

    /// <summary>
    /// Read by ConditionRulesEditorCommandBase to find the editor that add and remove act on.
    /// </summary>
    public ConditionControlBaseWPF RulesControl
    {
        get;
        set;
    }

    public void ShowPopupMenu()
    {
        // Each call creates a new popup menu by name and adds it to the bar manager's collection.
        PopupMenuBase popupMenuBase = PopupMenuBase.CreateInstance(_MenuName, IdeManager.Instance);
        IdeManager.Instance.BarManager.PopupMenus.Add(popupMenuBase);
    }
}
