/*
 * Keeps the application's init-file settings: the user's preferences, plus a large set of
 * connection, logging, help and export defaults. The static Save reads the existing init file
 * through DMInitFilePersister when one is present, or starts a new DMInitFile. It replaces only
 * the preferences with the current user's personalizer and writes the whole object back, so stored
 * options survive. Setting DbInfo or ServerResigration on DMOptions sets UserOptions.NeedsSaving.
 * Path getters fall back to temp or context paths when the stored value is empty or unusable.
 */
using System;
using Selmerel.Core;
using Selmerel.Persistence;
using Selmerel.Transfer.Server;
using DataContracts = Selmerel.DataContracts;

namespace Selmerel.Transfer.UiSupport
{
    public class DMInitFile
    {
        private static readonly object _Locker = new object();

        public DMInitFile() {}

        Personalizer _Preferences = new Personalizer();
        public Personalizer Preferences
        {
            get { return _Preferences; }
            set { _Preferences = value; }
        }

        /// <summary>
        /// With no path given, the application's own init-file path is used, so callers normally
        /// pass nothing.
        /// </summary>
        public static void Save(string initFilePath = null)
        {
            if (initFilePath == null)
            {
                //grab the one from our context
                initFilePath = Common.GetApplicationInitFilePath();
            }

            var persister = new DMInitFilePersister();

            DMInitFile initFile;

            // The existing file is loaded first so that Options and any other stored content keep
            // their values; only Preferences is overwritten below.
            if(FilePath.FileExists(initFilePath))
            {
                initFile = persister.Read(initFilePath);
            }
            else
            {
                initFile = new DMInitFile();
            }

            //update the Preferences:
            initFile.Preferences = JaldaLinContext.Client.UserContext.Personalizer;
            // The whole object is written back, including the Options that were just read in.
            persister.Save(initFile, initFilePath);
        }

        DMOptions _Options = new DMOptions();
        public DMOptions Options
        {
            get { return _Options; }
            set { _Options = value; }
        }
    }

    /// <summary>
    /// Field initializers supply the defaults that hold whenever a value is absent from what is
    /// loaded into an instance.
    /// </summary>
    public class DMOptions
    {
        private Guid? _UsageId = null;
        private DatabaseInfo _dbInfo;
        
        public string Access;
        public string AuthToken;
        public bool AutoConnectToServer = true;
        public bool AutoLoginUser = true;
        public string DefaultFieldDelimiter;
        public string DefaultRecordDelimiter;
        public string Email;
        public DataContracts.Organization Organization;
		public string TenantName { get; set; }

		public bool IsB2CLocalAccount;
        public string B2CPolicyName;

        public bool EnableCreatingLegacyFlows;
        public string GenericHelpPage;
        public string HelpUrl;
        public bool InstrumentationOn;
        public string LogFilePath;
        public MailSetup NotificationEmailSetup = new MailSetup();
        public int RecordsToScanForImport = 50000;
        public bool ScanEntireFile;
        public bool SendUsageData = true;
        public bool ShowStartPage = true;
        public bool DontShowAgentBuilderWelcomePage;
        public string SnippetPath;
        public string User;
        public string UserAuthenticationProvider;
        public bool SourceControlAutoConnect = true;
        public WebAuthentication WebAuthentication = new WebAuthentication();

        /// <summary>
        /// Decided once per instance at construction: cloud deployments default to MockOnly, all
        /// others to Full.
        /// </summary>
        public ConnectionEnvironment ConnectionEnvironment { get; set; } = JaldaLinContext.IsCloudDeployment
            ? ConnectionEnvironment.MockOnly
            : ConnectionEnvironment.Full;

        /// <summary>
        /// Field initializers run before this body, so these assignments set the starting log path,
        /// system path and help values for every new instance.
        /// </summary>
        public DMOptions()
        {
            LogFilePath = TempFileManager.GetTempPath();
            SystemFilePath = JaldaLinContext.Paths.SystemFilePath;
            HelpUrl = DefaultHelpUrl;
            GenericHelpPage = DefaultGenericHelpPage;
        }

        public DatabaseInfo DbInfo
        {
            get { return _dbInfo; }
            // Assigning, even the same value, sets UserOptions.NeedsSaving so the options are
            // saved later.
            set
            {
                _dbInfo = value;
                UserOptions.NeedsSaving = true;
            }
        }
        public int ConnectionTimeoutInSeconds = 15;
        public string SqlServerBatchTerminator = "GO";
        public string OracleBatchTerminator = ";";
        public string Db2BatchTerminator = ";";
        public string MSAccessBatchTerminator = ";";
        public string SybaseBatchTerminator = ";";
        public int MaxResultRows = 5000;

        ServerRegistration _serverResigration = new ServerRegistration();
        public ServerRegistration ServerResigration
        {
            get { return _serverResigration; }
            // Marks the options for saving in the same way as DbInfo.
            set
            {
                _serverResigration = value;
                UserOptions.NeedsSaving = true;
            }
        }

        private ServerConnection _serverConnection;
        public ServerConnection ServerConnection
        {
            // Unlike DbInfo and ServerResigration, assigning this does not set
            // UserOptions.NeedsSaving.
            get { return _serverConnection; }
            set { _serverConnection = value; }
        }


        public ServerConnection MultitenantLandlordServerConnection { get; set; }

        public string SystemFilePath { get; set; }

        public Guid UsageId
        {
            // Generated lazily on the first read and kept afterwards, so an instance always
            // reports the same id unless one is assigned.
            get
            {
                if (_UsageId == null) _UsageId = Guid.NewGuid();
                return (Guid)_UsageId;
            }

            set
            {
                _UsageId = value;
            }
        }

        public string GetLogFilePath()
        {
            // Falls back to the temp path when LogFilePath is null, empty or fails
            // Core.Common.IsFilePathValid.
            if(!String.IsNullOrEmpty(LogFilePath) && Core.Common.IsFilePathValid(LogFilePath)) return LogFilePath;

            return TempFileManager.GetTempPath();
        }

        public string GetLogFilePath(string fileName)
        {
            return FilePath.Combine(GetLogFilePath(), fileName);
        }

        public string GetSystemFilePath()
        {
            // Unlike the log path, this fallback checks that the stored directory exists on disk;
            // otherwise it uses the context's system file path.
            var path = !String.IsNullOrEmpty(SystemFilePath) && FilePath.DirectoryExists(SystemFilePath)
                           ? SystemFilePath
                           : JaldaLinContext.Paths.SystemFilePath; ;

            return path;
        }

        public string GetSystemFilePath(string fileName)
        {
            var systemFilePath = GetSystemFilePath();

            return FilePath.Combine(systemFilePath, fileName);
        }

        /// <summary>
        /// The constructor copies this into HelpUrl, so changing it only affects instances created
        /// afterwards.
        /// </summary>
        public static string DefaultHelpUrl = "https://selmerel.zendesk.com";

        public static string DefaultGenericHelpPage = "";
    }

    public class DMInitFilePersister : AppInitFilePersister
	{
		/// <summary>
		/// The base reader deserializes as DMInitFile; the cast returns it typed for Save and other
		/// callers.
		/// </summary>
		public DMInitFile Read(string filePath)
		{
            return (DMInitFile)base.Read(filePath, typeof(DMInitFile));
		}
	}
}
