using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.Versioning;
using Selmerel.WindowsControls;
using static Selmerel.Localization.Localizable;
using DataGridView = System.Windows.Forms.DataGridView;
using DataGridViewColumn = System.Windows.Forms.DataGridViewColumn;
using DataGridViewRow = System.Windows.Forms.DataGridViewRow;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// Checks one object and shows its messages in the verification pane. Create picks the check
    /// for the object's type; the static RunVerify starts it in the "VerifyOutput" pane.
    /// </summary>
    public abstract class Verifier
    {
        protected VerificationMessagesControlWPF _verificationMessagesControl;

        /// <summary>
        /// Runs the check and returns its messages: a VerificationMessageList, a list of
        /// VerificationMessage or a ProjectVerificationResult.
        /// </summary>
        protected abstract object RunVerify();

        /// <summary>
        /// Starts the check of obj in the verification pane, titled with title; the pane runs it
        /// off the UI thread. isValidationMessage gives the pane the focus.
        /// </summary>
        public static void RunVerify(object obj, string title, string actionName = null, bool isValidationMessage = false,
                                     bool isPushdownVerification = false, ContextType? verificationContext = null,
                                     ProjectItem[] projectItems = null)
        {
            var control = (VerificationMessagesControlWPF)IdeManager.Instance.GetDockableWindowInnerControl(DockWindows.Verify);
            control.SetPanelText(title);
            control.Verify(obj, title, actionName, isPushdownVerification, verificationContext, projectItems);
            IdeManager.Instance.ActivateDockableWindow(DockWindows.Verify, isValidationMessage);
        }

        public static Verifier Create(object obj, string actionName, bool isPushdown, ContextType contextType,
                                      ProjectItem[] projectItems)
        {
            return obj switch
            {
                Project project => new VcProjectVerifier(project, actionName) { ProjectItems = projectItems },
                DataModelMappingDocument mappingDocument => new MappingDocumentVerifier(mappingDocument),
                LLMGenerationDocument llmDocument => new LLMTemplateDocumentVerifier(llmDocument),
                AiFlowDocument aiFlowDocument => new AiFlowVerifier(aiFlowDocument),
                AiToolFlowDocument aiToolDocument => new AiToolFlowDocumentVerifier(aiToolDocument, actionName),
                RDataflowDocument apiFlowDocument => new ApiFlowVerifier(apiFlowDocument, actionName, isPushdown),
                SharedAction sharedAction => new SharedActionVerifier(sharedAction),
                DataflowDocument dataflowDocument => new DataflowDocumentVerifier(dataflowDocument, actionName, isPushdown),
                WorkflowDocumentBase workflowDocument => new WorkflowVerifier(workflowDocument, actionName, null),
                DeploymentConfigPersistable deploymentConfig => new DeploymentConfigPersistableVerfier(deploymentConfig),
                EdiVerificationObject ediObject => new EdiObjectVerifier(ediObject),
                // Data models and the other persistables check themselves; the context type picks
                // the data model's verification mode.
                IVerifiable verifiable => new ObjectVerifier(verifiable, contextType),
                _ => throw new NotSupportedException(obj?.GetType().Name)
            };
        }

        /// <summary>
        /// Runs the check on the calling thread and fills the pane on its dispatcher. A cancelled
        /// token stops the run before it starts and discards its result.
        /// </summary>
        public void Verify(FrameworkElement grid, VerificationMessagesControlWPF control, CancellationToken token)
        {
            _verificationMessagesControl = control;
            token.ThrowIfCancellationRequested();
            var result = RunVerify();
            token.ThrowIfCancellationRequested();

            var messages = GetMessageList(result);
            grid.Dispatcher.Invoke(() =>
            {
                control.SetVerification(messages, result is ProjectVerificationResult);
                BuildGrid();
            });
        }

        /// <summary>
        /// Every check's layout shows the item name, which the pane hides by default.
        /// </summary>
        protected virtual void BuildGrid()
        {
            _verificationMessagesControl.columnItemName.Visibility = Visibility.Visible;
        }

        protected virtual void BuildGrid(DataGridView view)
        {
        }

        protected virtual void FillRow(DataGridViewRow row, VerificationMessage message)
        {
        }

        public virtual void PopulateGrid(DataGridView view, object messages)
        {
            view.Rows.Clear();
            foreach (DataGridViewColumn col in view.Columns)
            {
                col.Visible = false;
            }
            BuildGrid(view);

            foreach (var message in GetMessageList(messages))
            {
                var row = view.Rows[view.Rows.Add()];
                FillStandardItems(row, message);
                FillRow(row, message);
                SetRowColor(row, message);
            }

            if (view.Rows.Count == 0)
            {
                view.Rows[view.Rows.Add()].Cells["Message"].Value = Strings.VerificationSuccessful_NoErrorsFound;
            }
        }

        protected void FillStandardItems(DataGridViewRow row, VerificationMessage message)
        {
            row.Cells["Severity"].Value = message.MessageType.ToString();
            row.Cells["Index"].Value = message.ContextIndex;
            row.Cells["Message"].Value = message.Message;
        }

        protected void SetRowColor(DataGridViewRow row, VerificationMessage message)
        {
            row.DefaultCellStyle.ForeColor = message.MessageType switch
            {
                MessageType.Error => System.Drawing.Color.Red,
                MessageType.Warning => System.Drawing.Color.DarkOrange,
                _ => System.Drawing.Color.Black
            };
        }

        /// <summary>
        /// A project result's messages keep their item names and carry their file in Document.
        /// </summary>
        private static VerificationMessageList GetMessageList(object result)
        {
            switch (result)
            {
                case VerificationMessageList list:
                    return list;
                case ProjectVerificationResult projectResult:
                    var messages = new VerificationMessageList();
                    foreach (var item in projectResult.Items.Values)
                    {
                        if (item.Messages == null) continue;
                        foreach (var message in item.Messages)
                        {
                            message.Document = item.FilePath;
                            messages.Add(message);
                        }
                    }
                    return messages;
                case IEnumerable<VerificationMessage> list:
                    return new VerificationMessageList(list, true);
                default:
                    return new VerificationMessageList();
            }
        }

        private sealed class ObjectVerifier(IVerifiable verifiable, ContextType contextType) : Verifier
        {
            protected override object RunVerify()
            {
                var context = new VerificationContext();
                verifiable.Verify(context, -1, contextType);
                return context.Messages;
            }
        }

        /// <summary>
        /// Batch dataflows, checked by the pushdown verifier for a pushdown check.
        /// </summary>
        private sealed class DataflowDocumentVerifier(DataflowDocument document, string actionName, bool isPushdown) : FlowVerifierBase
        {
            protected override object RunVerify()
            {
                var context = new FlowDocumentContext(document);
                DataflowVerifier verifier = isPushdown ? new PushdownVerifier(context) : new DataflowVerifier(context);
                verifier.Verify(actionName);
                return GetMessages(verifier);
            }
        }

        private sealed class EdiObjectVerifier(EdiVerificationObject ediObject) : Verifier
        {
            protected override object RunVerify()
            {
                var context = new VerificationContext();
                ediObject.Verify(context);
                return context.Messages;
            }
        }
    }
}
