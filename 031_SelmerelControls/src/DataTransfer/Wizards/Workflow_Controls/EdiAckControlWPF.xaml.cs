/*
 * Edits an EDI acknowledgement step of a flow: the partner file, the input EDI file, the
 * acknowledgement file to write, the acknowledgement transaction set, and the pretty-print and
 * omit-BOM flags. RefreshView copies the item data into the controls while _Suspended is set, and
 * the event handlers copy user edits back into the item. The partner is loaded lazily from its
 * file and cached. Its dialect and version decide which transaction sets the combo box lists, so
 * choosing a new partner drops the cache, re-evaluates the settings group's enabling and refills
 * the list.
 */
using System;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer;
using System.Windows.Interop;

namespace Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls
{
	/// <summary>
	/// Interaction logic for EdiAckControlWPF.xaml
	/// </summary>
	public partial class EdiAckControlWPF : FlowActionControlBaseWPF
	{

		#region Interface Implementation

		/// <summary>
		/// Cache of the partner loaded from ItemData.Partner; it is null until a load succeeds and
		/// is reset whenever the partner path changes.
		/// </summary>
		private EdiPartner _Partner;

		public EdiAckControlWPF()
		{
			InitializeComponent();
			filePathTextBoxAndButtonControlAck.FilePathChanged += filePathTextBoxAndButtonControlAck_FilePathChanged;
			filePathTextBoxAndButtonControlInputFilePath.FilePathChanged += filePathTextBoxAndButtonControlInputFilePath_FilePathChanged;
			filePathTextBoxAndButtonControlPartner.FilePathChanged += filePathTextBoxAndButtonControlPartner_FilePathChanged;
			// The checkboxes are hooked to Click, which WPF raises on user clicks but not when
			// IsChecked is set from code, so RefreshView's assignments don't reach these handlers.
			checkBoxOmitBOM.Click += CheckBoxOmitBOM_CheckedChanged;
			checkBoxPrettyPrint.Click += checkBoxPrettyPrint_CheckedChanged;
			comboBoxTransactionSets.SelectionChanged += comboBoxTransactionSets_SelectedIndexChanged;

            // The acknowledgement path is an EDI file opened for writing, while the input EDI file
            // and the partner file are only read.
            filePathTextBoxAndButtonControlAck.FileTypes = new FileType[] { FileType.EdiFile };
			filePathTextBoxAndButtonControlAck.FileUsage = FileUsage.Write;

			filePathTextBoxAndButtonControlInputFilePath.FileTypes = new FileType[] { FileType.EdiFile };
			filePathTextBoxAndButtonControlInputFilePath.FileUsage = FileUsage.Read;

			filePathTextBoxAndButtonControlPartner.FileTypes = new FileType[] { FileType.PartnerFile };
			filePathTextBoxAndButtonControlPartner.FileUsage = FileUsage.Read;
        }

        /// <summary>
        /// Typed view of the flow item; it is null when Action does not implement
        /// IFlowItemDataEdiAck.
        /// </summary>
        private IFlowItemDataEdiAck ItemData => Action as IFlowItemDataEdiAck;

		private EdiPartner Partner
		{
			get
			{
				// Loads only when nothing is cached, the item names a partner and its UNC path is
				// non-empty. If the file is missing or loading throws CPException, the cache stays
				// null, so each later access tries again.
				if (_Partner == null && ItemData.Partner != null && !string.IsNullOrEmpty(ItemData.Partner.UncPath))
				{
					try
					{
						if (ItemData.Partner.FileExists())
						{
							_Partner = EdiPartner.Load(ItemData.Partner.UncPath);
						}
					}
					catch (CPException)
					{
					}
				}
				return _Partner;
			}
		}

		protected override void RefreshView()
		{
			_Suspended = true;

			filePathTextBoxAndButtonControlPartner.FilePath = ItemData.Partner;
			filePathTextBoxAndButtonControlInputFilePath.FilePath = ItemData.InputFile;
			filePathTextBoxAndButtonControlAck.FilePath = ItemData.AcknowledgementFilePath;

			// The combo box must be filled before SetTransaction, which can only select among
			// items already present.
			FillAckTransactionSets();
			SetTransaction();

			checkBoxPrettyPrint.IsChecked = ItemData.PrettyPrint;
			checkBoxOmitBOM.IsChecked = ItemData.OmitBOM;

			SetEnabling();

			_Suspended = false;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Selects the item whose TransactionSetId equals the stored id. With no match the current
		/// selection stays, and with several matches the last one wins.
		/// </summary>
		private void SetTransaction()
		{
			foreach(AcknowledgementTransactionSet set in comboBoxTransactionSets.Items) 
			{
				if (set.TransactionSetId == ItemData.AcknowledgementTransactionSet)
				{
					comboBoxTransactionSets.SelectedItem = set;
				}				
			}
		}

		private void SetEnabling()
		{
			// The acknowledgement settings are usable only while a partner file can be loaded.
			groupBoxAckSettings.IsEnabled = Partner != null;
		}

		private void FillAckTransactionSets()
		{
			// Without a partner there is no dialect to ask, so the current items are left as they
			// are.
			if (Partner == null)
				return;

			// The dialect is looked up by the name of the partner's dialect enum value, and its
			// acknowledgement sets depend on the partner's dialect version.
			var dialect = EdiDialectProvider.Create(Partner.EdiDialectType.ToString());

			comboBoxTransactionSets.Items.Clear();

			var transactions = dialect.GetAcknowledgementTransactionSets(Partner.DialectSetting.Version);

			for (var i = 0; i < transactions.Length; i++)
			{
				comboBoxTransactionSets.Items.Add(transactions[i]);
			}

			comboBoxTransactionSets.DisplayMemberPath = "DisplayName";
		}
		#endregion

		#region Event Handlers
			
		private void comboBoxTransactionSets_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			var selectedSet = comboBoxTransactionSets.SelectedItem as AcknowledgementTransactionSet;
			// Clearing the items when the partner changes raises this with no selection; returning
			// here keeps the stored transaction set id.
			if (selectedSet == null)
				return;
			ItemData.AcknowledgementTransactionSet = selectedSet.TransactionSetId;
		}

		private void checkBoxPrettyPrint_CheckedChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			// IsChecked is nullable, and an unset state is stored as false.
			ItemData.PrettyPrint = checkBoxPrettyPrint.IsChecked.GetValueOrDefault();
		}

		private void CheckBoxOmitBOM_CheckedChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			ItemData.OmitBOM = checkBoxOmitBOM.IsChecked.GetValueOrDefault();
		}

		private void filePathTextBoxAndButtonControlPartner_FilePathChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			ItemData.Partner = filePathTextBoxAndButtonControlPartner.FilePath;
			// Dropping the cache makes the Partner getter load the newly chosen file, so the
			// enabling check and the list refill both use it.
			_Partner = null;
			SetEnabling();
			FillAckTransactionSets();
		}

		private void filePathTextBoxAndButtonControlInputFilePath_FilePathChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			ItemData.InputFile = filePathTextBoxAndButtonControlInputFilePath.FilePath;
		}

		private void filePathTextBoxAndButtonControlAck_FilePathChanged(object sender, EventArgs e)
		{
			if (_Suspended)
				return;
			ItemData.AcknowledgementFilePath = filePathTextBoxAndButtonControlAck.FilePath;
		}
		#endregion	

		#region Localization
		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			label2.Content = Localizable.Controls.EdiAckControl_label2_Text;
			labelPartner.Content = Localizable.Controls.EdiAckControl_labelPartner_Text;
			labelInputFile.Content = Localizable.Controls.EdiAckControl_labelInputFile_Text;
			labelAckPath.Content = Localizable.Controls.EdiAckControl_labelAckPath_Text;
			labelAckType.Content = Localizable.Controls.EdiAckControl_labelAckType_Text;
			groupBoxAckSettings.Header = Localizable.Controls.EdiAckControl_groupBoxAckSettings_Text;
			checkBoxPrettyPrint.Content = Localizable.Controls.EdiAckControl_checkBoxPrettyPrint_Text;
		}
		#endregion
	}
}
