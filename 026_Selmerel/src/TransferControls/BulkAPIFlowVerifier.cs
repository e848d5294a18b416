/*
 * Checks a set of flow files against the API pre-deployment rules in parallel and stops at the
 * first flow that fails. VerifyAPIFlows runs Verify over the paths, at most three at a time. Each
 * Verify loads one file as a dataflow document and verifies it against the first project
 * configuration JSON found. On errors or an exception, Verify records that flow through
 * SetErrorProperties and cancels the shared token through CancelVerification. Once VerifyAPIFlows
 * returns, HasForgedFlow, ForgedFlowPath and Verifer describe the first failing flow recorded, if
 * any.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class BulkAPIFlowVerifier
    {
        private readonly IEnumerable<string> _Filepaths;
        private readonly CancellationTokenSource _CancelInvoker;
        private readonly bool _ShowErrorInfoBox;
        /// <summary>
        /// Guards cancellation so only the first caller cancels and shows the error message.
        /// </summary>
        private readonly object _ExceptionLock = new();
        /// <summary>
        /// Guards the three result properties so the first failing flow recorded is kept and later
        /// failures are ignored.
        /// </summary>
        private readonly object _ForgedPropertyLock = new();
        public bool HasForgedFlow { get; private set; }
        public string ForgedFlowPath { get; private set; } = string.Empty;
        public RtDataflowVerifier Verifer { get; private set; }
        public BulkAPIFlowVerifier(IEnumerable<string> filepaths, bool showErrorInfoBox)
        {
            _Filepaths = filepaths;
            _ShowErrorInfoBox = showErrorInfoBox;
            _CancelInvoker = new CancellationTokenSource();
        }

        public void VerifyAPIFlows()
        {
            try
            {
                var options = new ParallelOptions
                {
                    MaxDegreeOfParallelism = 3,
                    CancellationToken = _CancelInvoker.Token
                };

                // Cancelling the token stops new iterations from starting; the
                // OperationCanceledException that follows is swallowed below, since a cancelled
                // run is the expected outcome when a flow fails.
                Parallel.ForEach(_Filepaths, options, Verify);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                if (_ShowErrorInfoBox)
                    InfoBoxWPF.ShowError(ex);
            }
        }

        private void Verify(string flowpath)
        {
            try
            {
                // Iterations already scheduled check the token so they skip loading once another
                // flow has failed.
                if (_CancelInvoker.IsCancellationRequested)
                    return;

                var flow = FlowDocument.Load(flowpath, JaldaLinContext.ProjectController?.GetArchive())
                    as RDataflowDocument;

                // Files that do not load as dataflow documents are skipped and count as passing.
                if (flow is null)
                    return;

                var verifier = ApiFlowPreDeploymentVerifier.Verify(flow, GetDefaultConfigPath()?.UncPath);

                HandleVerificationResult(verifier, flowpath);
            }
            catch (Exception)
            {
                // An exception counts as a failure but leaves Verifer null, so HasForgedFlow being
                // true does not mean a verifier is available.
                SetErrorProperties(flowpath, null);
                CancelVerification();
            }
        }

        private void HandleVerificationResult(RtDataflowVerifier verifier, string flowpath)
        {
            // A null verifier or zero errors means the flow passes; warnings alone do not stop the
            // run.
            if (verifier is not null && verifier.Messages.ErrorCount != 0)
            {
                SetErrorProperties(flowpath, verifier);
                CancelVerification();
            }
        }

        private void SetErrorProperties(string flowpath, RtDataflowVerifier verifier)
        {
            lock (_ForgedPropertyLock)
            {
                if (HasForgedFlow)
                    return;

                HasForgedFlow = true;
                ForgedFlowPath = FilePath.ToClientTrace(
                    JaldaLinContext.GetInstance(TenantContext.TenantName),
                    flowpath);

                Verifer = verifier;
            }
        }

        private void CancelVerification()
        {
            lock (_ExceptionLock)
            {
                // ForgedFlowPath is used in the message below, which is why both callers run
                // SetErrorProperties before this method.
                if (_CancelInvoker.IsCancellationRequested)
                    return;

                _CancelInvoker?.Cancel();

                if (_ShowErrorInfoBox)
                {
                    InfoBoxWPF.ShowError(
                        string.Format(Strings.HasErrosOfVerification, ForgedFlowPath));
                }
            }
        }

        private static FilePath GetDefaultConfigPath()
        {
            var pathString = JaldaLinContext.ProjectController?
                .FindFilesForExtension($".{FileType.ConfigurationJson}")?
                .Select(s => s.Path)
                .FirstOrDefault();

            // Returns null when no project is open or no configuration file exists, and Verify
            // then passes a null config path.
            return pathString == null ? null : new FilePath(pathString, true);
        }
    }
}
