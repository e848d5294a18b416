/*
 * Holds the state of one client session: service references assigned from outside, plus a few
 * values computed or persisted on demand. The resource catalog context, Git connection info and
 * session GUID are produced lazily on first read, and some reads consult JaldaLinContext's static
 * flags. Git connection info and the auto-lineage flag live in user defaults, so their values
 * depend on what that store held when they were first read or written.
 */
using System;
using System.Configuration;
using Selmerel.MultitenantLandlordService;
using Selmerel.Transfer.AiAgent;
using IClientContext = Selmerel.Transfer.AiAgent.IClientContext;

namespace Selmerel.Core;

/// <summary>
/// Per-client session state reached through JaldaLinContext.Client.
/// </summary>
public class ClientContext
{
	private string _tenantName;
    

    public ILicenseManager LicenseManager { get; set; }
    public IDbProviderManager DbProviders { get; set; }

    /// <summary>
    /// Outside a cloud deployment the getter always reports "default", whatever was assigned. The
    /// setter still records the value and mirrors it into TenantContext.TenantName, which
    /// JaldaLinContext uses to pick the tenant's host.
    /// </summary>
    public string TenantName
    {
        get
        {
            if (!JaldaLinContext.IsCloudDeployment)
                return "default";

            return _tenantName;
        }

        set
        {
            _tenantName = value;
            TenantContext.TenantName = value;
        }
    }

    public IServerComponentHost EmbeddedHost { get; set; }

    public IBackgroundTaskManager BackgroundTaskManager { get; set; }

    private IFileContext _resourceCatalogContext;

    /// <summary>
    /// Returns null when there is no current server. A full client gets a fresh SimpleFileContext
    /// on every read and never uses the cached field. Other products build a ResourceCatalogContext
    /// for the current user once and reuse it; an assigned value replaces that cache.
    /// </summary>
    public IFileContext ResourceCatalogContext
        {
            get
            {
                if (Servers.Current == null)
                    return null;

                if (JaldaLinContext.IsFullClient)
                    return new SimpleFileContext(null);
                return _resourceCatalogContext ??= new ResourceCatalogContext(UserInfo.CurrentUser.UserName, Servers.Current);
            }
            set => _resourceCatalogContext = value;
        }

    public IClipboardManager ClipboardManager;
    public IProjectController ProjectController;
    public IArchiveCache ArchiveCache { get; set; }
    public IIconManager IconManager { get; set; }        

    public bool EnableTokenRequestLogging { get; set; }


    public bool AllowTenantAdministration { get; set; }

    public IClientContext AiClientContext { get; set; }
    
    /// <summary>
    /// The first read loads from user defaults under GitConnectInfoKey, or creates an empty
    /// instance when nothing is stored there. Assigning writes straight back to that store.
    /// Assigning null stores null and makes the next read load again.
    /// </summary>
    public GitConnectInfo GitConnectInfo
    {
        get
        {
            if (_GitConnectInfo == null)
            {
                LoadGitConnectInfo();
            }
            return _GitConnectInfo;
        }
        set
        {
            _GitConnectInfo = value;
            SaveGitConnectInfo();
        }
    }

    public IDataViewer DataViewer { get; set; }
    public Selmerel.DataContracts.IReportViewer ReportViewer { get; set; }

    public ConnectionEnvironment ConnectionEnvironment { get; set; } = ConnectionEnvironment.Local;


    /// <summary>
    /// The GUID is generated on first read and kept for the lifetime of this object.
    /// </summary>
    public Guid ClientSessionGuid => _ClientSessionGuid ??= Guid.NewGuid();

    
    public IJobStarter JobStarter { get; set; }
    public IAdemClientModelInfoCache AdmClientModelCache { get; set; }


    /// <summary>
    /// The setting is re-read from app settings on every access; a missing or non-boolean entry
    /// parses as false.
    /// </summary>
    public bool UseSelmerelFileBrowser
    {
        get
        {
            bool retfield;
            var setting = ConfigurationManager.AppSettings["UseSelmerelFileBrowser"];
            bool.TryParse(setting, out retfield);
            return retfield;
        }
    }


    private bool _ShowStartPage = true;
    public string StartPageURL { get; set; }
    public string TrialPageURL { get; set; }

    /// <summary>
    /// Returns false while StartPageURL is blank, even if true was assigned, so the stored flag
    /// only matters once a URL exists.
    /// </summary>
    public bool ShowStartPage
    {
        get { return !string.IsNullOrWhiteSpace(StartPageURL) && _ShowStartPage; }
        set { _ShowStartPage = value; }
    }

    public bool ShowWizardAsPopups { get; set; } = true;

    public bool ConnectAgain = true;

    private bool _DontShowAgentBuilderWelcomePage;

    public bool DontShowAgentBuilderWelcomePage
    {
        get => _DontShowAgentBuilderWelcomePage;
        set => _DontShowAgentBuilderWelcomePage = value;
    }


    public bool StartPythonServer { get; set; }

    public string DataTypeExcelFilePath { get; set; }
	/// <summary>
	/// Reads as false until the AUTO_LINEAGE_BUILD default exists. The first assignment creates
	/// that default through DepositDefault, and later assignments overwrite its Value. A stored
	/// text that bool.TryParse rejects reads as false.
	/// </summary>
	public bool AutoBuildLineage
    {
        get
        {
            if (!DoesAutoLineageDefaultExist())
            {
                return false;
            }
            bool.TryParse(UserContext[AUTO_LINEAGE_BUILD].Value, out bool autoBuild);
            return autoBuild;
        }
        set
        {
            if (!DoesAutoLineageDefaultExist())
            {
                UserContext.DepositDefault(AUTO_LINEAGE_BUILD, value.ToString());
            }
            else
            {
                UserContext[AUTO_LINEAGE_BUILD].Value = value.ToString();
            }
        }
    }

    public int MaxPreviewCellDisplayTextLength => JaldaLinContext.Settings.MaxPreviewCellDisplayTextLength;

    

    public IServerApis Servers { get; set; }



    public bool IsActive { get; set; }


    /// <summary>
    /// Both fields start as null-object implementations rather than null. JaldaLinContext's setters
    /// substitute those same types when null is assigned through them.
    /// </summary>
    public IGitController GitController = new GitNullController();
    public UserContext UserContext = new();

    private void SaveGitConnectInfo()
    {
        // This goes through JaldaLinContext.UserContext, which is the shared Client's store, not
        // necessarily this instance's UserContext field. The two are the same only for
        // JaldaLinContext.Client.
        JaldaLinContext.UserContext.SerializeAndDeposit("GitConnectInfoKey", _GitConnectInfo);
    }

    private void LoadGitConnectInfo()
    {
        if (JaldaLinContext.UserContext.ContainsDefault("GitConnectInfoKey"))
        {
            _GitConnectInfo = (GitConnectInfo)JaldaLinContext.UserContext.RetrieveAndDeserialize("GitConnectInfoKey", typeof(GitConnectInfo));
        }
        else
        {
            _GitConnectInfo = new GitConnectInfo();
        }
    }
    #region HELPERS

    private bool DoesAutoLineageDefaultExist()
    {
        return UserContext.IndexOfDefault(AUTO_LINEAGE_BUILD) > -1;
    }

    #endregion

    #region CONSTANTS

    private GitConnectInfo _GitConnectInfo;
    private const string AUTO_LINEAGE_BUILD = "AUTO_LINEAGE_BUILD";

    /// <summary>
    /// Falls back to 50 when nothing is stored under PreviewCountTag or the stored text is not an
    /// integer. The reset after a failed TryParse is needed because TryParse leaves 0 in the out
    /// variable; a stored "abc" would otherwise yield 0.
    /// </summary>
    public int GetPreviewCount()
    {
        int previewCount = 50;
        var buffer = UserContext.Retrieve(_PreviewCountTag);

        if (!string.IsNullOrEmpty(buffer))
        {
            if (!int.TryParse(buffer, out previewCount))
            {
                previewCount = 50;
            }            
        }

        return previewCount;
    }

    #endregion

    private const string _PreviewCountTag = "PreviewCountTag";
    private Guid? _ClientSessionGuid;

    public IFTSProvider FullTextSearchComponent = new NullFullTextSearch();
}
