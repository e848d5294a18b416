/*
 * Represents an application user account and keeps the login and password in plain and encrypted
 * form side by side. Only the encrypted forms are XML attributes, so serialization stores
 * ciphertext, and their setters rebuild the plain values with Encrypt.Decrypt on deserialization.
 * Setting a plain value re-encrypts it when it is non-empty. Verify checks login, password,
 * confirmation and name in a fixed order and reports only the first failure.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Login
{
	[Serializable]
	public class AppUser : PersistableBase
	{
		private const string STR_NullUserLogin = "NullUserLogin";

		private const string STR_UserLogin = "UserLogin";

		private const string STRNullUserPassword = "NullUserPassword";

		private const string STR_NullConfirmPassword = "NullConfirmPassword";

		private const string STR_PasswordMatch = "PasswordMatch";

		private const string STR_NullUserName = "NullUserName";

		/// <summary>
		/// Starts empty rather than null, so Verify reports a missing confirmation until a caller
		/// sets it; AppUserPersister sets it for loaded users.
		/// </summary>
		private string _ConfirmPassword = string.Empty;

		/// <summary>
		/// A fresh Personalizer by default, so a user with no stored personalization still starts
		/// with one.
		/// </summary>
		private Personalizer _Personalizer = new Personalizer();

		private string _EncryptedPassword;

		private string _EncryptedUserLogin;

		private string _Password;

		private string _UserLogin;

		[XmlAttribute]
		public DateTime FirstLogin;

		[XmlAttribute]
		public bool IsActive;

		[XmlAttribute]
		public bool IsAdministrator;

		[XmlAttribute]
		public bool IsLocked;

		[XmlAttribute]
		public string Language;

		[XmlAttribute]
		public DateTime LastLogin;

		[XmlAttribute]
		public string LicenseKey;

		[XmlAttribute]
		public int LogoffTimeoutMinutes;

		[XmlAttribute]
		public int NumLogins;

		[XmlAttribute]
		public bool PasswordOnNextLogin;

		[XmlAttribute]
		public string RoleCd;

		[XmlAttribute]
		public string TimeZone;

		[XmlAttribute]
		public double UTCOffsetHours;

		[XmlIgnore]
		public string UserLogin
		{
			get
			{
				return _UserLogin;
			}
			// A null or empty value leaves the previous encrypted login in place; only the
			// EncryptedUserLogin setter clears its partner.
			set
			{
				_UserLogin = value;
				if (!string.IsNullOrEmpty(value))
				{
					_EncryptedUserLogin = Encrypt.DoEncrypt(value);
				}
			}
		}

		[XmlAttribute]
		public string EncryptedUserLogin
		{
			get
			{
				return _EncryptedUserLogin;
			}
			// Keeps the plain login in step: a non-empty value is decrypted into it, and an empty
			// or null one sets it to string.Empty.
			set
			{
				_EncryptedUserLogin = value;
				if (!string.IsNullOrEmpty(value))
				{
					_UserLogin = Encrypt.Decrypt(value);
				}
				else
				{
					_UserLogin = string.Empty;
				}
			}
		}

		[XmlIgnore]
		public string Password
		{
			get
			{
				return _Password;
			}
			set
			{
				_Password = value;
				if (!string.IsNullOrEmpty(value))
				{
					_EncryptedPassword = Encrypt.DoEncrypt(value);
				}
			}
		}

		[XmlAttribute]
		public string EncryptedPassword
		{
			get
			{
				return _EncryptedPassword;
			}
			// AppUserPersister assigns this from the stored column, so this setter is how a loaded
			// user gets its plain Password.
			set
			{
				_EncryptedPassword = value;
				if (!string.IsNullOrEmpty(value))
				{
					_Password = Encrypt.Decrypt(value);
				}
				else
				{
					_Password = string.Empty;
				}
			}
		}

		[XmlIgnore]
		public string ConfirmPassword
		{
			get
			{
				return _ConfirmPassword;
			}
			set
			{
				_ConfirmPassword = value;
			}
		}

		[XmlIgnore]
		public Personalizer Personalizer
		{
			get
			{
				return _Personalizer;
			}
			set
			{
				_Personalizer = value;
			}
		}

		/// <summary>
		/// Encrypts the candidate and compares the result ordinally with the stored ciphertext, so
		/// a match needs identical encrypted text; a CPException during encryption counts as a
		/// wrong password instead of propagating.
		/// </summary>
		internal bool IsPasswordValid(string password)
		{
			string text;
			try
			{
				text = EncryptPassword(password);
			}
			catch (CPException)
			{
				return false;
			}
	        return string.CompareOrdinal(text, EncryptedPassword) == 0;
		}

		public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
		{
			if (string.IsNullOrEmpty(_UserLogin))
			{
				context.Messages.Add(new VerificationError(Localizable.Messages.UserLoginNeedsToBeDefined.Text, "NullUserLogin"));
				return;
			}
			// Only the trimmed length counts: " bob " counts as 3 characters, while a 21-character
			// login fails.
			if (_UserLogin.Trim().Length > 20)
			{
				context.Messages.Add(new VerificationError(Localizable.Messages.UserLoginExceedsTheMaximumLength20.Text, "UserLogin"));
				return;
			}
			if (string.IsNullOrEmpty(_Password))
			{
				context.Messages.Add(new VerificationError(Localizable.Messages.PasswordNeedsToBeDefined.Text, "NullUserPassword"));
				return;
			}
			if (string.IsNullOrEmpty(_ConfirmPassword))
			{
				context.Messages.Add(new VerificationError(Localizable.Messages.ConfirmPasswordNeedsToBeDefined.Text, "NullConfirmPassword"));
				return;
			}
			// A trimmed length of 4 or less fails, so "abcd" is rejected and "abcde" passes.
			if (_Password.Trim().Length < 5)
			{
				context.Messages.Add(new VerificationError(Localizable.Messages.PasswordShouldBeAtleast6CharactersLong.Text, "NullUserPassword"));
				return;
			}
			// The comparison is ordinal, so case matters and no culture rules apply; the name is
			// checked only once the passwords match.
			if (string.CompareOrdinal(_ConfirmPassword, _Password) != 0)
			{
				context.Messages.Add(new VerificationError(Localizable.Messages.ThePasswordsYouTypedDoNotMatch_TypeTheNewPasswordInBothTextBoxes.Text, "PasswordMatch"));
			}
			else if (string.IsNullOrEmpty(Name))
			{
				context.Messages.Add(new VerificationError(Localizable.Messages.UserNameNeedsToBeDefined.Text, "NullUserName"));
			}
		}

		public string EncryptPassword(string oldPassword)
		{
			return Encrypt.DoEncrypt(oldPassword);
		}
	}
}
