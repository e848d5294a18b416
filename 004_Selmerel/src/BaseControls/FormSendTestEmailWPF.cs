/*
 * Shows a dialog for sending a test email with the mail settings given in MailSetup. Assigning
 * MailSetup prefills the from, to, subject and body fields. Send first checks the settings and
 * recipient, then sends on a worker thread and reports the result. Every check and the send itself
 * use a copy of the settings built by GetTestMailSetup, with the sender replaced by the text in
 * the From box.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Rebex.Mail;
using MailSender = Selmerel.Core.MailSender;

namespace Selmerel.BaseControls
{
	/// <summary>
	/// Interaction logic for FormSendTestEmailWPF.xaml
	/// </summary>
	public partial class FormSendTestEmailWPF
	{
		public FormSendTestEmailWPF()
		{
			InitializeComponent();
		}

		#region Properties

		private MailSetup _MailSetup;
		/// <summary>
		/// Assigning null stores it but leaves the fields as they were.
		/// </summary>
		public MailSetup MailSetup 
		{
            get => _MailSetup;
			set
			{
				_MailSetup = value;
				if (value != null)
				{
					textBoxFrom.Text = value.FromAddress;
					textBoxSubject.Text = Localizable.Strings.TestNotificationEmail;
					richTextBoxBody.Document.Blocks.Clear();
					richTextBoxBody.AppendText(Localizable.Strings.ThisIsATestNotificationEmail);
					checkBoxHtml.IsChecked = false;
					// The recipient defaults to the sender, so an unchanged test goes back to the
					// From address.
					textBoxTo.Text = value.FromAddress;
				}
			}
		}

		#endregion
		
		#region Checks
		
		/// <summary>
		/// Checks run in order and stop at the first failure, which is shown to the user. The
		/// settings come first, then a recipient that is not empty or whitespace only.
		/// </summary>
		private bool IsEverythingValid()
		{
			if (!IsMailSetupValid())
				return false;
			if (string.IsNullOrEmpty(textBoxTo.Text) || string.IsNullOrEmpty(textBoxTo.Text.Trim()))
			{
				InfoBoxWPF.Show(Localizable.Messages.PleaseSpecifySenderAddresss.Text);
				return false;
			}

			return true;
		}

		private bool IsMailSetupValid()
		{
			// Verify collects problems into the context, and only the first one is shown.
			var context = new VerificationContext();
			GetTestMailSetup().Verify(context);
			if (context.Messages.Count > 0)
			{
				InfoBoxWPF.Show(context.Messages[0].Message);
				return false;
			}

			return true;
		}

		#endregion

		/// <summary>
		/// Builds a fresh copy on every call, so an edited From address is checked and used without
		/// changing MailSetup.
		/// </summary>
		private MailSetup GetTestMailSetup()
		{
			return new MailSetup(MailSetup)
			  {
			      FromAddress = textBoxFrom.Text,
			  };
		}

		/// <summary>
		/// The button is disabled up front so a second click cannot start another send.
		/// AfterSendMail re-enables it whether validation failed, the send succeeded or the send
		/// failed.
		/// </summary>
		private async void buttonSend_Click(object sender, EventArgs e)
		{
			buttonSend.IsEnabled = false;

			if (IsEverythingValid())
			{
				buttonSend.Content = Localizable.Controls.FormSendTestEmail_buttonSending_Text;
				await SendMail();
			}

			AfterSendMail();
		}

		private void AfterSendMail()
		{
			buttonSend.IsEnabled = true;
			buttonSend.Content = Localizable.Controls.FormSendTestEmail_buttonSend_Text;
		}

		private async Task SendMail()
		{
			var sender = new MailSender(GetTestMailSetup());

			try
			{
				// The TextRange spanning the whole document gives its plain text, and that text is
				// sent as BodyHtml.
				var text = new TextRange(richTextBoxBody.Document.ContentStart, richTextBoxBody.Document.ContentEnd).Text;

				var message = new MailMessage
				{
					From = GetTestMailSetup().FromAddress,
					To = textBoxTo.Text,
					Subject = textBoxSubject.Text,
					BodyHtml = text,
				};

				// Running Send on the thread pool keeps the UI responsive. After the await, the
				// code resumes on the UI thread, so the message boxes and button updates are made
				// there.
				await Task.Run(() => sender.Send(message));

				InfoBoxWPF.Show(Selmerel.Localization.Localizable.Messages.MessageWasSentSuccessfully.Text);
			}
			catch (Exception ex)
			{
				// Errors from building or sending the message are shown here instead of reaching
				// the async void handler.
				InfoBoxWPF.ShowError(ex);
			}
		}

		private void buttonClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			labelTo.Content = Localizable.Controls.FormSendTestEmail_label1_Text;
			labelSubject.Content = Localizable.Controls.FormSendTestEmail_label2_Text;
			labelBody.Content = Localizable.Controls.FormSendTestEmail_label3_Text;
			labelFrom.Content = Localizable.Controls.FormSendTestEmail_label4_Text;
			buttonSend.Content = Localizable.Controls.FormSendTestEmail_buttonSend_Text;
			buttonClose.Content = Localizable.Controls.FormSendTestEmail_buttonClose_Text;
			Title = Localizable.Controls.FormSendTestEmail_Text;
		}
	}
}
