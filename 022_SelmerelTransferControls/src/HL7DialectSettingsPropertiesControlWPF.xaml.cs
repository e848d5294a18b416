/*
 * Shows HL7-specific settings in a property grid. RefreshView gives the grid CurrentInstance cast
 * to HL7Settings, and that cast gives null for any other type.
 */
using Selmerel.BaseControls;
using Selmerel.Edi;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for Hl7DialectSettingsPropertiesControlWpf.xaml
    /// </summary>
    public partial class Hl7DialectSettingsPropertiesControlWpf : BaseControl_WPF
    {
        public Hl7DialectSettingsPropertiesControlWpf()
        {
            InitializeComponent();
        }
        private HL7Settings Settings => CurrentInstance as HL7Settings;

        protected override void RefreshView()
        {
            PropertyGridH17DialectSettings.DataObject = Settings;
        }
    }
}
