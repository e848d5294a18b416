/*
 * Hosts the EDIFACT dialect editor. RefreshView passes its own CurrentInstance to the shared
 * version/encoding control and to the EDIFACT property-grid control, and each child casts it to
 * the type it needs. LocalizeStrings sets the group box caption.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for EdifactDialectSettingsControlWpf.xaml
    /// </summary>
    public partial class EdifactDialectSettingsControlWpf : BaseControl_WPF
    {
        public EdifactDialectSettingsControlWpf()
        {
            InitializeComponent();
        }
        protected override void RefreshView()
        {
            DialectSettingsCommonControl1.CurrentInstance = CurrentInstance;
            EdifactDialectSettingsPropertiesControl1.CurrentInstance = CurrentInstance;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            groupBox1.Header = Localizable.Controls.EdiDialectControl_Group_Text;
        }
    }
}
