/*
 * Authenticates users against the AppUser table and changes their passwords, loading and saving
 * through AppUserPersister. A logon checks, in order, that the user exists, is not locked, is
 * active and supplied the right password. It records failures and successes on the shared
 * JaldaLinContext.UserContext. Lookup failures surface as LoginException and save failures as
 * AppInitException.
 */
using System;
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;

namespace Selmerel.Login
{
	[Serializable]
	public class UserLogon
	{
		/// <summary>
		/// Opens a connection from dbInfo for one attempt; connection and provider errors become
		/// LoginException without the inner exception, while LoginException from the inner overload
		/// passes through.
		/// </summary>
		public bool AttemptLogon(string userId, string password, DatabaseInfo dbInfo)
		{
			try
			{
				using (IDbConnection connection = dbInfo.CreateAndOpenConnection(-1L))
				{
					return AttemptLogon(userId, password, connection);
				}
			}
			catch (System.Data.Common.DbException ex)
			{
				throw new LoginException(string.Format(Localizable.Messages.ErrorConnectingToRepositoryDatabase_P0.Text, ex.Message));
			}
			catch (DbProviderException ex2)
			{
				throw new LoginException(string.Format(Localizable.Messages.ErrorConnectingToRepositoryDatabase_P0.Text, ex2.Message));
			}
		}

		/// <summary>
		/// A wrong password returns false instead of throwing; locked, inactive or unknown users
		/// throw LoginException.
		/// </summary>
		public bool AttemptLogon(string userId, string password, IDbConnection connection)
		{
			bool flag = false;
			AppUser appUser = LoadUser(userId, connection);
			UserContext instance = JaldaLinContext.UserContext;
			if (appUser.IsLocked)
			{
				throw new LoginException(string.Format(Localizable.Messages.UserIdP0IsLocked_PleaseContactAnAdministrator.Text, userId));
			}
			if (!appUser.IsActive)
			{
				throw new LoginException(string.Format(Localizable.Messages.UserIdP0IsDeactivated_PleaseContactAnAdministrator.Text, userId));
			}
			if (!appUser.IsPasswordValid(password))
			{
				// The counter lives on the shared user context, so it accumulates across calls:
				// with MaxAttempts 3 and locking on, the third wrong password locks the account
				// and saves it.
				instance.PriorAttempts++;
				if (instance.PriorAttempts >= instance.MaxAttempts && instance.LockAfterMaxAttempts)
				{
					appUser.IsLocked = true;
					instance.LogonStatus = LogonStatus.LockedOut;
					SaveUser(appUser, connection);
				}
				return flag;
			}
			flag = true;
			LoginSucceded(appUser, instance);
			// The success is saved so that LastLogin and NumLogins, set in LoginSucceded, reach
			// the database.
			SaveUser(appUser, connection);
			return flag;
		}

		private void LoginSucceded(AppUser appUser, UserContext userContext)
		{
			userContext.UserLogin = appUser.UserLogin;
			// One DateTime.Now value serves as both the session login time and the stored
			// LastLogin.
			userContext.LoginTime = (appUser.LastLogin = DateTime.Now);
			appUser.NumLogins++;
			userContext.LogonStatus = LogonStatus.LoggedIn;
			userContext.Personalizer = appUser.Personalizer;
			userContext.IsAdminUser = appUser.IsAdministrator;
			JaldaLinContext.Client.UserContext = userContext;
		}

		public void ChangePassword(UserContext context, string oldPassword, string newPassword, IDbConnection connection)
		{
			AppUser appUser = LoadUser(context.UserLogin, connection);
			string a = null;
			try
			{
				// An encryption failure on the old password is reported as a wrong old password.
				a = appUser.EncryptPassword(oldPassword);
			}
			catch (CPException)
			{
				throw new LoginException(Localizable.Messages.OldPasswordIsNotCorrect_PleaseTryAgain.Text);
			}
			if (string.Compare(a, appUser.EncryptedPassword) == 0)
			{
				appUser.Password = newPassword;
				// Both are set so that Verify's confirmation and match checks pass, leaving the
				// remaining rules to judge the new password.
				appUser.ConfirmPassword = newPassword;
			}
			else
			{
				throw new LoginException(Localizable.Messages.OldPasswordIsNotCorrect_PleaseTryAgain.Text);
			}
			VerificationContext verificationContext = new VerificationContext();
			appUser.Verify(verificationContext);
			// Only the first message is thrown; Verify adds at most one.
			if (verificationContext.Messages.Count > 0)
			{
				throw new LoginException(verificationContext.Messages[0].Message);
			}
			SaveUser(appUser, connection);
		}

		private AppUser LoadUser(string userId, IDbConnection connection)
		{
			try
			{
				return new AppUserPersister().Load(userId, connection);
			}
			catch (CPObjectNotFoundException)
			{
				// An unknown login gets the same message as a wrong password.
				throw new LoginException(Localizable.Messages.InvalidUserIdOrPassword.Text);
			}
			catch (CPObjectPersistenceException ex2)
			{
				throw new LoginException(ex2.Message, ex2);
			}
		}

		private void SaveUser(AppUser appUser, IDbConnection connection)
		{
			try
			{
				new AppUserPersister().Save(appUser, connection);
			}
			catch (CPObjectPersistenceException ex)
			{
				throw new AppInitException(string.Format(Localizable.Messages.ErrorSavingUserProfile.Text, ex.Message), ex);
			}
		}
	}
}
