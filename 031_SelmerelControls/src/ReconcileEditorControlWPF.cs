/*
 * Edits a reconcile dataflow item: an enum combo box picks its output type, and two flag list
 * boxes pick which result types pass the record filter and the inner-node filter. RefreshView
 * hands a nested merge editor the same item, so its settings are edited alongside these. Each
 * handler here checks that nested editor's _ModifiedByRefresh flag, not this control's own flag,
 * before writing back.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using QuaneniaSoftware.Windows.Controls.Editors;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for ReconcileEditorControlWPF.xaml
/// </summary>
public partial class ReconcileEditorControlWPF : BaseDataFlowItemEditorControlWPF
{
    public ReconcileEditorControlWPF()
    {
        InitializeComponent();
        enumComboBoxOutputType.SelectionChanged += EnumComboBoxOutputType_SelectedIndexChanged;
        flagEnumListBoxRecordFilter.SelectionChanged += FlagEnumListBoxRecordFilter_SelectionChanged;
        flagEnumListBoxInnerNodeFilter.SelectionChanged += FlagEnumListBoxInnerNodeFilter_SelectionChanged;
    }

    private void FlagEnumListBoxInnerNodeFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // The list box's combined flag value is cast back to ReconcileResultType, so several
        // selected result types are stored as one bitwise combination.
        if (mergeEditorControlWPF._ModifiedByRefresh) return;
        Reconcile.NodeFilter = (ReconcileResultType)flagEnumListBoxInnerNodeFilter.EnumValue;
    }

    private void FlagEnumListBoxRecordFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (mergeEditorControlWPF._ModifiedByRefresh) return;
        Reconcile.RecordFilter = (ReconcileResultType)flagEnumListBoxRecordFilter.EnumValue;
    }

    private DataflowItemDataReconcile Reconcile => (DataflowItemDataReconcile)Action;

    private void EnumComboBoxOutputType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (mergeEditorControlWPF._ModifiedByRefresh) return;
        Reconcile.OutputType= (ReconcileOutputType)enumComboBoxOutputType.CurrentEnumValue;
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        // Hands the nested merge editor this same item.
        mergeEditorControlWPF.Action = Action;
        // EnumType is set before CurrentEnumValue, so the combo lists the ReconcileOutputType
        // members when the value is chosen.
        enumComboBoxOutputType.EnumType = typeof (ReconcileOutputType);
        enumComboBoxOutputType.CurrentEnumValue = Reconcile.OutputType;
        // Enum.ToObject turns the stored value into a boxed ReconcileResultType, so the list box
        // receives a typed enum value.
        flagEnumListBoxRecordFilter.EnumValue =
            Enum.ToObject(typeof (ReconcileResultType), Reconcile.RecordFilter);
        flagEnumListBoxInnerNodeFilter.EnumValue =
            Enum.ToObject(typeof (ReconcileResultType), Reconcile.NodeFilter);
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        label6.Content = Localizable.Controls.ReconcileEditorControl_label6_Text;
        label5.Content = Localizable.Controls.ReconcileEditorControl_label5_Text;
        label4.Content = Localizable.Controls.ReconcileEditorControl_label4_Text;
        groupBox2.Header = Localizable.Controls.ReconcileEditorControl_groupBox2_Text;
    }
}
