/*
 * Edits an email data source in a dataflow. RefreshView copies the model's filters, attachment
 * folder, read flags and POP3 options into the controls, and shows either the IMAP or the POP3
 * group boxes depending on the protocol. Each control handler writes its value back to the model
 * only while _ModifiedByRefresh is false, so filling the controls does not echo changes into the
 * model. For IMAP, the folder combo is filled by connecting to the server, either directly or
 * through an OAuth2 connection, and FillComboFolder then selects the stored folder or falls back
 * to Inbox.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Interaction logic for NewEmailEditorWPF.xaml
    /// </summary>
    public partial class NewEmailEditorWPF : BaseDataFlowItemEditorControlWPF
	{
        /// <summary>
        /// Folder name written to the model and selected when the stored folder is not in a
        /// non-empty combo list.
        /// </summary>
        const string Inbox = "Inbox";
        
        /// <summary>
        /// The edited item is the base class's Action cast to the email source type, so an Action
        /// of another type throws InvalidCastException on each access.
        /// </summary>
        DataflowItemDataSourceEmailBase currentInstance => (DataflowItemDataSourceEmailBase)Action;

		#region Constructors
		public NewEmailEditorWPF()
		{
            this.InitializeComponent();
            FilePathTextBoxAndButtonControlDirectory.FilePathGroupBox.Header = Localizable.Controls.NewEmailEditor_filePathTextBoxAndButtonControlDirectory_Text;

        }
		#endregion

		#region Public Properties

		DesignerContext _DesignerContext;

		public override DesignerContext DesignerContext
		{
			get
			{
				return base.DesignerContext;
			}
			set
			{
				base.DesignerContext = value;
				// The designer context goes to the base and also to the attachments path picker.
				FilePathTextBoxAndButtonControlDirectory.FileContextProvider = value;
			}
		}
		#endregion

	

		#region Methods

		/// <summary>
		/// Refresh the view from the model.
		/// </summary>

		protected override void RefreshView()
		{
			// Set before any control is touched, so the change handlers fired by the assignments
			// below leave the model alone.
			_ModifiedByRefresh = true;

			if (currentInstance.Protocol == EmailProtocol.Imap)
			{
				// Only IMAP fetches a folder list, and it opens a server connection on every
				// refresh; connection errors are shown in an error box and the refresh carries on.
				FillFOlders();

				GroupBoxImapSetting.Visibility = Visibility.Visible;
				ComboBoxFolder.Visibility = Visibility.Visible;
				GroupBoxFilters.Visibility = Visibility.Visible;
				GroupBoxPop3.Visibility = Visibility.Collapsed;
			}
			else
			{
				GroupBoxImapSetting.Visibility = Visibility.Collapsed;
				ComboBoxFolder.Visibility = Visibility.Collapsed;
				GroupBoxFilters.Visibility = Visibility.Collapsed;
				GroupBoxPop3.Visibility = Visibility.Visible;
			}

			_ModifiedByRefresh = true;
			// Runs after the list is filled so the stored folder can be matched against its items.
			FillComboFolder();
            TextBoxFromFilter.Text = currentInstance.FromFilter;
            TextBoxSubjectFilter.Text = currentInstance.SubjectFilter;
            TextBoxBodyFilter.Text = currentInstance.Body;
            FilePathTextBoxAndButtonControlDirectory.FilePath = currentInstance.AttachmentsFolderPath;
            CheckBoxMarkEmailAsRead.IsChecked = currentInstance.MarkEmailAsRead;
            CheckBoxReadUnreadOnly.IsChecked = currentInstance.ReadUnreadOnly;
            CheckBoxDownloadAttachments.IsChecked = currentInstance.DownloadAttachments;

            CheckBoxDeletePop3.IsChecked = currentInstance.Pop3DeleteAfterReading;
            EnumComboBoxPop3GetType.CurrentEnumValue = currentInstance.Pop3GetTypeSetting;
            // Cleared at the end so that later user edits reach the model again.
            _ModifiedByRefresh = false;
            _ModifiedByRefresh = false;
		}

		#endregion

		private void textBoxBodyFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
                currentInstance.Body = TextBoxBodyFilter.Text;
            }
		}

		private void textBoxFromFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
                currentInstance.FromFilter = TextBoxFromFilter.Text;
            }
		}

		private void textBoxSubjectFilter_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
                currentInstance.SubjectFilter = TextBoxSubjectFilter.Text;
            }
		}

		private void filePathTextBoxAndButtonControlDirectory_FilePathChanged(object sender, EventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
                currentInstance.AttachmentsFolderPath = FilePathTextBoxAndButtonControlDirectory.FilePath;
            }
		}

		private void EnumComboBoxPop3GetType_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (!_ModifiedByRefresh)
                currentInstance.Pop3GetTypeSetting = (Pop3GetType)EnumComboBoxPop3GetType.CurrentEnumValue;
		}

		private void CheckBoxDeletePop3_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
                currentInstance.Pop3DeleteAfterReading = CheckBoxDeletePop3.IsChecked.GetValueOrDefault();
            }
		}

		private void checkBoxDownloadAttachments_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				currentInstance.DownloadAttachments = CheckBoxDownloadAttachments.IsChecked.GetValueOrDefault();
            }
		}

		private void checkBoxReadUnreadOnly_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				currentInstance.ReadUnreadOnly = CheckBoxReadUnreadOnly.IsChecked.GetValueOrDefault();
            }
		}

		private void checkBoxMarkEmailAsRead_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!_ModifiedByRefresh)
			{
				currentInstance.MarkEmailAsRead = CheckBoxMarkEmailAsRead.IsChecked.GetValueOrDefault();
            }
		}

		private void comboBoxFolder_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// A null selection, such as after the items are cleared, is not written to the model.
			if (!_ModifiedByRefresh && ComboBoxFolder.SelectedItem != null)
			{
				currentInstance.EmailFolder = ComboBoxFolder.SelectedItem.ToString();
            }
		}

		private void FillFOlders()
		{
			try
			{
				// The items are cleared first, so if the server call throws a TransferException
				// the combo stays empty and only the error is shown.
				ComboBoxFolder.Items.Clear();
				foreach (string item in GetFolderList())
				{
					ComboBoxFolder.Items.Add(item);
				}
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
		
		private IEnumerable<string> GetFolderList()
		{
			try
			{
				if (currentInstance.Protocol == EmailProtocol.Imap)
				{
					return GetImapClientFolderList();
				}

				// For POP3, a connection is still opened and disposed, so a connection failure is
				// reported, but null is returned instead of a folder list.
				using (Pop3 pop3 = currentInstance.CreateAndOpenPop3Connection())
				{
					return null;
				}
			}
			catch (Exception ex)
			{
				// Any failure from either protocol path is wrapped in a TransferException that
				// carries the original message, which is the type FillFOlders catches.
				throw new TransferException(string.Format(Localizable.Messages.ErrorObtainingFolderListFromServer_P0.Text, ex.Message), ex);
			}
		}

		private IEnumerable<string> GetImapClientFolderList()
		{
			// Sources using OAuth2 authentication take a separate connection path.
			if (currentInstance.OAuth2AuthenticatorInfo.UseOAuth2Authentication)
			{
				return GetOAuth2ClientFolderList();
			}

			using (Rebex.Net.Imap imap = currentInstance.CreateImapConnection())
			{
				// Folders are listed starting from the empty root name, and only the names of
				// selectable folders are kept.
				return imap.GetFolderList(string.Empty, ImapFolderListMode.Auto, true).Where(item => item.IsSelectable).Select(item => item.Name);
			}
		}

		private IEnumerable<string> GetOAuth2ClientFolderList()
		{
			// The OAuth2 connection is created on a thread-pool task and waited on synchronously,
			// so a failure surfaces as an AggregateException that GetFolderList then wraps.
			var imapOAuth2Task = Task.Run(() => currentInstance.CreateImapOAuth2Connection());
			imapOAuth2Task.Wait();

			using (Rebex.Net.Imap imap = imapOAuth2Task.Result)
			{
				// Unlike the plain IMAP path, this path does not filter folders by IsSelectable.
				return imap.GetFolderList(string.Empty, ImapFolderListMode.Auto, true).Select(item => item.Name);
			}
		}

		/// <summary>
		/// If the stored folder is absent from a non-empty list, the model itself is overwritten
		/// with Inbox, so opening the editor can change the saved setting.
		/// </summary>
		private void FillComboFolder()
		{
			// Example: a stored folder "Archive" with a list of Inbox and Sent selects Inbox and
			// rewrites the model, while an empty list selects nothing and leaves the model
			// unchanged.
			if (ComboBoxFolder.Items.Contains(currentInstance.EmailFolder))
                ComboBoxFolder.SelectedItem = currentInstance.EmailFolder;
			else if (ComboBoxFolder.Items.Count > 0)
                ComboBoxFolder.SelectedItem = currentInstance.EmailFolder = Inbox;
		}
	}
}
