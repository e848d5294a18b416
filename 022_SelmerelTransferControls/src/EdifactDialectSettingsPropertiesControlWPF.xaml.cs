/*
 * Shows EDIFACT-specific settings in a property grid. RefreshView hands the grid CurrentInstance
 * cast to EdifactSettings, and that cast gives null when the instance is of another type.
 */
using Selmerel.BaseControls;
using Selmerel.Edi;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for EdifactDialectSettingsPropertiesControlWpf.xaml
    /// </summary>
    public partial class EdifactDialectSettingsPropertiesControlWpf : BaseControl_WPF
    {
        public EdifactDialectSettingsPropertiesControlWpf()
        {
            InitializeComponent();
        }

        private EdifactSettings Settings => CurrentInstance as EdifactSettings;

        protected override void RefreshView()
        {
            PropertyGridEdifactSettings.DataObject = Settings;
        }
    }
}
