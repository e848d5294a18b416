/*
 * Extends the EDI source options page with version and message pickers for the partner tied to the
 * current EdiTransactionOptions. A refresh or a new file path loads the dialect's versions, then
 * the messages for the chosen version, and then reselects the stored message. Choosing a version
 * reloads the messages, and choosing a message copies its ID, repository type and version into the
 * options. Combo boxes are filled under _Refreshing so the selection events raised by rebinding do
 * not overwrite the stored options. User changes set ValueChanged.
 */
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Selmerel.IDE;
    using Selmerel.SchedulerUI;
    using Selmerel.Core;
    using Selmerel.Edi;
    using System.Linq;

    public class EdiDocumentOptionsWithMessageControl : EdiSourceOptionsControl
	{
		private System.Windows.Forms.ComboBox comboBoxVersion;
		private const string DisplayName = "DisplayName";

		public override bool ValueChanged { get; set; }

		protected System.Windows.Forms.ComboBox comboBoxMessage;
		protected System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Label label3;

		public EdiDocumentOptionsWithMessageControl()
		{
			InitializeComponent();

			comboBoxMessage.SelectedIndexChanged += comboBoxMessage_SelectedIndexChanged;
			comboBoxVersion.SelectedIndexChanged += ComboBoxVersion_SelectedIndexChanged;

		}

		/// <summary>
		/// Typed view of CurrentInstance from the base page; the cast throws if the bound object is
		/// not EdiTransactionOptions.
		/// </summary>
		public EdiTransactionOptions EdiTransactionOptions
		{
			get
			{
				if (CurrentInstance != null)
				{
					return (EdiTransactionOptions)CurrentInstance;
				}
				return null;
			}
			set
			{
				CurrentInstance = value;
			}
		}

		protected override void RefreshView()
		{
			base.RefreshView ();

			_Refreshing = true;
			FillVersions();
			FillMessageOptions();
			// FillMessageOptions already reselects the message, but it returns early when there is
			// no partner, so this call still resets the selection in that case.
			SetCurrentMessage();
			_Refreshing = false;
		}

		private void comboBoxMessage_SelectedIndexChanged(object sender, EventArgs e)
        {
			if (_Refreshing) return;

			if (comboBoxMessage.SelectedItem != null)
			{
				var item = comboBoxMessage.SelectedItem as EdiItemInfo;

				// All three keys are copied because SetCurrentMessage matches an item only when
				// ID, repository type and version all agree.
				EdiTransactionOptions.Message = item.ID;
				EdiTransactionOptions.RepositoryType = item.RepositoryType;
				EdiTransactionOptions.MessageVersion = item.Version;
			}

			ValueChanged = true;
		}

		private void ComboBoxVersion_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Refreshing) return;
			
			if (comboBoxVersion.SelectedItem != null)
			{
				var item = comboBoxVersion.SelectedItem as string;
				EdiTransactionOptions.MessageVersion = item;
			}

			// The message list depends on the version, so it is reloaded here, and
			// FillMessageOptions reselects the stored message if the new list contains it.
			FillMessageOptions();
			ValueChanged = true;
		}

		protected override void filePathTextBoxAndButtonControl2_FilePathChanged(object sender, EventArgs e)
        {
			if (_Refreshing) return;

			// The base handler runs first, then both lists and the selection are rebuilt from
			// whatever options it leaves in place.
			base.filePathTextBoxAndButtonControl2_FilePathChanged(sender, e);
			FillVersions();
			FillMessageOptions();
			SetCurrentMessage();

			ValueChanged = true;
		}

		private void FillVersions()
		{
			comboBoxMessage.Enabled = ((EdiDocumentOptions)EdiTransactionOptions).Partner != null;
			if (((EdiDocumentOptions)EdiTransactionOptions).Partner == null)
			{
				return;
			}

			// The flag is saved and restored rather than cleared. A call from RefreshView
			// therefore stays guarded until RefreshView itself finishes, while a call from an
			// event handler returns to unguarded.
			bool savedRefreshing = _Refreshing;
			_Refreshing = true;

			comboBoxVersion.DataSource = null;
			var dialectInfo = EdiPersister.GetDialectInfo(((EdiDocumentOptions)EdiTransactionOptions).Dialect);
			var versions = dialectInfo.Versions;
			comboBoxVersion.DataSource = versions;
			comboBoxVersion.DisplayMember = DisplayName;
			
			SetCurrentVersion();
			_Refreshing = savedRefreshing;
		}

		private void FillMessageOptions()
        {
			comboBoxMessage.Enabled = ((EdiDocumentOptions)EdiTransactionOptions).Partner != null;
			if (((EdiDocumentOptions)EdiTransactionOptions).Partner == null)
			{
				return;
			}

			bool savedRefreshing = _Refreshing;
			_Refreshing = true;
            
			comboBoxMessage.DataSource = null;

			var items = GetMessages(EdiTransactionOptions.MessageVersion, true);
			
			comboBoxMessage.DataSource = items;
			comboBoxMessage.DisplayMember = DisplayName;
			
			SetCurrentMessage();
			_Refreshing = savedRefreshing;
		}

		private List<EdiItemInfo> GetMessages(string version, bool includeCustom)
		{
			// A partner with no custom repository path passes an empty string to EdiPersister
			// instead of null.
			var customRepositoryPath = ((EdiDocumentOptions)EdiTransactionOptions).Partner.CustomRepositoryPath ?? "";
			var messageInfos = new EdiPersister(
				    ((EdiDocumentOptions)EdiTransactionOptions).Partner.EdiDialectType.ToString(),
				    version,
				    customRepositoryPath,
				    true
			    )
				.GetMessageInfos(false).ToList();

			return messageInfos;
		}

		private void FillTransactionCombo(System.Windows.Forms.ComboBox combo, string version, bool includeCustom)
		{
			try
			{
				var customRepositoryPath = ((EdiDocumentOptions)EdiTransactionOptions).Partner.CustomRepositoryPath ?? "";
				EdiPersister ediInfo = new EdiPersister("X12", version, customRepositoryPath, true);

				combo.Items.Clear();

				foreach (EdiItemInfo ii in ediInfo.GetMessageInfos(false))
				{
					// Standard messages are always listed, and any other repository type only when
					// includeCustom is true. For example, includeCustom false with one standard
					// and one custom item adds just the standard name.
					if (ii.RepositoryType == EdiRepositoryType.Standard)
                    {
						combo.Items.Add(ii.DisplayName);
                    }
					else
					{
						if (includeCustom)
                        {
							combo.Items.Add(ii.DisplayName);
                        }
					}
				}

				combo.Sorted = true;

			}
			catch (CPException cpe)
			{
				throw (cpe);
			}

		}

		/// <summary>
		/// Builds one EdiItemInfo per inbound transaction map of the partner;
		/// EdiBuilderOptionsControl overrides it to use the outbound maps instead.
		/// </summary>
		protected virtual List<EdiItemInfo> GetMessagesFromMap()
        {
			var ediOptions = (EdiDocumentOptions)EdiTransactionOptions;

			var items = new List<EdiItemInfo>();
			foreach (TransactionMap map in ediOptions.Partner.DialectSetting.InboundTransactions)
            {
				items.Add(
					new EdiItemInfo()
                    {
						ID = map.GetLocalTxnId(),
						RepositoryType = map.GetLocalEdiRepositoryType(),
						Version = map.LocalTxnVersion,
						Description = map.GetLocalTxnDescription()
					});
            }

			return items;
	}

		private void SetCurrentMessage()
        {
			comboBoxMessage.SelectedIndex = -1;

			if (!string.IsNullOrEmpty(EdiTransactionOptions.Message))
			{
				foreach (EdiItemInfo item in comboBoxMessage.Items)
				{
					// The loop has no break, so if several items match all three keys the last one
					// stays selected. With no match the index stays at -1.
					if (item.ID == EdiTransactionOptions.Message && 
						item.RepositoryType == EdiTransactionOptions.RepositoryType &&
						item.Version == EdiTransactionOptions.MessageVersion)
					{
						comboBoxMessage.SelectedItem = item;
					}
				}
			}

		}

		private void SetCurrentVersion()
		{
			comboBoxVersion.SelectedIndex = -1;

			// Selects the first version string equal to MessageVersion; an empty or unknown
			// version leaves nothing selected.
			if (!string.IsNullOrEmpty(EdiTransactionOptions.MessageVersion))
			{
				foreach (string item in comboBoxVersion.Items)
				{
					if (item == EdiTransactionOptions.MessageVersion)
					{
						comboBoxVersion.SelectedItem = item;
						break;
					}
				}
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.comboBoxMessage = new System.Windows.Forms.ComboBox();
			this.labelMessage = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.comboBoxVersion = new System.Windows.Forms.ComboBox();
			this.panelTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelBody
			// 
			this.panelBody.Location = new System.Drawing.Point(0, 179);
			this.panelBody.Margin = new System.Windows.Forms.Padding(4);
			this.panelBody.Size = new System.Drawing.Size(662, 312);
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.comboBoxVersion);
			this.panelTop.Controls.Add(this.label3);
			this.panelTop.Controls.Add(this.comboBoxMessage);
			this.panelTop.Controls.Add(this.labelMessage);
			this.panelTop.Margin = new System.Windows.Forms.Padding(4);
			this.panelTop.Size = new System.Drawing.Size(662, 179);
			this.panelTop.Controls.SetChildIndex(this.label2, 0);
			this.panelTop.Controls.SetChildIndex(this.filePathTextBoxAndButtonControl2, 0);
			this.panelTop.Controls.SetChildIndex(this.label1, 0);
			this.panelTop.Controls.SetChildIndex(this.labelMessage, 0);
			this.panelTop.Controls.SetChildIndex(this.comboBoxMessage, 0);
			this.panelTop.Controls.SetChildIndex(this.label3, 0);
			this.panelTop.Controls.SetChildIndex(this.comboBoxVersion, 0);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 7);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Size = new System.Drawing.Size(89, 14);
			// 
			// filePathTextBoxAndButtonControl2
			// 
			this.filePathTextBoxAndButtonControl2.Location = new System.Drawing.Point(98, 7);
			this.filePathTextBoxAndButtonControl2.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(97, 47);
			this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			// 
			// comboBoxMessage
			// 
			this.comboBoxMessage.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxMessage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMessage.FormattingEnabled = true;
			this.comboBoxMessage.Location = new System.Drawing.Point(98, 110);
			this.comboBoxMessage.Name = "comboBoxMessage";
			this.comboBoxMessage.Size = new System.Drawing.Size(429, 21);
			this.comboBoxMessage.TabIndex = 15;
			// 
			// labelMessage
			// 
			this.labelMessage.AutoEllipsis = true;
			this.labelMessage.BackColor = System.Drawing.SystemColors.Window;
			this.labelMessage.Location = new System.Drawing.Point(3, 113);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(87, 17);
			this.labelMessage.TabIndex = 14;
			this.labelMessage.Text = "Message:";
			// 
			// label3
			// 
			this.label3.AutoEllipsis = true;
			this.label3.BackColor = System.Drawing.SystemColors.Window;
			this.label3.Location = new System.Drawing.Point(3, 83);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(89, 17);
			this.label3.TabIndex = 19;
			this.label3.Text = "Version:";
			// 
			// comboBoxVersion
			// 
			this.comboBoxVersion.BackColor = System.Drawing.SystemColors.Window;
			this.comboBoxVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxVersion.FormattingEnabled = true;
			this.comboBoxVersion.Location = new System.Drawing.Point(98, 83);
			this.comboBoxVersion.Name = "comboBoxVersion";
			this.comboBoxVersion.Size = new System.Drawing.Size(429, 21);
			this.comboBoxVersion.TabIndex = 20;
			// 
			// EdiDocumentOptionsWithMessageControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
			this.Name = "EdiDocumentOptionsWithMessageControl";
			this.Size = new System.Drawing.Size(662, 491);
			this.panelTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Language Support

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			//
			// labelMessage
			//
			this.labelMessage.Text = Localizable.Controls.EdiDocumentOptionsWithMessageControl_labelMessage_Text;
		}

		#endregion
	}
}
