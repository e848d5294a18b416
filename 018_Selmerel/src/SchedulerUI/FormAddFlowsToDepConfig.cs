/*
 * Lets the user choose which project flows are published as endpoints of a deployment
 * configuration. Setting either Flows or DeploymentConfig calls RefreshView, which does nothing
 * until both are set. It then offers to drop endpoints whose flow is not in Flows, and rebuilds
 * the checked list with flows that already have an endpoint pre-checked. CheckedFlows follows the
 * user's ticks through the ItemCheck handler. On OK, SaveDetails removes endpoints for unchecked
 * flows, verifies every checked flow, and adds endpoints only for newly checked ones; any
 * exception is shown and the dialog stays open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using Selmerel.WindowsControls;

namespace Selmerel.SchedulerUI
{
    public class FormAddFlowsToDepConfig : OKCancelDialogForm
    {
        /// <summary>
        /// True while RefreshView rebuilds the list, so ItemCheck events raised during the rebuild
        /// are ignored; RefreshView records pre-checked flows in CheckedFlows itself.
        /// </summary>
        private bool _ModifiedByRefresh;

        /// <summary>
        /// Relative paths of the flows currently ticked; SaveDetails treats this list as the final
        /// selection.
        /// </summary>
        List<string> CheckedFlows = new List<string>();
        private List<string> _Flows;
        private DeploymentConfigRestApi _DeploymentConfig;

        /// <summary>
        /// Null when there is no ProjectController.
        /// </summary>
        private string CurrentProjectPath => JaldaLinContext.ProjectController?.CurrentProjectPath;

        /// <summary>
        /// Relative flow paths offered in the list, matched exactly against each endpoint's
        /// FlowPath.RelativePath.
        /// </summary>
        public List<string> Flows
        {
            get
            {
                return _Flows;
            }
            set
            {
                _Flows = value;
                RefreshView();
            }
        }

        public DeploymentConfigRestApi DeploymentConfig
        {
            get
            {
                return _DeploymentConfig;
            }
            set
            {
                _DeploymentConfig = value;
                RefreshView();
            }
        }

        public FormAddFlowsToDepConfig()
        {
            InitializeComponent();
            // InitializeComponent turns the custom button on, so it is hidden again here, after
            // that call.
            ShowCustomButton = false;
            // One click toggles the tick instead of first selecting the item.
            checkedListBox1.CheckOnClick = true;
        }

        private void RefreshView()
        {
            if (DeploymentConfig == null || _Flows == null) return;
            _ModifiedByRefresh = true;
            // Runs before the list is built, so the pre-checked states reflect any endpoints just
            // removed.
            CheckAndRemove();
            checkedListBox1.Items.Clear();

            foreach (var item in _Flows)
            {
                // Example: "api/orders.flow" starts ticked only if some endpoint's RelativePath is
                // exactly "api/orders.flow".
                var checkBox = DeploymentConfig.EndpointDetails.Any(d => d.FlowPath.RelativePath == item);
                checkedListBox1.Items.Add(item, checkBox);

                if (checkBox)
                {
                    CheckedFlows.Add(item);
                }
            }

            _ModifiedByRefresh = false;
        }

        private void CheckAndRemove()
        {
            // Asks only when at least one endpoint points at a flow missing from _Flows. If the
            // user answers No, those endpoints stay for now, but SaveDetails later removes every
            // endpoint not in CheckedFlows.
            if (DeploymentConfig.EndpointDetails.Count == 0 ||
                !DeploymentConfig.EndpointDetails.Any(d => !_Flows.Contains(d.FlowPath.RelativePath)))
            {
                return;
            }

            if (InfoBox.ShowYesNo(Localizable.Messages.FlowInConfigNotPartOfProject.Text) == DialogResult.Yes)
            {
                DeploymentConfig.EndpointDetails.RemoveAll(d => !_Flows.Contains(d.FlowPath.RelativePath));
            }
        }

        private void checkedListBox1_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Fires for every check change (mouse or keyboard) before the state is applied.
            if (_ModifiedByRefresh) return;
            var flow = checkedListBox1.Items[e.Index].ToString();
            // A change to Checked always adds the flow; any other new state removes it only if it
            // was checked before.
            if (e.NewValue == CheckState.Checked)
            {
                CheckedFlows.Add(flow);
                return;
            }
            if (e.CurrentValue == CheckState.Checked)
            {
                CheckedFlows.Remove(flow);
            }
        }

        private RDataflowDocument GetDocument(string relativePath)
        {
            // The relative path is resolved against the directory of the current project file.
            var flowPath = FilePath.Combine(FilePath.GetDirectoryName(CurrentProjectPath, true), relativePath);
            // The as-cast yields null when the loaded document is not an RDataflowDocument.
            return JaldaLinContext.ProjectController.GetArchive().LoadFlowDocument(flowPath) as RDataflowDocument;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                SaveDetails();
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(ex);
                // Returning here skips the base OK handler, so the dialog stays open after an
                // error.
                return;
            }
            base.bitmapButtonOK_Click(sender, e);
        }

        private void SaveDetails()
        {
            // Endpoints for unchecked flows are removed first, and this removal has already
            // happened even if the verification below throws.
            DeploymentConfig.EndpointDetails.RemoveAll(d => !CheckedFlows.Contains(d.FlowPath.RelativePath));
            var errorFlows = new List<string>();
            // Every checked flow is verified before anything is added, so one failing flow
            // prevents all additions.
            CheckedFlows.ForEach(path =>
            {
                var flowDocument = GetDocument(path);
                if (FlowHasErrors(flowDocument))
                {
                    errorFlows.Add(flowDocument.Name);
                }
            });

            if (errorFlows.Count > 0)
            {
                // Names of the failing flows are joined with newlines into the message; the OK
                // handler shows it.
                throw new Exception(string.Format(Localizable.Messages.TheFollowingFlowHasVerificationErrorsP0.Text, errorFlows.ToDelimitedPath("\n")));
            }
            foreach (var item in CheckedFlows)
            {
                // Flows that already have an endpoint keep it unchanged; only new flows get
                // endpoints.
                if (DeploymentConfig.EndpointDetails.Any(d => d.FlowPath.RelativePath == item))
                    continue;

                var flow = GetDocument(item);

                // The API name comes from the file name without its extension, passed through
                // MakeValidName.
                var apiName = Common.MakeValidName(FilePath.GetFileNameWithoutExtension(item));
                var description = flow.GetInputItem().Description;
                // Both casts require the flow's input item to be a DataflowItemDataRestOpenApi;
                // any other type throws InvalidCastException, which the OK handler reports.
                var apiPath = RestApiHelper.CreateApiPathWithUrlParameters(((DataflowItemDataRestOpenApi)flow.GetInputItem()).RestParameters);
                var queryParameters = RestApiHelper.CreateQueryString(((DataflowItemDataRestOpenApi)flow.GetInputItem()).RestParameters);

                DeploymentConfig.AddEndpointWithApiPath(item, description, apiName, apiPath, queryParameters);
            }
        }

        protected bool FlowHasErrors(RDataflowDocument doc)
        {
            // Each call uses a fresh context, so errors from one flow never count against another.
            var context = new VerificationContext();
            doc.Verify(context);
            return context.Errors.Count > 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.panelBody.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.groupBox1);
            this.panelBody.Size = new System.Drawing.Size(525, 316);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkedListBox1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(525, 316);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "API Flows";
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(3, 16);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(519, 297);
            this.checkedListBox1.TabIndex = 0;
            this.checkedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBox1_ItemCheck);
            // 
            // FormAddFlowsToDepConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(525, 339);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormAddFlowsToDepConfig";
            this.ShowCancel = true;
            this.ShowCustomButton = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Add API Flows";
            this.panelBody.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
    }
}
