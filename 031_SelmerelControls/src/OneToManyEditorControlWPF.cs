/*
 * Edits a normalize dataflow item: a numeric box sets its mapping group count, and a combo box
 * picks the element whose null value makes a record be omitted. RefreshView fills both controls
 * from the item with the _ModifiedByRefresh flag set, and the two change handlers write user edits
 * back.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for OneToManyEditorControlWPF.xaml
/// </summary>
public partial class OneToManyEditorControlWPF : BaseDataFlowItemEditorControlWPF
{
    public OneToManyEditorControlWPF()
    {
        InitializeComponent();
        comboBox1.SelectedItemChanged += comboBox1_SelectedItemChanged;
        numericUpDown.ValueChanged += numericUpDown_ValueChanged;
    }

    private DataflowItemDataNormalize CurrentInstance => (DataflowItemDataNormalize)Action;

    private void comboBox1_SelectedItemChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        CurrentInstance.OmitRecordIfNullElement = comboBox1.SelectedElementName;
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        _ModifiedByRefresh = true;
        numericUpDown.Value = CurrentInstance.MappingGroupCount;
        // The combo gets the layout's metadata before the stored name is selected, so the name is
        // applied against the current layout's elements.
        comboBox1.Meta = CurrentInstance.Layout.Meta;
        comboBox1.SelectedElementName = CurrentInstance.OmitRecordIfNullElement;
        _ModifiedByRefresh = false;
    }

    private void numericUpDown_ValueChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        // The cast drops any fractional part of the numeric value.
        CurrentInstance.MappingGroupCount = (int)numericUpDown.Value;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        label1.Content = Localizable.Controls.OneToManyEditorControl_label1_Text;
        label2.Content = Localizable.Controls.OneToManyEditorControl_label2_Text;
    }
}
