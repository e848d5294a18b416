/*
 * Wraps a single DataModelBulkChangesControlWPF in an entities tab and an attributes tab. When the
 * selected tab changes, it switches the control's entity mode by comparing the tab's name with the
 * entities tab, rebuilds the toolbar and returns to the default screen.
 */
using Selmerel.Transfer;
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using System.Windows;
using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using QuaneniaSoftware.Windows.Controls.Docking;


namespace Selmerel.TransferFlowUI;

    public partial class DataModelBulkChangesTabControl : BaseUserControlWPF
    {
        private readonly DataModelBulkChangesControlWPF _bulkChangesControl;

    public DataModelBulkChangesTabControl() : base()
    {
        InitializeComponent();
    }

    public DataModelBulkChangesTabControl(DataModelDocument document): this()
    {
        DataContext = this;
        _bulkChangesControl = new DataModelBulkChangesControlWPF(document);
        TabItemEntities.Content = _bulkChangesControl;
        // One instance serves both tabs; switching tabs changes its mode, not the content.
        TabItemAttributes.Content = _bulkChangesControl;
    }

    private void OnTabChanged(object sender, SelectionChangedEventArgs e)
    {
        // SelectionChanged bubbles up from nested selectors, so events whose first added item is
        // not a TabItem are ignored.
        if (e.AddedItems.Count <= 0 || !(e.AddedItems[0] is TabItem))
        {
            return;
        }

        try
        {
            if ((sender as TabControl)?.SelectedItem is not TabItem selectedTab)
                return;

            _bulkChangesControl.IsEntityTabSelected = selectedTab.Name == TabItemEntities.Name;
            _bulkChangesControl.BuildToolBar();
            _bulkChangesControl.ShowDefaultScreen();
        }
        catch (Exception exception)
        {
            // Any failure while switching modes is shown in an error box rather than propagated.
            InfoBoxWPF.ShowError(exception);
        }

    }

}
