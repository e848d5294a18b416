using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControlsWPF
{
	/// <summary>
	/// Edits the server's notification MailSetup in place: every change is written straight into
	/// the assigned instance, which the settings page saves with the repository properties.
	/// </summary>
	public class MailSetupControlWpf : UserControl
	{
		private readonly TextBox textBoxFrom = new TextBox();
		private readonly TextBox textBoxHost = new TextBox();
		private readonly TextBox textBoxPort = new TextBox();
		private readonly TextBox textBoxUser = new TextBox();
		private readonly PasswordBox textBoxPassword = new PasswordBox();
		private readonly TextBox textBoxTimeout = new TextBox();
		private readonly CheckBox checkBoxSsl = new CheckBox();
		private readonly Button buttonTest = new Button();
		private MailSetup _MailSetup;
		private bool _Suspended;

		public MailSetupControlWpf()
		{
			var grid = new Grid { Margin = new Thickness(5) };
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition());
			AddRow(grid, Localizable.Controls.SendMailControl_labelFrom_Text, textBoxFrom);
			AddRow(grid, Localizable.Controls.ListenerEditor_labelServer_Text, textBoxHost);
			AddRow(grid, Localizable.Controls.WebConnectionControl_labelPort_Text, textBoxPort);
			AddRow(grid, Localizable.Controls.WebConnectionControl_labelLoginName_Text, textBoxUser);
			AddRow(grid, Localizable.Controls.WebConnectionControl_labelPassword_Text, textBoxPassword);
			AddRow(grid, Localizable.Controls.WebConnectionControl_labelTimeout_Text, textBoxTimeout);
			checkBoxSsl.Content = Localizable.Controls.WebConnectionControl_checkBoxForceSsl_Text;
			AddRow(grid, null, checkBoxSsl);
			buttonTest.Content = Localizable.Controls.WebConnectionControl_buttonTestConnection_Text;
			buttonTest.HorizontalAlignment = HorizontalAlignment.Left;
			AddRow(grid, null, buttonTest);
			Content = grid;

			textBoxFrom.TextChanged += (s, e) => Update(m => m.FromAddress = textBoxFrom.Text);
			textBoxHost.TextChanged += (s, e) => Update(m => m.Host = textBoxHost.Text);
			// Text that is not a number leaves the stored port and timeout as they were.
			textBoxPort.TextChanged += (s, e) => Update(m => { if (int.TryParse(textBoxPort.Text, out int port)) m.Port = port; });
			textBoxTimeout.TextChanged += (s, e) => Update(m => { if (int.TryParse(textBoxTimeout.Text, out int timeout)) m.Timeout = timeout; });
			textBoxUser.TextChanged += (s, e) => Update(m => m.UserId = textBoxUser.Text);
			textBoxPassword.PasswordChanged += (s, e) => Update(m => m.Password.Value = textBoxPassword.Password);
			checkBoxSsl.Click += (s, e) => Update(m => m.UseSSL = checkBoxSsl.IsChecked.GetValueOrDefault());
			buttonTest.Click += (s, e) => new FormSendTestEmailWPF { MailSetup = MailSetup }.ShowDialog();
		}

		/// <summary>
		/// Null empties and disables the fields.
		/// </summary>
		public MailSetup MailSetup
		{
			get => _MailSetup;
			set
			{
				_MailSetup = value;
				_Suspended = true;
				textBoxFrom.Text = value?.FromAddress;
				textBoxHost.Text = value?.Host;
				textBoxPort.Text = value?.Port.ToString();
				textBoxUser.Text = value?.UserId;
				textBoxPassword.Password = value?.Password?.Value ?? string.Empty;
				textBoxTimeout.Text = value?.Timeout.ToString();
				checkBoxSsl.IsChecked = value?.UseSSL ?? false;
				IsEnabled = value != null;
				_Suspended = false;
			}
		}

		private void Update(System.Action<MailSetup> change)
		{
			if (_Suspended || _MailSetup == null)
				return;
			if (_MailSetup.Password == null)
				_MailSetup.Password = new EncryptedString();
			change(_MailSetup);
		}

		private static void AddRow(Grid grid, string label, FrameworkElement editor)
		{
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			int row = grid.RowDefinitions.Count - 1;
			if (label != null)
			{
				var text = new TextBlock { Text = label, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 5, 5) };
				Grid.SetRow(text, row);
				grid.Children.Add(text);
			}
			editor.Margin = new Thickness(0, 0, 0, 5);
			Grid.SetRow(editor, row);
			Grid.SetColumn(editor, 1);
			grid.Children.Add(editor);
		}
	}
}
