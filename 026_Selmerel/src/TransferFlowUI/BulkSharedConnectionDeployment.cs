/*
 * Specialises the bulk base for shared-connection files. Each path is checked for existence and
 * loaded as a shared action, then verified with the shared-action verifier. A verification error
 * cancels the whole run once, under a static lock. When the parallel phase finishes uncancelled,
 * it builds a deployment record and passes it to DeploymentOrchestrator. It then starts background
 * monitoring.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;


namespace Selmerel.TransferFlowUI;
public class BulkSharedConnectionDeployment : BulkDeploymentSharedConnectionBase
{
    #region Declarations
    private static object ExceptionLock = new object();
    #endregion Declarations

    #region Constructors

    public BulkSharedConnectionDeployment(DescendantsPathsInfo filePathsToDeploy,Deployment deployment, bool isAuthorizationApplied ) : base(filePathsToDeploy, isAuthorizationApplied)
    {
        DeploymentInfo = deployment;
    }

    #endregion Constructors


    protected override void ProcessPath(string key, string path)
    {
        // Stops early once another worker has cancelled, so no more files are loaded after a
        // verification error.
        if (CancelInvoker.IsCancellationRequested)
        {
            return;
        }

        if (!JaldaLinContext.ProjectController.FileExists(path))
        {
            // A missing file is traced as a warning and skipped; it does not cancel the run.
            AddTrace(string.Format(Strings.UnableToLocateSharedConnectionFile, path), TraceSeverity.Warning);
            return;
        }

        Load(key, path, true);
    }

    protected override void CancelDeployment(string path)
    {
        lock (ExceptionLock)
        {
            // Under the lock, only the first failing file writes the error trace and cancels.
            // Later failures see the request and return.
            if (CancelInvoker.IsCancellationRequested)
            {
                return;
            }

            string message = string.Format(Strings.HasErrosOfVerification,
                FilePath.ToClientTrace(JaldaLinContext.GetInstance(TenantContext.TenantName), path));

            AddTrace(message, TraceSeverity.Error);

            CancelInvoker?.Cancel();
        }
    }


    protected override void StartDeployment()
    {
        // The record's name is first derived from DepConfigPath and then overwritten below by the
        // name held in DeploymentInfo.
        Deployment deployment = SetDeploymentInitialInfo(DepConfigPath);
        
        // Passing the existing trace id lets SetDeploymentLogInfo reuse this session when the id
        // is positive, rather than creating a second one.
        deployment.TraceSessionId = TraceId;
        deployment.Name = DeploymentInfo.Name;
        deployment.UserConfigFilePath = DeploymentInfo.UserConfigFilePath;
        
        var deployOrchestrator = new DeploymentOrchestrator();
        deployOrchestrator.DeployArtifact(deployment, new[] { DepConfigPath });
        
        RefreshServerAndDataSourceBrowsers(deployment);
    }

    #region Functions Verify + All Details

    protected void Load(string key, string path, bool verify = true)
    {
        SharedAction sharedAction = new SharedActionPersister().LoadXmlFromFile(path);
        // An unloadable file is skipped without a trace.
        if (sharedAction == null) return;

        if (verify)
        {
            Verify(sharedAction, path, key);
        }
        else
        {
            AddForDeployment(path, key);
        }
    }

    private void Verify(SharedAction sharedAction, string path, string key)
    {
        SharedActionVerifier verifier = new SharedActionVerifier(sharedAction);
        verifier.VerifyFull();
        ProcessVerificationResult(path, key, verifier);
    }

    #endregion Functions Verify + All Details
}
