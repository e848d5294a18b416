/*
 * Edits an AS2 send step: the local EDI file, sender signing certificate and password, recipient
 * certificate, AS2 From and To identifiers and partner URL, either typed in or taken from a chosen
 * partner. RefreshView copies the stored item into the controls with _Suspended set, and each
 * change handler writes its edited value back to Action. Opening the partner drop-down fetches
 * partner names from CertificateControlManager, selects the last one, fills the recipient fields
 * from its certificates and the sender fields from the current server's cluster AS2 settings.
 * Closing it applies the chosen partner, or opens the certificate import dialog for "<New
 * Partner>". The radio buttons switch between the two modes through ToggleVisibility.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.SchedulerUI;
using Selmerel.Transfer.Workflow;
using System;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls
{
	/// <summary>
	/// Interaction logic for AS2ActionControlWPF.xaml
	/// </summary>
	public partial class As2ActionControlWPF : FlowActionControlBaseWPF
	{
		/// <summary>
		/// Supplies partner names and their client and AS2 certificates for the partner drop-down.
		/// </summary>
		private readonly CertificateControlManager _certificateControlManager = new CertificateControlManager();

		public As2ActionControlWPF()
		{
			InitializeComponent();
			InitializeEventHandlers();
			filePathTextBoxSigningCert.FileTypes = new FileType[] { FileType.PrivateCertificateFile };
			filePathTextBoxSigningCert.FileUsage = FileUsage.Read;

			filePathTextBoxRecipCert.FileTypes = new FileType[] { FileType.PartnerCertificateFile };
			filePathTextBoxRecipCert.FileUsage = FileUsage.Read;

			filePathTextBoxLocalFile.FileTypes = new FileType[] { FileType.EdiFile };
			filePathTextBoxLocalFile.FileUsage = FileUsage.Read;
		}

		private void InitializeEventHandlers()
		{
			textBoxPassword.PasswordChanged += TextBoxPassword_TextChanged;
			filePathTextBoxLocalFile.FilePathChanged += FilePathTextBoxLocalFile_TextChanged;
			filePathTextBoxRecipCert.FilePathChanged += FilePathTextBoxRecipCert_TextChanged;
			filePathTextBoxSigningCert.FilePathChanged += FilePathTextBoxSigningCert_TextChanged;
			textBoxFrom.TextChanged += TextBoxFrom_TextChanged;
			textBoxTo.TextChanged += TextBoxTo_TextChanged;
			textBoxUrl.TextChanged += TextBoxUrl_TextChanged;
			comboBoxPartners.DropDownOpened += ComboBoxPartners_DropDown;
			comboBoxPartners.DropDownClosed += ComboBoxPartners_DropDownClosed;
			radioButtonSpecify.Click += RadioButtonSpecify_CheckedChanged;
			radioButtonChoose.Click += RadioButtonChoose_CheckedChanged;
		}

		/// <summary>
		/// Hides the base Action with a typed view; reads yield null when the stored item is not a
		/// WorkflowItemDataAs2.
		/// </summary>
		public WorkflowItemDataAs2 Action
		{
			get => base.Action as WorkflowItemDataAs2;
			set => base.Action = value;
		}

		protected override void RefreshView()
		{
			_Suspended = true;
			base.RefreshView();

			UpdateFilePaths();
			UpdateTextFields();
			UpdateComboBox();
			UpdateRadioButtons();
			// ToggleVisibility clears _Suspended itself, so it runs last; any step after it would
			// no longer be shielded from the change handlers.
			ToggleVisibility(Action.IsPartnerChosen);
			_Suspended = false;
		}

		private void UpdateFilePaths()
		{
			filePathTextBoxLocalFile.FilePath = Action.EDIFilePath;
			filePathTextBoxRecipCert.FilePath = Action.PartnerCertificateFilePath;
			filePathTextBoxSigningCert.FilePath = Action.SenderCertificateFilePath;

		}

		private void UpdateTextFields()
		{
			textBoxPassword.Password = Action.SenderCertificatePassword;
			textBoxUrl.Text = Action.PartnerServerUrl;
			textBoxFrom.Text = Action.AS2From;
			textBoxTo.Text = Action.AS2To;
		}

		private void UpdateComboBox()
		{
			comboBoxPartners.Items.Clear();
			// Restores the partner list saved by UpdateActionPartnersList, so a refresh shows the
			// stored partners without querying the manager.
			Action.Partners.ForEach(part => comboBoxPartners.Items.Add(part));
			comboBoxPartners.Text = Action.Partner;
		}

		private void UpdateRadioButtons()
		{
			radioButtonChoose.IsChecked = Action.IsPartnerChosen;
			radioButtonSpecify.IsChecked = !Action.IsPartnerChosen;
		}
		
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			label5.Content = Localizable.Controls.To;
			label4.Content = Localizable.Controls.From;
			label3.Content = Localizable.Controls.DestinationURL;
			label2.Content = Localizable.Controls.LocalFile;
			// Each certificate label shows its own string: the signing-cert label shows the
			// signing text and the recipient label the recipient text.
			labelSigningCert.Content = Localizable.Controls.SigningCert;
			labelRecipCert.Content = Localizable.Controls.RecipientCert;
			label1.Content = Localizable.Controls.Password;
			groupBox1.Header = Localizable.Controls.CertificateText;
			comboBoxPartners.Text = "Choose Partner:";
		}
		
		/// <summary>
		/// True means partner mode: the certificate and address groups are hidden, the combo box is
		/// enabled and the mode is stored on Action. False shows both groups, disables the combo
		/// box and clears its selection. Suspension stops the handlers from writing back while the
		/// controls change.
		/// </summary>
		private void ToggleVisibility(bool isPartner)
		{
			_Suspended = true;
			groupBox1.Visibility = !isPartner ? Visibility.Visible : Visibility.Hidden;
			groupBox2.Visibility = !isPartner ? Visibility.Visible : Visibility.Hidden;
			comboBoxPartners.IsEnabled = isPartner;
			Action.IsPartnerChosen = isPartner;
			if (!isPartner)
			{
				comboBoxPartners.SelectedIndex = -1;
			}
			_Suspended = false;
		}

		private void RadioButtonChoose_CheckedChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			ToggleVisibility(true);
		}

		private void RadioButtonSpecify_CheckedChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			ToggleVisibility(false);
		}

		private void TextBoxTo_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			Action.AS2To = textBoxTo.Text;
		}

		private void TextBoxFrom_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			Action.AS2From = textBoxFrom.Text;
			// From, the signing certificate and the password set UserModified, while To, the URL
			// and the recipient certificate do not.
			Action.UserModified = true;
		}

		private void TextBoxUrl_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			Action.PartnerServerUrl = textBoxUrl.Text;
		}

		private void FilePathTextBoxSigningCert_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			Action.SenderCertificateFilePath = filePathTextBoxSigningCert.FilePath;
			Action.UserModified = true;
		}

		private void FilePathTextBoxRecipCert_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			Action.PartnerCertificateFilePath = filePathTextBoxRecipCert.FilePath;
		}

		private void FilePathTextBoxLocalFile_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			Action.EDIFilePath = filePathTextBoxLocalFile.FilePath;
		}

		private void TextBoxPassword_TextChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			Action.SenderCertificatePassword = textBoxPassword.Password;
			Action.UserModified = true;
		}

		/// <summary>
		/// Each opening of the drop-down reloads the partner list from the manager, replacing the
		/// current items.
		/// </summary>
		private	void ComboBoxPartners_DropDown(object sender, EventArgs e)
		{
			FillPartnersCombo();
		}

		/// <summary>
		/// Clears the stored AS2 values and certificate paths on Action only; the controls keep
		/// showing their old contents.
		/// </summary>
		private void InitializeFields()
		{
			Action.AS2From = string.Empty;
			Action.AS2To = string.Empty;
			Action.PartnerServerUrl = string.Empty;
			Action.SenderCertificatePassword = string.Empty;
			Action.PartnerCertificateFilePath = new FilePath();
			Action.SenderCertificateFilePath = new FilePath();
		}

		private void FillClusterSettings()
		{
			// Writes both the controls and Action. Setting the text box and password while not
			// suspended can also raise their change handlers, which copy the same values and set
			// UserModified.
			var settings = JaldaLinContext.Client.Servers.Current.LoadClusterSettings();
			filePathTextBoxSigningCert.FilePath = settings.AS2Setup.PrivateCertificate;
			textBoxPassword.Password = settings.AS2Setup.CertificatePassword;
			textBoxFrom.Text = settings.AS2Setup.AS2ID;
			Action.AS2From = settings.AS2Setup.AS2ID;
			Action.SenderCertificatePassword = settings.AS2Setup.CertificatePassword;
			Action.SenderCertificateFilePath = settings.AS2Setup.PrivateCertificate;
		}

		/// <summary>
		/// Being async void, this returns to its caller at the await and finishes when the partners
		/// arrive. A null or empty result leaves the combo box empty. Example: for partners "A",
		/// "B", "C", all three are added, "C" is selected, its certificates fill the recipient
		/// fields, cluster settings fill the sender fields, and the three names are saved to
		/// Action.Partners.
		/// </summary>
		private async void FillPartnersCombo()
		{
			comboBoxPartners.Items.Clear();
			var partners = await _certificateControlManager.GetAS2Partners();

			if (partners == null || partners.Length == 0)
			{
				return;
			}

			PopulateComboBox(partners);
			SetSelectedPartner();
			HandleExistingPartnerSelection();
			UpdateActionPartnersList();
		}

		private void PopulateComboBox(string[] partners)
		{
			partners.ForEach(x => comboBoxPartners.Items.Add(x));
		}

		private void SetSelectedPartner()
		{
			// Picks the last item, so HandleExistingPartnerSelection has a selection after a
			// non-empty load.
			comboBoxPartners.SelectedItem = comboBoxPartners.Items.Count > 0 ? comboBoxPartners.Items[comboBoxPartners.Items.Count - 1] : null;
		}

		private void UpdateActionPartnersList()
		{
			Action.Partners = comboBoxPartners.Items.Cast<string>().ToList();
		}

		private void ComboBoxPartners_DropDownClosed(object sender, EventArgs e)
		{
			// Ignores closes during suspension or with nothing picked. A blank name clears the
			// stored fields instead of looking up a partner.
			if (_Suspended || comboBoxPartners.SelectedItem == null)
			{
				return;
			}

			if (string.IsNullOrWhiteSpace(comboBoxPartners.SelectedItem.ToString()))
			{
				InitializeFields();
				return;
			}

			HandleDropDownClosedActions();
		}

		private void HandleDropDownClosedActions()
		{
			string selectedPartner = comboBoxPartners.SelectedItem.ToString();
			// This literal entry opens the import dialog; on OK the partner list is reloaded,
			// which again selects the last partner.
			if (selectedPartner == "<New Partner>")
			{
				OpenImportPartnersCertificateForm();
			}
			else
			{
				HandleExistingPartnerSelection();
			}
		}

		private void OpenImportPartnersCertificateForm()
		{
			var formImportPartnersCertificate = new FormImportPartnersCertificateWPF();
			bool? dialogResult = formImportPartnersCertificate.ShowDialog();

			if (dialogResult == true)
			{
				FillPartnersCombo();
			}
		}

		/// <summary>
		/// Requires a selected item. Cluster settings are applied even when the partner's
		/// certificates are not found.
		/// </summary>
		private void HandleExistingPartnerSelection()
		{
			string selectedPartner = comboBoxPartners.SelectedItem.ToString();
			var selectedClientCert = _certificateControlManager.GetClientForSelectedPartner(selectedPartner);
			var selectedAs2Cert = _certificateControlManager.GetAS2CertificateForSelectedPartner(selectedClientCert, selectedPartner);
			PopulateFieldsForExistingPartner(selectedClientCert, selectedAs2Cert);
			FillClusterSettings();
		}

		private void PopulateFieldsForExistingPartner(ClientCertificate client, AS2Certificate as2)
		{
			// If either certificate is missing, the recipient fields and Action are left
			// unchanged.
			if (client == null || as2 == null)
			{
				return;
			}
			var partnerAs2Id = as2.AS2ID;
			textBoxTo.Text = partnerAs2Id;
			filePathTextBoxRecipCert.FilePath = new FilePath(client.CertificateFilePath, true);
			textBoxUrl.Text = as2.PartnerURL;
			UpdateActionProperties(client, as2);
		}

		/// <summary>
		/// Stores the partner name, recipient certificate path and AS2 To on Action directly, in
		/// addition to the controls filled by the caller.
		/// </summary>
		private void UpdateActionProperties(ClientCertificate client, AS2Certificate as2)
		{
			Action.Partner = comboBoxPartners.SelectedItem.ToString();
			Action.PartnerCertificateFilePath = new FilePath(client.CertificateFilePath, true);
			Action.AS2To = as2.AS2ID;	
		}

	}
}
