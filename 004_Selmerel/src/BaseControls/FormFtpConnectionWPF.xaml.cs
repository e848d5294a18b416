/*
 * Provides an OK/Cancel dialog for editing an FTP connection, passing every property through to
 * the embedded webConnectionControl. When OK is confirmed, the base OK handling runs first. The
 * connection is then serialized to XML and stored as a recent-use entry under the control's MRU
 * tag.
 */
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.BaseControls
{
	/// <summary>
	/// Interaction logic for FormFtpConnectionWPF.xaml
	/// </summary>
	public partial class FormFtpConnectionWPF : OKCancelDialogFormWPF
	{
		public FormFtpConnectionWPF()
			: base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Hidden keeps the WinForms-style designer from writing this property into generated code.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FtpConnectInfo CurrentInstance
		{
			get => webConnectionControl.Connection;
			// The control receives a new FtpConnectInfo built from the value, not the caller's
			// object itself.
			set => webConnectionControl.Connection = new FtpConnectInfo(value);
		}

		public string RecentMruTag
		{
			get => webConnectionControl.MruTagName;
			set => webConnectionControl.MruTagName = value;
		}

		public int DefaultPortNumber
		{
			get => webConnectionControl.DefaultPortNumber;
			set => webConnectionControl.DefaultPortNumber = value;
		}

		public void SetupUIForCloudConnection() => webConnectionControl.SetupUIForCloudConnection();

        protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
		{
			base.bitmapButtonOK_Click(sender, e);

			// MruTagName picks the recent-use list, and the XML of the connection currently shown
			// in the control is the stored entry.
			JaldaLinContext.Client.UserContext.AddMruInstance(webConnectionControl.MruTagName,
															  XmlConverter.ClassObjectToXml(webConnectionControl.Connection), string.Empty);
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			Title = Localizable.Controls.FormFtpConnection_Text;
		}
	}
}
