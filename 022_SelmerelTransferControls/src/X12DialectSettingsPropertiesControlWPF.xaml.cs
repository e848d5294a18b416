/*
 * Shows X12-specific settings in a property grid. RefreshView gives the grid CurrentInstance cast
 * to X12Settings, which is null when the instance is of another type.
 */
using Selmerel.BaseControls;
using Selmerel.Edi;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for X12DialectSettingsPropertiesControlWpf.xaml
    /// </summary>
    public partial class X12DialectSettingsPropertiesControlWpf : BaseControl_WPF
    {
        public X12DialectSettingsPropertiesControlWpf()
        {
            InitializeComponent();
        }

        private X12Settings X12Settings => CurrentInstance as X12Settings;

        protected override void RefreshView()
        {
            PropertyGridX12Settings.DataObject = X12Settings;
        }
    }
}
