/*
 * Keeps the single process-wide DMOptions read from the application init file and mirrors it into
 * JaldaLinContext. Instance loads on first access, and Refresh reloads and raises
 * OptionsRefreshed. SaveOptions copies current context values back into the options, writes the
 * file with a backup and, by default, reloads and raises the event again. LoadOptions pushes
 * paths, mail setup, login details and tenant settings into the context, and logs the user in from
 * the file when AutoLoginUser is set and nobody is logged in.
 */
using System;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Transfer.UiSupport;

/// <summary>
///     A UI selectable unit of integration
/// </summary>
public class UserOptions
{
    /// <summary>
    /// Serializes Refresh and SaveOptions. C# lock is reentrant on one thread, so SaveOptions
    /// calling RefreshAndRaiseEvent inside its own lock does not block.
    /// </summary>
    private static readonly object _Locker = new();
    private static DMOptions _Instance;

    private UserOptions()
    {
    }

    public static DMOptions Instance
    {
        get
        {
            // The first read loads the file; this check runs outside the lock.
            if (_Instance == null) LoadOptions();

            return _Instance;
        }
    }

    /// <summary>
    /// Stored in the client user context, not in this class.
    /// </summary>
    public static bool NeedsSaving
    {
        get => JaldaLinContext.Client.UserContext.NeedsSaving;
        set => JaldaLinContext.Client.UserContext.NeedsSaving = value;
    }

    public static event EventHandler<EventArgs> OptionsRefreshed;

    private static void RaiseOptionsRefreshedEvent()
    {
        // Instance is passed as the sender.
        OptionsRefreshed?.Invoke(Instance, EventArgs.Empty);
    }

    /// <summary>
    ///     Reloads the options file and raises a static options refreshed event.
    /// </summary>
    private static void RefreshAndRaiseEvent()
    {
        lock (_Locker)
        {
            LoadOptions();
            RaiseOptionsRefreshedEvent();
        }
    }

    public static void Refresh()
    {
        lock (_Locker)
        {
            LoadOptions();
            RaiseOptionsRefreshedEvent();
        }
    }

    private static void LoadOptions()
    {
        try
        {
            var persister = new DMInitFilePersister();
            var initFile = persister.Read(Common.GetApplicationInitFilePath());

            _Instance = initFile.Options;
            
            // A token already in the context is kept; the file's WebAuthentication is used only
            // when the context has none.
            if (string.IsNullOrWhiteSpace(JaldaLinContext.Client?.UserContext?.WebAuthentication?.AccessToken))
                JaldaLinContext.Client.UserContext.WebAuthentication = initFile.Options.WebAuthentication;
            
            JaldaLinContext.Paths.SystemFilePath = initFile.Options.SystemFilePath;
            JaldaLinContext.Client.ShowStartPage = initFile.Options.ShowStartPage;
            JaldaLinContext.Client.DontShowAgentBuilderWelcomePage =
                initFile.Options.DontShowAgentBuilderWelcomePage;
            JaldaLinContext.MailSetup = initFile.Options.NotificationEmailSetup;
            JaldaLinContext.Client.UserContext.UsageId = initFile.Options.UsageId;

            // Admin status stays false when Access is blank, when decryption throws, or when the
            // decrypted text is not a boolean.
            bool adminStatus = false;
            if (!string.IsNullOrWhiteSpace(initFile.Options.Access))
                try
                {
                    bool.TryParse(Encrypt.Decrypt(initFile.Options.Access), out adminStatus);
                }
                catch
                {
                    adminStatus = false;
                }

            JaldaLinContext.Client.UserContext.AutoLogin = initFile.Options.AutoLoginUser;

            // A provider already set in the context wins over the one in the file.
            if (string.IsNullOrEmpty(JaldaLinContext.Client.UserContext.UserAuthenticationProvider))
                JaldaLinContext.Client.UserContext.UserAuthenticationProvider =
                    initFile.Options.UserAuthenticationProvider;

            // Auto-login runs only when no user is logged in. When AutoLoginUser is false, the
            // stored auth token is set to an empty string instead.
            if (!JaldaLinContext.IsUserLoggedIn)
                if (initFile.Options.AutoLoginUser)
                {
                    JaldaLinContext.UserAccess.SaveUserInfoToContext(
                        initFile.Options.AuthToken,
                        initFile.Options.User,
                        initFile.Options.Email,
                        initFile.Options.Organization,
                        adminStatus
                    );
                    
                    UserInfo.CurrentUser = JaldaLinContext.Client.UserContext.ToUserInfo();
                    
                    JaldaLinContext.UserContext.Organization = initFile.Options.Organization;
                    JaldaLinContext.UserContext.IsB2CLocalAccount = initFile.Options.IsB2CLocalAccount;
                    JaldaLinContext.UserContext.B2CPolicyName = initFile.Options.B2CPolicyName;
                }
                else
                {
                    JaldaLinContext.UserAccess.AuthToken = "";
                }

            // LogFilePath serves as the staging directory and, when not blank, also as the temp
            // directory.
            JaldaLinContext.Paths.StagingDirectory = initFile.Options.LogFilePath;
            JaldaLinContext.Client.TenantName = initFile.Options.TenantName;
            JaldaLinContext.Client.ConnectionEnvironment = initFile.Options.ConnectionEnvironment;
            
            // in some environments process would run under the root and have no permission to create temp directory
            // within user's home directory.
            if (!string.IsNullOrWhiteSpace(initFile.Options.LogFilePath))
            {
                TempFileManager.TempDirectory = initFile.Options.LogFilePath;
            }
        }
        catch (CPException)
        {
            // A CPException falls back to fresh default options; other exception types propagate
            // to the caller.
            _Instance = new DMOptions();
        }
    }

    public static void SaveOptions(bool raiseEvent = true)
    {
        lock (_Locker)
        {
            try
            {
                var persister = new DMInitFilePersister();
                var appInitFilePath = Common.GetApplicationInitFilePath();

                // Preferences come from the context's Personalizer; the rest of the file comes
                // from Instance.
                var initFile = new DMInitFile {
                    Preferences = JaldaLinContext.Client.UserContext.Personalizer
                };

                // The admin flag is stored encrypted in Access and is read back with Decrypt in
                // LoadOptions.
                string isAdmin = Encrypt.DoEncrypt(JaldaLinContext.Client.UserContext.IsAdminUser.ToString());

                // Reading Instance here loads the file first if nothing has been loaded yet.
                Instance.TenantName = JaldaLinContext.Client.TenantName;
                Instance.ConnectionEnvironment = JaldaLinContext.Client.ConnectionEnvironment;
                Instance.AuthToken = JaldaLinContext.AuthToken;
                Instance.User = JaldaLinContext.Client.UserContext.Name;
                Instance.Email = JaldaLinContext.Client.UserContext.Email;
                Instance.UsageId = JaldaLinContext.Client.UserContext.UsageId;
                Instance.Access = isAdmin;
                Instance.AutoLoginUser = JaldaLinContext.Client.UserContext.AutoLogin;
                Instance.UserAuthenticationProvider = JaldaLinContext.Client.UserContext.UserAuthenticationProvider;
                Instance.WebAuthentication = JaldaLinContext.Client.UserContext.WebAuthentication;
                Instance.Organization = JaldaLinContext.UserContext.Organization;
                Instance.IsB2CLocalAccount = JaldaLinContext.UserContext.IsB2CLocalAccount ?? false;
                Instance.B2CPolicyName = JaldaLinContext.UserContext.B2CPolicyName;
                Instance.DontShowAgentBuilderWelcomePage =
                    JaldaLinContext.Client.DontShowAgentBuilderWelcomePage;
                
                initFile.Options = Instance;

                persister.SaveWithBackup(initFile);
                // Reloading right after the save applies the written values to the context again
                // and notifies listeners.
                if (raiseEvent) RefreshAndRaiseEvent();

                // Cleared only after a successful save; a CPException is logged and leaves
                // NeedsSaving unchanged.
                NeedsSaving = false;
            }
            catch (CPException ex)
            {
                JaldaLinContext.LogException(new ErrorInfo(ex));
            }
        }
    }
}
