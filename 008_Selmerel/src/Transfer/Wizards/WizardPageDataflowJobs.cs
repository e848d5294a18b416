/*
 * Wizard pages for workflow steps that start other jobs, run SQL files, replace parameters or
 * loop. Most pages derive from WizardPageFlowBase and only report, through EditorControlType,
 * which editor control type the base page works with. The other pages derive from WizardPageBase:
 * each builds its own editor control in InitializeComponent and passes the current ItemData to
 * that control when OnActionChanged runs, or OnSettingChanged for the loop page. The dataflow and
 * workflow start pages also override CanMoveNext, so the wizard cannot move on until the job file
 * path names an existing file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.WindowsControls;
using Selmerel.WindowsControls.ScheduleUI;
using Selmerel.Localization;
using Selmerel.TransferControls;

namespace Selmerel.Transfer.Wizards
{
    /// <summary>
    /// The attribute gives the image name, title and tooltip shown for this page; this page adds a
    /// file-existence check to the editor that the base page supplies.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Start Dataflow Job Properties", Tooltip = "Start Dataflow Job Properties")]
    public class WizardPageStartDataflowjob : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(Selmerel.TransferControls.StartDataFlowJob);
            }
        }

        /// <summary>
        /// Validation gate for leaving the page: the job file path of the item, read as
        /// WorkflowItemDataStartJobBase, must name an existing file. Otherwise the localized
        /// dataflow message is shown and false is returned. The check and the message run on every
        /// read of the property, so each failed attempt shows the message again.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!(ItemData as WorkflowItemDataStartJobBase).JobFilePath.FileExists())
                {
                    InfoBox.ShowValidation(Selmerel.Localization.Localizable.Messages.PleaseSpecifyAValidDataflowFilePath.Text);
                    return false;
                }

                return true;
            }
        }
    }

    /// <summary>
    /// There is no CanMoveNext override here, so whether the wizard can move on depends only on the
    /// base page's rule.
    /// </summary>
    [PageProperties(ImageName = "MapPage", Title = "Start Transfer Job Properties", Tooltip = "Start Transfer Job Properties")]
    public class WizardPageStartTransferjob : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(Selmerel.TransferControls.StartTransferJob);
            }
        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Start Export Job Properties", Tooltip = "Start Export Job Properties")]
    public class WizardPageStartExportJob : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(Selmerel.TransferControls.StartExportJob);
            }
        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Start Workflow Job Properties", Tooltip = "Start Workflow Job Properties")]
    public class WizardPageStartWorkflowjob : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(Selmerel.TransferControls.StartWorkFlowJob);
            }
        }

        /// <summary>
        /// This is the same existence check as on the dataflow start page, but it shows the
        /// workflow-specific message, so the user learns which kind of file is expected.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (!(ItemData as WorkflowItemDataStartJobBase).JobFilePath.FileExists())
                {
                    InfoBox.ShowValidation(Selmerel.Localization.Localizable.Messages.PleaseSpecifyAValidWorkflowFilePath.Text);
                    return false;
                }

                return true;
            }
        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Start Batch Job Properties", Tooltip = "Start Batch Job Properties")]
    public class WizardPageStartBatchjob : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(Selmerel.TransferControls.StartBatchJob);
            }
        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Run Sql File Properties", Tooltip = "Run Sql File Properties")]
    public class WizardPageRunSqlFile : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(Selmerel.TransferControls.RunSqlFileControl);
            }
        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Job path location", Tooltip = "Job path location")]
    public class WizardPageJobDescription : WizardPageBase
    {
        /// <summary>
        /// This is the same StartDataFlowJob control type the dataflow start page edits with, but
        /// this page creates it itself in InitializeComponent and fills the whole page with it.
        /// </summary>
        private StartDataFlowJob editorControl;

        public WizardPageJobDescription()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no item data the method returns early, so the control keeps whatever Action it had
        /// before.
        /// </summary>
        protected override void OnActionChanged()
        {
            IFlowItemData itemData = ItemData;
            if (itemData == null)
                return;
            editorControl.Action = itemData;
        }

        private void InitializeComponent()
        {
            this.editorControl = new Selmerel.TransferControls.StartDataFlowJob();
            this.SuspendLayout();
            // 
            // sortEditorControl
            // 
            this.editorControl.BackColor = System.Drawing.SystemColors.Window;
            this.editorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.editorControl.Location = new System.Drawing.Point(0, 0);
            this.editorControl.Name = "sortEditorControl";
            this.editorControl.Size = new System.Drawing.Size(529, 302);
            this.editorControl.TabIndex = 0;
            // 
            // WizardPageSort
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.editorControl);
            this.Name = "WizardPageSort";
            this.ResumeLayout(false);

        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Parameter Replacement Properties", Tooltip = "Parameter Replacement Properties")]
    public class WizardPageParameterReplacement : WizardPageBase
    {
        /// <summary>
        /// The field is protected rather than private, so derived pages can reach the parameter
        /// editor directly.
        /// </summary>
        protected ParameterInfoReplacementControl editorControl;

        public WizardPageParameterReplacement()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the parameter editor from the flow document that the action refers to. The
        /// document is loaded first. A TransferException or CPException is shown to the user and
        /// ends the method, leaving the editor unchanged; other exception types are not caught
        /// here.
        /// </summary>
        protected override void OnActionChanged()
        {
            var action = ItemData as WorkflowItemDataStartFlowJobBase;
            if (action == null)
                return;

            FlowDocument doc = null;

            try
            {
                doc = action.LoadDocument();
            }
            catch (TransferException ex)
            {
                InfoBox.ShowError(ex);
                return;
            }
            catch (CPException ex)
            {
                InfoBox.ShowError(ex);
                return;
            }

            try
            {
                // The parameter info is refreshed from, then synced with, the freshly loaded
                // document before the editor receives it. A DbProviderException from either step
                // is shown to the user, and the editor keeps its earlier parameter info.
                action.ParameterInfo.RefreshFlowDocument(doc, false);
                action.ParameterInfo.SyncWithDocument(doc);
                editorControl.DocumentParameterInfo = action.ParameterInfo;
            }
            catch (DbProviderException ex)
            {
                InfoBox.ShowError(ex);
                return;
            }
        }

        private void InitializeComponent()
        {
            editorControl = new ParameterInfoReplacementControl();
            SuspendLayout();
            // 
            // sortEditorControl
            // 
            editorControl.BackColor = System.Drawing.SystemColors.Window;
            editorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            editorControl.Location = new System.Drawing.Point(0, 0);
            editorControl.Name = "sortEditorControl";
            editorControl.Size = new System.Drawing.Size(529, 302);
            editorControl.TabIndex = 0;
            // 
            // WizardPageSort
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            Controls.Add(this.editorControl);
            Name = "WizardPageSort";
            ResumeLayout(false);

        }
    }

    [PageProperties(ImageName = "MapPage", Title = "Loop Properties", Tooltip = "Loop Properties")]
    public class WizardPageLoop : WizardPageBase
    {
        private FlowLoopControl loopEditorControl;

        public WizardPageLoop()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The loop page reacts to setting changes instead of action changes. The item must first
        /// pass the DataflowItemDataWithLayout test; it is then handed to the control as
        /// WorkflowItemDataForEach.
        /// </summary>
        protected override void OnSettingChanged()
        {
            DataflowItemDataWithLayout action = ItemData as DataflowItemDataWithLayout;
            if (action == null)
                return;

            loopEditorControl.Action = (WorkflowItemDataForEach)action;
        }

        private void InitializeComponent()
        {
            this.loopEditorControl = new Selmerel.TransferControls.FlowLoopControl();
            this.SuspendLayout();
            // 
            // routerEditorControl
            // 
            this.loopEditorControl.BackColor = System.Drawing.SystemColors.Window;
            this.loopEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loopEditorControl.Location = new System.Drawing.Point(0, 0);
            this.loopEditorControl.Name = "routerEditorControl";
            this.loopEditorControl.Size = new System.Drawing.Size(529, 302);
            this.loopEditorControl.TabIndex = 0;
            // 
            // WizardPageLoop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.loopEditorControl);
            this.Name = "WizardPageLoop";
            this.ResumeLayout(false);

        }
    }
}
