/*
 * A job-start control adds a "Run in Pushdown Mode" checkbox, whose group is shown only when the
 * current license package licenses the "Pushdown" item. RefreshView copies IsPushdown from the job
 * action into the checkbox while _Suspended is set. User edits then flow back through
 * CheckedChanged to the job action. If the job action is not a
 * WorkflowItemDataStartDataflowJobBase, the checkbox is disabled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.TransferControls
{
    public class StartDataFlowJob : StartJobControl
    {
        private IContainer components;
        private GroupBox groupBoxDataflowProperties;
        private CheckBox checkBoxPushdown;

        public bool IsPushdown { get; set; }

        public StartDataFlowJob()
        {
            InitializeComponent();
            // Limits the file picker to mapping files.
            filePathWithButtonFileLocation.FileTypes = FileTypes.Mapping;
            checkBoxPushdown.CheckedChanged += CheckBoxPushdown_CheckedChanged;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (JaldaLinContext.LicenseManager.CurrentPackage.IsItemLicensed("Pushdown"))
            {
                groupBoxDataflowProperties.Visible = true;
            }
            else
            {
                groupBoxDataflowProperties.Visible = false;
            }
        }
        private void CheckBoxPushdown_CheckedChanged(object sender, EventArgs e)
        {
            // Skips changes raised by RefreshView assigning Checked, so a value just read is not
            // written back.
            if (_Suspended) return;

            if (JobAction is WorkflowItemDataStartDataflowJobBase jobActionObject)
            {
                jobActionObject.IsPushdown = checkBoxPushdown.Checked;
            }
            else
            {
                // Other job action types have no IsPushdown to edit.
                checkBoxPushdown.Enabled = false;
            }
        }
        protected override void RefreshView()
        {
            base.RefreshView();
            // Set first because assigning Checked below raises CheckedChanged.
            _Suspended = true;

            if (JobAction is WorkflowItemDataStartDataflowJobBase jobActionObject)
            {
                checkBoxPushdown.Checked = jobActionObject.IsPushdown;
            }
            else
            {
                checkBoxPushdown.Enabled = false;
            }

            _Suspended = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBoxDataflowProperties = new GroupBox();
            checkBoxPushdown = new CheckBox();
            groupBoxDataflowProperties.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxDataflowProperties
            // 
            groupBoxDataflowProperties.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxDataflowProperties.BackColor = SystemColors.Window;
            groupBoxDataflowProperties.Controls.Add(checkBoxPushdown);
            groupBoxDataflowProperties.Location = new Point(4, 101);
            groupBoxDataflowProperties.Name = "groupBoxDataflowProperties";
            groupBoxDataflowProperties.Padding = new Padding(5, 5, 5, 5);
            groupBoxDataflowProperties.Size = new Size(393, 45);
            groupBoxDataflowProperties.TabIndex = 5;
            groupBoxDataflowProperties.TabStop = false;
            groupBoxDataflowProperties.Text = "Dataflow Properties";
            // 
            // checkBoxPushdown
            // 
            checkBoxPushdown.AutoEllipsis = true;
            checkBoxPushdown.BackColor = SystemColors.Window;
            checkBoxPushdown.Location = new Point(9, 20);
            checkBoxPushdown.Name = "checkBoxPushdown";
            checkBoxPushdown.Size = new Size(169, 21);
            checkBoxPushdown.TabIndex = 0;
            checkBoxPushdown.Text = "Run in Pushdown Mode";
            checkBoxPushdown.UseVisualStyleBackColor = false;
            // 
            // StartDataFlowJob
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBoxDataflowProperties);
            Margin = new Padding(5, 5, 5, 5);
            Name = "StartDataFlowJob";
            Size = new Size(400, 152);
            Controls.SetChildIndex(groupBoxDataflowProperties, 0);
            groupBoxDataflowProperties.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
