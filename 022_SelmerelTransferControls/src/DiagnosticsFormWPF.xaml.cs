/*
 * Window that hosts the diagnostic control, centres itself on screen and takes its title from
 * localized text. Its DiagnosticInfo property reads and writes the embedded control's property, so
 * assigning it loads the display.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System.Windows;

namespace Selmerel.TransferControls
{
    public partial class DiagnosticsFormWPF : BaseWindowWpf
    {
        public DiagnosticsFormWPF()
        {
            InitializeComponent();

			WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public DbProviderDiagnosticInfo DiagnosticInfo
        {
            get => this.DiagnosticControlWpf.DiagnosticInfo;
            set
            {
                this.DiagnosticControlWpf.DiagnosticInfo = value;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            Title = Localizable.Controls.DiagnosticsForm_Text;
        }
    }
}
