/*
 * An OK/Cancel dialog that edits an FtpConnectInfo by passing its Connection property straight to
 * the embedded web connection control.
 */
using System.Windows.Controls;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;
using Selmerel.Core;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for FormEditWebConnectionWPF.xaml
    /// </summary>
    public partial class FormEditWebConnectionWPF : OKCancelDialogFormWPF
	{
        public FormEditWebConnectionWPF()
        {
            InitializeComponent();
        }

		public FtpConnectInfo Connection
		{
			get { return webConnectionControl21.Connection; }
			set { webConnectionControl21.Connection = value; }
		}

		/// <summary>
		/// The localized title is set before the base localization runs.
		/// </summary>
		protected override void LocalizeStrings()
		{
			Title = Selmerel.Localization.Localizable.Controls.EditCloudConnection;
			base.LocalizeStrings();
		}
    }
}
