/*
 * Collects the current, new and confirmation passwords in an OK/Cancel dialog and passes the OK
 * click on to the base class only when all three are filled and the new and confirmation entries
 * match. Before the base handler runs, the public ChangePasswordModel is filled with the entered
 * values. Otherwise an error box is shown and the dialog stays open.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	/// <summary>
	/// Interaction logic for FormChangeUserPasswordWpf.xaml
	/// </summary>
	public partial class FormChangeUserPasswordWpf : OKCancelDialogFormWPF
	{
		#region Constructor 

		public FormChangeUserPasswordWpf()
		{
			InitializeComponent();
		}

		#endregion

		#region Fields

		public ChangePasswordModel ChangePasswordModel = new ChangePasswordModel();

		#endregion

		#region Base Class Member Overrides

		protected override void bitmapButtonOK_Click(object sender, EventArgs e)
		{
			if (CheckForEmptyFields())
			{
				InfoBoxWPF.ShowError(Localizable.Messages.PleaseFillAllFieldsToProceed.Text);
				return;
			}


			if (ValidatePasswordFields())
			{
				// Password and ConfirmPassword both take the confirmation box's value, which the
				// match check above has made equal to the new password.
				ChangePasswordModel.ConfirmPassword = ChangePasswordModel.Password = textBoxConfirmPassword.Password;
				ChangePasswordModel.CurrentPassword = textBoxCurrentPassword.Password;
				base.bitmapButtonOK_Click(sender, e);
			}
			else
			{
				var text = Localizable.Messages.PasswordsNewAndConfirmDoNotMatch.Text;
				InfoBoxWPF.ShowError(text);
			}
		}

		private bool ValidatePasswordFields()
		{
			var thereIsMatch = string.Equals(textBoxNewPassword.Password, textBoxConfirmPassword.Password);
			return thereIsMatch;
		}

		private bool CheckForEmptyFields()
		{
			// Whitespace-only entries count as empty, so a box holding only spaces also blocks the
			// OK click.
			return string.IsNullOrWhiteSpace(textBoxCurrentPassword.Password) ||
							string.IsNullOrWhiteSpace(textBoxNewPassword.Password) ||
							string.IsNullOrWhiteSpace(textBoxConfirmPassword.Password);
		}
		#endregion
	}
}
