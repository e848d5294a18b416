/*
 * Hosts the X12 dialect editor. RefreshView passes its CurrentInstance to the X12 property-grid
 * control and to the shared version/encoding control, and each child casts it as it needs.
 * LocalizeStrings sets the group box caption.
 */
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.Edi;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for X12DialectSettingsControlWpf.xaml
    /// </summary>
    public partial class X12DialectSettingsControlWpf : BaseControl_WPF
    {
        public X12DialectSettingsControlWpf()
        {
            InitializeComponent();
        }

        private X12Settings X12Settings => CurrentInstance as X12Settings;

        protected override void RefreshView()
        {
            X12DialectSettingsPropertiesControl1.CurrentInstance = CurrentInstance;
            X12DialectSettingsCommonControl1.CurrentInstance = CurrentInstance;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            GroupBox1.Header = Localizable.Controls.X12DialectSettings_Group_Text;
        }
    }
}
