/*
 * Verifies a deployment configuration and lays out its results in a grid: RunVerify collects
 * messages into a fresh context, BuildGrid picks the visible columns, and FillRow fills the
 * per-message cells.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;


namespace Selmerel.TransferControls
{
    internal class DeploymentConfigPersistableVerfier : Verifier
    {
        private readonly DeploymentConfigPersistable _DeploymentConfigPersistable;

        public DeploymentConfigPersistableVerfier(DeploymentConfigPersistable deploymentConfigPersistable)
        {
            _DeploymentConfigPersistable = deploymentConfigPersistable;
        }

        protected override void BuildGrid(DataGridView view)
        {
            view.Columns["Severity"].Visible = true;
            view.Columns["Index"].Visible = true;
            view.Columns["ItemName"].Visible = true;
            view.Columns["Context"].Visible = true;
            view.Columns["Message"].Visible = true;
        }

        /// <summary>
        /// Only the name, context and message cells are written here; the Severity and Index
        /// columns shown by BuildGrid are not set by this method.
        /// </summary>
        protected override void FillRow(DataGridViewRow row, VerificationMessage message)
        {
            row.Cells["ItemName"].Value = message.Name;
            row.Cells["Context"].Value = message.ContextType;
            row.Cells["Message"].Value = message.Message;
        }

        /// <summary>
        /// A new VerificationContext per run keeps messages from earlier runs out of the result,
        /// and its Messages collection is returned as object for the base class to display.
        /// </summary>
        protected override object RunVerify()
        {
            var verificationContext = new VerificationContext();
            _DeploymentConfigPersistable.Verify(verificationContext);

            return verificationContext.Messages;
        }
    }
}
