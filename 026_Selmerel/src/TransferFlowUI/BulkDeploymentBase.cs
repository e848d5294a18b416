/*
 * Shared sequence for bulk deployments. The constructor opens a trace session and prepares the
 * verifiers. Start then runs the cluster directory check, the namespace check, flow verification
 * and deployment in that order. Derived classes decide how verification results are reported and
 * how deployment is started.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.TransferControls;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public abstract class BulkDeploymentBase : DeploymentBase
    {
        protected List<string> FlowPaths;
        protected BulkAPIFlowVerifier BulkVerifier;

        private readonly ApiVersionVerifier _ApiVersionVerifier;

        protected BulkDeploymentBase(List<string> flowpaths)
        {
            FlowPaths = flowpaths;
            // Initialize is virtual and runs inside this constructor, before any derived
            // constructor body, so an override cannot rely on fields that the derived constructor
            // sets.
            Initialize();
            BulkVerifier = new BulkAPIFlowVerifier(flowpaths, false);
            _ApiVersionVerifier = new ApiVersionVerifier(this);
        }

        #region deployment methods

        protected virtual void Initialize()
        {
            SetupTraceSession();
        }
        public virtual void Start(List<string> errorNs)
        {
            try
            {
                CheckClusterDirectories();
                // A non-empty namespace error list stops the run once its errors have been traced.
                if (!_ApiVersionVerifier.IsNamespacesValid(errorNs)) return;
                VerifyFlows();
                DeployFlows();
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                AddTrace(
                    string.Format(Messages.DeploymentError
                    .Text,
                    ex.Message),
                    TraceSeverity.Warning);
                return;
            }
        }

        private static void CheckClusterDirectories()
        {
            DeploymentOrchestrator.ThrowIfClusterDirectoryNotExist(JaldaLinContext.Client.Servers.Current.ClusterSettings);
        }

        private void DeployFlows()
        {
            if (BulkVerifier.HasForgedFlow)
                return;

            StartDeployment();
        }

        private void VerifyFlows()
        {
            AddTrace(Strings.VerirfyFlowsForDeployment);
            BulkVerifier.VerifyAPIFlows();
            HandleVerificationResults();
        }

        protected abstract void StartDeployment();

        protected abstract void HandleVerificationResults();
        #endregion
    }
}
