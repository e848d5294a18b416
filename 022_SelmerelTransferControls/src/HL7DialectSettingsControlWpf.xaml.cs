/*
 * Hosts the HL7 dialect editor. RefreshView passes its CurrentInstance to the shared
 * version/encoding control and to the HL7 property-grid control, and each child casts it for its
 * own use. LocalizeStrings sets the group box caption.
 */
using Selmerel.Localization;
using Selmerel.BaseControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for Hl7DialectSettingsControlWpf.xaml
    /// </summary>
    public partial class Hl7DialectSettingsControlWpf : BaseControl_WPF
    {
        public Hl7DialectSettingsControlWpf()
        {
            InitializeComponent();
        }

        protected override void RefreshView()
        {
            DialectSettingsCommonControl1.CurrentInstance = CurrentInstance;
            Hl7DialectSettingsPropertiesControl1.CurrentInstance = CurrentInstance;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            GroupBox1.Header = Localizable.Controls.EdiH17DialectControl_Group_Text;
        }
    }
}
