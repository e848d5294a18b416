/*
 * Editor page for a field-profile dataflow item. RefreshView loads the statistics type and the
 * maximum distinct-item count into a combo box and a numeric box. The change handlers write user
 * edits back to the item. The _ModifiedByRefresh flag mutes those handlers while RefreshView fills
 * the controls, so loading never writes values back.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.Controls;

public partial class PageFieldProfileWPF: BaseDataFlowItemEditorControlWPF
{
    public PageFieldProfileWPF()
    {
        InitializeComponent();
    }
    
    /// <summary>
    /// Valid only after RefreshView has found that Action is a field-profile item; the cast throws
    /// for other action types.
    /// </summary>
    DataflowItemDataFieldProfile CurrentInstance =>
        (DataflowItemDataFieldProfile) Action;

    protected override void RefreshView()
    {
        // For any other action type, the controls keep whatever values they had.
        if (!(Action is DataflowItemDataFieldProfile)) return;

        _ModifiedByRefresh = true;
        // The enum type is assigned before the current value, so the value is set against the
        // right enum.
        comboBox1.EnumType = typeof(FieldLevelStatisticsType);
        comboBox1.CurrentEnumValue = CurrentInstance.FieldLevelStatisticsType;
        numericUpDown1.Value = CurrentInstance.MaxDistinctItemCount;
        _ModifiedByRefresh = false;
    }

    private void numericUpDown1_ValueChanged(object sender, EventArgs e)
    {
        // Change events raised by RefreshView itself are ignored.
        if (_ModifiedByRefresh) { return; }
        
        CurrentInstance.MaxDistinctItemCount = (int)numericUpDown1.Value;
    }

    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) { return; }
        
        CurrentInstance.FieldLevelStatisticsType = (FieldLevelStatisticsType) comboBox1.CurrentEnumValue;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        // Labels are filled from localized resources after the base class localizes its own
        // strings.
        labelDistinctRecords.Content = Localizable.Controls.WizardPageFieldProfile_labelDistinctRecords_Text;
        labelMaxCount.Content = Localizable.Controls.WizardPageFieldProfile_labelMaxCount_Text;
        label3.Content = Localizable.Controls.WizardPageFieldProfile_label3_Text;
    }

}
