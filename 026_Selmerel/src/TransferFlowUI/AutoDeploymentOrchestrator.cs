/*
 * Orchestrator used by automatic deployment: it deploys into the Deployment set on it and turns
 * errors into exceptions.
 */
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using System;
using System.Collections.Generic;


namespace Selmerel.TransferFlowUI
{
    public class AutoDeploymentOrchestrator : DeploymentOrchestrator
    {
        public Deployment Deployment { get; set; }
        public string ProjectName { get; set; }

        protected override void HandleDeploymentError(Deployment deployment, Exception ex)
        {
            base.HandleDeploymentError(deployment, ex);
            // After the base handling, every deployment error is raised as a
            // VerificationException.
            throw new Transfer.VerificationException(
                string.Format(Messages.DeploymentError
                .Text,
                ex.Message));
        }

        public void DeployArtifact(List<string> flowToDeploy, bool monitorDeployment = false, bool verify = true)
        {
            try
            {
                DeployArtifact(Deployment, flowToDeploy.ToArray(), monitorDeployment, verify);
            }
            catch (Exception e)
            {
                // Callers get a plain Exception carrying only the message; the original type and
                // stack trace are not kept.
                throw (new Exception(e.Message));
            }
        }
    }
}
