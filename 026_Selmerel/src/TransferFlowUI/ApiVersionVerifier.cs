/*
 * Verifies project namespaces by writing each reported namespace error to the deployment trace as
 * a warning. Each "message,path" entry becomes a localized line with a client-side file path.
 * BulkDeploymentBase calls it before flow verification and stops when it reports failure.
 */
using System;
using System.Collections.Generic;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI
{
    public class ApiVersionVerifier
    {
        private List<string> _ErrorNamespaceMessages;
        private DeploymentBase _BulkDeploymentBase;

        public ApiVersionVerifier(DeploymentBase bulkDeploymentBase)
        {
            _BulkDeploymentBase = bulkDeploymentBase;
        }

        /// <summary>
        /// Returns true only when the list is empty; any entry turns the result to false once it
        /// has been traced.
        /// </summary>
        public bool IsNamespacesValid(List<string> errorNs)
        {
            _ErrorNamespaceMessages = errorNs;
            bool hasErrors = true;

            _BulkDeploymentBase?.AddTrace(Strings.VerifyingProjectNamespaces, TraceSeverity.Normal);
            foreach (var error in _ErrorNamespaceMessages)
            {
                WriteToTrace(error);
                hasErrors = false;
            }

            return hasErrors;
        }

        private void WriteToTrace(string error)
        {
            // Each entry needs at least one comma: the text before it is the message, and the text
            // after it, up to any next comma, is the path.
            var errorMessage = error.Split(",")[0];
            var filePath = error.Split(",")[1];

            var clientFilePath =
                FilePath.ToClientTrace(JaldaLinContext.GetInstance(TenantContext.TenantName), filePath);
            var eMessage = string.Format(Strings.File0HasInvalidNamespace1, clientFilePath, errorMessage);
            _BulkDeploymentBase?.AddTrace(eMessage, TraceSeverity.Warning);
        }
    }
}
