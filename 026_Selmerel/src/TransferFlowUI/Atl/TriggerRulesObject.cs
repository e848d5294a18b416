/*
 * Value object handed to the data-prep validation rules; its defaults, Index -1 and the
 * apply-click flag off, make every rule report valid.
 */
namespace Selmerel.TransferFlowUI.Atl;

public class TriggerRulesObject
{
    public int Index { get; set; }
    public string FeatureType { get; set; }
    public bool RunOnApplyChangesButtonClick { get; set; }
    public string CurrentColumn { get; set; }

    public TriggerRulesObject()
    {
        Index = -1;
        FeatureType = string.Empty;
        CurrentColumn = string.Empty;
        RunOnApplyChangesButtonClick = false;
    }
}
