/*
 * Dialog for editing one data entity table's layout through an embedded layout page. Assigning
 * ItemData pushes the table into that page and configures it, and a layout handler keeps the
 * page's height below the window's.
 */
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for FormModifyElement.xaml
    /// </summary>
    public partial class FormModifyElementWpf : OKCancelDialogFormWPF
    {
        private DataModelItemDataEntityTable _ItemData;

        public FormModifyElementWpf()
        {
            InitializeComponent();
            LayoutUpdated += OnLayoutUpdated;
        }

        private void OnLayoutUpdated(object sender, EventArgs e)
        {
            // Leaves 80 units for the rest of the window: an ActualHeight of 600 caps the page at
            // 520, and at 80 or less no cap is set.
            if (ActualHeight - 80.0 > 0)
            {
                wizardPageDataModelLayout1.MaxHeight = ActualHeight - 80.0;
            }
        }
        public DataModelItemDataEntityTable ItemData
        {
            get => _ItemData;
            set
            {
                // A null assignment is ignored, keeping the earlier table and controls unchanged.
                if (value == null)
                {
                    return;
                }

                _ItemData = value;

                RefreshControls();
            }
        }

        private void RefreshControls()
        {
            wizardPageDataModelLayout1.ItemData = ItemData;

            // Both the tree toggle command and the tree display follow SupportsTreeLayout, so a
            // table without tree support neither shows nor can toggle the tree.
            wizardPageDataModelLayout1.ShowTreeVisibilityCommand = ItemData.SupportsTreeLayout;
            wizardPageDataModelLayout1.TreeVisible = ItemData.SupportsTreeLayout;

            wizardPageDataModelLayout1.DisableColumns();
            wizardPageDataModelLayout1.EnableOrDisableDeleteCommand();
            wizardPageDataModelLayout1.ShowContextMenu = true;
        }
    }
}
