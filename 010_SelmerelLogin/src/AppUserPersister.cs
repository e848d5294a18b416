/*
 * Moves AppUser objects between the AppUser table and memory, translating field names, booleans
 * and the Personalizer, which is stored as XML in the persister's XML data field. Before a new
 * user is saved, a check confirms that the login is not already taken. SaveUserContext writes the
 * current session's personalization back to the signed-in user's row.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.Login
{
	[Serializable]
	public class AppUserPersister : ObjectPersister<AppUser>
	{
		/// <summary>
		/// Besides the table name, passes "UserLogin" and "Name" to the base; UserLogon and
		/// SaveUserContext load users by login through this persister. DbInfo always comes from the
		/// CPMetaModel singleton.
		/// </summary>
		public AppUserPersister()
			: base("User", "AppUser", "UserLogin", "Name")
		{
			DbInfo = CPMetaModel.Instance.DbInfo;
		}

		protected override AppUser CreateObject(CPTopObject cpo)
		{
			return new AppUser();
		}

		protected override void FillObjectElements(CPTopObject cpo, AppUser obj, IDbConnection connection)
		{
			// Assigned first and through EncryptedPassword, whose setter decrypts it, so Password
			// is filled before ConfirmPassword copies it below.
			obj.EncryptedPassword = (string)cpo.GetValue("UserPassword");
			obj.UserLogin = (string)cpo.GetValue("UserLogin");
			obj.TimeZone = (string)cpo.GetValue("TimeZone");
			// The cast unboxes, so the column value must arrive as a double.
			obj.UTCOffsetHours = (double)cpo.GetValue("UTCOffset");
			obj.IsActive = GetBoolValue(cpo.GetValue("IsActive"));
			obj.IsLocked = GetBoolValue(cpo.GetValue("IsLocked"));
			obj.Name = (string)cpo.GetValue("Name");
			obj.IsAdministrator = GetBoolValue(cpo.GetValue("IsAdministrator"));
			obj.Language = (string)cpo.GetValue("UserLanguage");
			obj.RoleCd = (string)cpo.GetValue("RoleCd");
			obj.PasswordOnNextLogin = GetBoolValue(cpo.GetValue("IsPasswordChangeRequired"));
			// Mirrors the password into the confirmation so that a loaded user passes Verify's
			// confirmation and match checks unchanged.
			obj.ConfirmPassword = obj.Password;
			try
			{
				string text = (string)cpo.GetValue(XmlDataFieldName);
				// An empty or null XML field keeps the default Personalizer the AppUser was
				// created with.
				if (!string.IsNullOrEmpty(text))
				{
					obj.Personalizer = (Personalizer)XmlConverter.XmlToClassObject(text, typeof(Personalizer));
				}
			}
			catch (CPException ex)
			{
				throw new AppInitException(string.Format("Error while loading personalization information. {0}", ex.GetBaseException().Message), ex);
			}
		}

		protected override void FillCPObjectElements(CPTopObject cpo, AppUser obj, IDbConnection connection)
		{
			cpo.SetValue("UserLogin", obj.UserLogin);
			cpo.SetValue("UserPassword", obj.EncryptedPassword);
			cpo.SetValue("UTCOffset", obj.UTCOffsetHours);
			cpo.SetValue("TimeZone", obj.TimeZone);
			cpo.SetValue("IsActive", GetBitValue(obj.IsActive));
			cpo.SetValue("IsLocked", GetBitValue(obj.IsLocked));
			cpo.SetValue("IsAdministrator", GetBitValue(obj.IsAdministrator));
			// The administrator flag is written to two columns, IsAdministrator and IsAdminUser,
			// with the same 0 or 1 value.
			cpo.SetValue("IsAdminUser", GetBitValue(obj.IsAdministrator));
			cpo.SetValue("Name", obj.Name);
			cpo.SetValue("UserLanguage", obj.Language);
			cpo.SetValue("RoleCd", obj.RoleCd);
			cpo.SetValue("IsPasswordChangeRequired", GetBitValue(obj.PasswordOnNextLogin));
			try
			{
				string value = XmlConverter.ClassObjectToXml(obj.Personalizer);
				cpo.SetValue(XmlDataFieldName, value);
			}
			catch (CPException ex)
			{
				throw new AppInitException(string.Format("Error while saving personalization information. {0}", ex.GetBaseException().Message), ex);
			}
		}

		/// <summary>
		/// Null gives false; anything else goes through Convert.ChangeType, so 1 or "True" gives
		/// true and 0 gives false.
		/// </summary>
		private bool GetBoolValue(object value)
		{
			return value != null && (bool)Convert.ChangeType(value, typeof(bool));
		}

		private int GetBitValue(bool value)
		{
			if (!value)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Opens its own connection, reloads the signed-in user by login, replaces only the
		/// Personalizer and saves, so every other field comes from the database and not from the
		/// session. Database and persistence errors become AppInitException with a localized
		/// message.
		/// </summary>
		public void SaveUserContext()
		{
			try
			{
				using (IDbConnection connection = CPMetaModel.Instance.CreateConnection())
				{
					CPMetaModel.Instance.DataProvider.OpenConnection(connection);
					AppUser obj = Load(JaldaLinContext.UserContext.UserLogin, connection);
					obj.Personalizer = JaldaLinContext.UserContext.Personalizer;
					Save(obj, connection);
				}
			}
			catch (System.Data.Common.DbException ex)
			{
				throw new AppInitException(string.Format(Localizable.Messages.ErrorSavingUserPersonalizationInfo_P0.Text, ex.Message), ex);
			}
			catch (CPPersistenceException ex2)
			{
				throw new AppInitException(string.Format(Localizable.Messages.ErrorSavingUserPersonalizationInfo_P0.Text, ex2.Message), ex2);
			}
		}

		public void CheckForDuplicateLoginName(AppUser obj, IDbConnection connection, IDbTransaction transaction)
		{
			// Doubling single quotes keeps the login inside the SQL string literal, so O'Neil
			// becomes O''Neil; a null login is searched as an empty string.
			string safeLogin = (obj.UserLogin ?? string.Empty).Replace("'", "''");
			string sqlText = "SELECT UserLogin FROM " + CPObjectName + " WHERE UserLogin = '" + safeLogin + "'";
			object obj2;
			try
			{
				obj2 = CPMetaModel.Instance.DataProvider.ExecuteScalar(sqlText, connection, transaction);
			}
			catch (CPException ex)
			{
				throw new CPObjectPersistenceException(string.Format(Localizable.Messages.DatabaseErrorWhileCheckingUserLoginDuplication_P0.Text, ex.Message), ex);
			}
			// Any non-null, non-empty result means a row with this login already exists, and the
			// save is aborted with a CPObjectPersistenceException.
			if (obj2 != null && !string.IsNullOrEmpty(Convert.ToString(obj2)))
			{
				throw new CPObjectPersistenceException(string.Format(Localizable.Messages.UserLoginNameP0AlreadyExistsInTheDatabase.Text, obj.UserLogin));
			}
		}

		protected override void PerformPreSave(CPTopObject cpo, AppUser obj, IDbConnection connection, IDbTransaction transaction)
		{
			// Only unsaved users, with Id 0 or less, are checked, so updating an existing user
			// never collides with its own row.
			if (obj.Id <= 0)
			{
				CheckForDuplicateLoginName(obj, connection, transaction);
			}
		}
	}
}
