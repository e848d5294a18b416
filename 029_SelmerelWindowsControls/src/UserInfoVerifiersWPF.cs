/*
 * Validates text fields of user forms, returning an empty string when the value passes and a
 * localized error message otherwise. The public Verify methods delegate to static helpers. Name
 * and username checks apply a character filter first and then the shared required-and-length rule.
 * Password checks switch between registration rules and update rules.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
	public class UserInfoVerifiersWPF
	{
		public UserInfoVerifiersWPF()
		{
		}
		/// <summary>
		/// Despite its name, this runs only the required and length checks of GetTextFieldError; no
		/// character filter is applied.
		/// </summary>
		public string VerifyNameFieldWithoutSpecialCharacters(TextBox textBox, bool required)
		{
			return GetTextFieldError(textBox, required);
		}

		public string VerifyNameField(TextBox textBox, bool required = true)
		{
			return GetNameFieldError(textBox, required);
		}
		public string VerifyUsernameField(TextBox textBox, bool required = true)
		{
			return GetUsernameFieldError(textBox, required);
		}

		public string VerifyConfirmPasswordField(TextBox password, TextBox confirmPassword, bool update = false)
		{
			// Validates the confirmation box alone, then compares it with the first box ordinally
			// and case-sensitively; the first box itself is not validated here.
			var verify = VerifyPasswordField(confirmPassword, update);
			if (!string.IsNullOrEmpty(verify))
				return verify;
			return !string.Equals(password.Text, confirmPassword.Text) ? Localizable.Messages.PasswordsNotMatched.Text : string.Empty;
		}

		public string VerifyConfirmPasswordField(PasswordBox password, PasswordBox confirmPassword, bool update = false)
		{
			var verify = VerifyPasswordField(confirmPassword, update);
			if (!string.IsNullOrEmpty(verify))
				return verify;
			return !string.Equals(password.Password, confirmPassword.Password) ? Localizable.Messages.PasswordsNotMatched.Text : string.Empty;
		}

		public string VerifyPasswordField(TextBox textBox, bool update)
		{
			return GetPasswordFieldError(textBox, update);
		}

		public string VerifyPasswordField(PasswordBox passwordBox, bool update)
		{
			return GetPasswordFieldError(passwordBox, update);
		}

		private static string GetPasswordFieldError(TextBox textBox, bool update)
		{
			// Registration requires a value. On update a blank value passes, and only a non-blank
			// one must satisfy IsValidPassword.
			if (!update)
				return GetPasswordErrorForRegistration(textBox);
			if (!string.IsNullOrWhiteSpace(textBox.Text) && !textBox.Text.IsValidPassword())
				return Localizable.Messages.InvalidPassword.Text;
			return string.Empty;
		}

		private static string GetPasswordFieldError(PasswordBox passwordBox, bool update)
		{
			if (!update)
				return GetPasswordErrorForRegistration(passwordBox);
			if (!string.IsNullOrWhiteSpace(passwordBox.Password) && !passwordBox.Password.IsValidPassword())
				return Localizable.Messages.InvalidPassword.Text;
			return string.Empty;
		}

		private static string GetPasswordErrorForRegistration(TextBox textBox)
		{
			if (string.IsNullOrWhiteSpace(textBox.Text))
				return Localizable.Messages.RequiredField.Text;

			if (!textBox.Text.IsValidPassword())
				return Localizable.Messages.InvalidPassword.Text;

			return string.Empty;
		}

		private static string GetPasswordErrorForRegistration(PasswordBox passwordBox)
		{
			if (string.IsNullOrWhiteSpace(passwordBox.Password))
				return Localizable.Messages.RequiredField.Text;

			if (!passwordBox.Password.IsValidPassword())
				return Localizable.Messages.InvalidPassword.Text;

			return string.Empty;
		}

		public string VerifyEmailField(TextBox email)
		{
			return GetEmailFieldError(email);
		}
		private static string GetEmailFieldError(TextBox textBox)
		{
			if (string.IsNullOrWhiteSpace(textBox.Text))
				return Localizable.Messages.RequiredField.Text;

			if (!textBox.Text.IsValidEmail())
				return Localizable.Messages.EmailInvalid.Text;

			return string.Empty;
		}

		private static string GetNameFieldError(TextBox textbox, bool isRequired)
		{
			// Any character that is not a Unicode letter or digit, including a space, fails before
			// the required check: "Jo Smith" is rejected while "José" passes. Empty text goes on
			// to GetTextFieldError.
			if (textbox.Text.Any(chars => !char.IsLetterOrDigit(chars)))
				return string.Format(Localizable.Messages.FieldNameInvalid.Text, textbox.Tag, textbox.Text);
			return GetTextFieldError(textbox, isRequired);
		}

		private static string GetUsernameFieldError(TextBox textbox, bool isRequired)
		{
			// Allows letters, digits, '.' and '_', so "john.doe_1" passes and "john-doe" is
			// rejected.
			if (textbox.Text.Any(chars => !char.IsLetterOrDigit(chars) && !IsUsernameSpecialCharacter(chars)))
				return string.Format(Localizable.Messages.UsernameInvalid.Text, textbox.Tag, textbox.Text);
			return GetTextFieldError(textbox, isRequired);
		}

		private static string GetTextFieldError(TextBox textbox, bool isRequired)
		{
			// With isRequired, blank text fails and anything over 50 characters fails. Without it,
			// blank text passes and only non-blank text over 50 characters fails; for example, 51
			// characters gives the message formatted with 50.
			if (string.IsNullOrWhiteSpace(textbox.Text) & isRequired)
				return Localizable.Messages.RequiredField.Text;

			if ((textbox.Text.Length > 50) & isRequired)
				return string.Format(Localizable.Messages.LengthOfFieldShouldBeLessThan.Text, 50);

			if (!isRequired && !string.IsNullOrWhiteSpace(textbox.Text) && textbox.Text.Length > 50)
				return string.Format(Localizable.Messages.LengthOfFieldShouldBeLessThan.Text, 50);

			return string.Empty;
		}

		private static bool IsUsernameSpecialCharacter(char character)
		{
			if (Equals(character, '.') || Equals(character, '_'))
				return true;
			return false;
		}
	}
}
