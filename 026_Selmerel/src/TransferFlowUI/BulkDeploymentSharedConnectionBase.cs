/*
 * Collects shared-connection files from a set of paths, verifies them, and gathers their
 * connection details before handing off to a deployment step that subclasses supply. Construction
 * opens a server trace session and its monitor tab. Start then fans the paths out over up to ten
 * parallel workers. Each worker calls the overridable ProcessPath, which is expected to load a
 * file and reach AddForDeployment, directly or through verification. All workers append to one
 * list under a static lock. StartDeployment runs only if no worker cancelled the shared token and
 * nothing threw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI;
public class BulkDeploymentSharedConnectionBase : DeploymentBase
{
    #region Declarations
    
    private readonly bool _IsAuthorizationApplied;  
    private readonly DescendantsPathsInfo _FilePathsToDeploy;
    private static object SharedConnectionDetailLock = new object();
    protected string DepConfigPath;
    private readonly List<ServerSharedConnectionInfo> _SharedConnectionDetails = new List<ServerSharedConnectionInfo>();

    protected readonly CancellationTokenSource CancelInvoker = new CancellationTokenSource();
    protected readonly DeploymentMonitor _monitor = new DeploymentMonitor();

    #endregion Declarations

    protected BulkDeploymentSharedConnectionBase(DescendantsPathsInfo filePathsToDeploy, bool isAuthorizationApplied)
    {
        // Runs before the fields are assigned, so the trace session and its monitor tab exist even
        // if the later work fails.
        Initialize();
        _FilePathsToDeploy = filePathsToDeploy;
        _IsAuthorizationApplied = isAuthorizationApplied;
    }


    protected void Initialize()
    {
        SetupTraceSession();
    }


    public void Start()
    {
        try
        {
            AddTrace(Strings.VerirfyShareConnectionsForDeployment);
            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = 10,
                CancellationToken = CancelInvoker.Token
            };
            // When the token is cancelled, Parallel.ForEach throws OperationCanceledException,
            // which the first catch swallows, so StartDeployment is skipped without a further
            // trace. Worker exceptions come out wrapped in one AggregateException and are written
            // by the second catch.
            System.Threading.Tasks.Parallel.ForEach(_FilePathsToDeploy, parallelOptions, ProcessItems);

             StartDeployment();
        }
        catch (OperationCanceledException) { }
        catch (Exception ex)
        {
            AddTrace(string.Format(Messages.DeploymentError.Text, ex.Message), TraceSeverity.Error);
        }
    }

    /// <summary>
    /// The key is passed unchanged with every path of its list. The paths in one list run one after
    /// another on the same worker.
    /// </summary>
    protected void ProcessItems(KeyValuePair<string, List<string>> item)
    {
        item.Value.ForEach(x => { ProcessPath(item.Key, x); });
    }

    protected virtual void ProcessPath(string key, string x)
    {
    }

    protected void LoadAndVerify(string key, string path, bool verify = true)
    {
        RDataflowDocument rDataflowDocument = new RDataflowPersister().LoadXmlFromFile(path);
        // A file the persister cannot load is skipped silently; it adds no trace and no
        // connection.
        if (rDataflowDocument == null) return;

        if (verify)
        {
            Verify(rDataflowDocument, path, key);
        }
        else
        {
            AddForDeployment(path, key);
        }
    }

    private void Verify(RDataflowDocument document, string path, string key)
    {
        RtDataflowVerifier verifier = new RtDataflowVerifier(
            new FlowDocumentContext(
                document,
                path, 
                null,
                null

            )
            
        );
            

        verifier.VerifyFull();
        ProcessVerificationResult(path, key, verifier);
    }
    
    /// <summary>
    /// An error-level message in any message group triggers CancelDeployment first.
    /// AddForDeployment still runs in both cases.
    /// </summary>
    protected void ProcessVerificationResult(string path, string key, DataflowVerifier verifier)
    {
        if (verifier.Messages.Any(x => x.Value.Any(y => y.MessageType == MessageType.Error)))
        {
            CancelDeployment(path);
        }
        AddForDeployment(path, key);
    }

    protected virtual void CancelDeployment(string path) { }

    protected void AddForDeployment(string path, string key)
    {
        string GetExceptionMessage()
        {
            string withSpaces = " ";
            var errorMessageStr = new[] {
                string.Format(Messages.SharedActionP0NotAConnection.Text, path),
                Messages.OnlyConnectionsCanBeDeployed.Text
            };

            return string.Join(withSpaces, errorMessageStr);
        }

        // The file is reloaded as a shared action. Only item data that can create connection info
        // is accepted; anything else throws with the two localized messages joined by one space,
        // e.g. "<not a connection> <only connections can be deployed>".
        var connector = new SharedActionPersister().LoadXmlFromFile(path).ItemData as ICreatesServerSharedConnectionInfo;

        if (connector == null)
            throw new Exception(GetExceptionMessage());

        #region GET INFO
        ServerSharedConnectionInfo connectionInfo = connector.CreateSharedConnectionInfo(false);
        #endregion


        AddForDeployment(connectionInfo);
    }

    private void AddForDeployment(ServerSharedConnectionInfo serverSharedConnectionInfo)
    {
        // The lock object is static, so it serialises adds across every instance, not only across
        // this instance's parallel workers.
        lock (SharedConnectionDetailLock)
        {
           var deployList =  _SharedConnectionDetails;
            if (deployList == null)
                return;
            deployList.Add(serverSharedConnectionInfo);
        }
    }



    #region Abstract Functions

    protected virtual void StartDeployment() { }

    #endregion Abstract Functions

    protected string GetProjectPath()
    {

        // Throws unless a project controller exists and reports a non-empty current project path.
        if (JaldaLinContext.ProjectController != null && !string.IsNullOrEmpty(JaldaLinContext.ProjectController.CurrentProjectPath))
        {
            return JaldaLinContext.ProjectController.CurrentProjectPath;
        }

        throw new Exception(Strings.ProjectShouldBeOpened);
    }
    
    /// <summary>
    /// Because this is async void, callers continue without waiting. Monitoring failures are shown
    /// as a toast instead of propagating.
    /// </summary>
    protected async void RefreshServerAndDataSourceBrowsers(Deployment deployment)
    {
        try
        {
            await _monitor.MonitorDeploymentInsertion(deployment);
        }
        catch (Exception ex)
        {
            ToastNotification.ShowError(ex);
        }
    }
}
