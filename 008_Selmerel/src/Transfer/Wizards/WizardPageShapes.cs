/*
 * Wizard pages for sequence generator, file system, decision, file transfer, AS2, EDI
 * acknowledgement and cloud file steps. Most pages only name their editor control type for
 * WizardPageFlowBase. The sequence page checks, before leaving, that its numeric text boxes parse
 * and, for database-backed sequences, that a connection opens. The cloud page builds its own
 * control, gives it the item data when the action changes, and writes the control's connection
 * back into the item when moving on.
 */
using System;
using System.Windows.Forms;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.TransferControls;
using Selmerel.WindowsControls.ScheduleUI;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Context Information Properties", Tooltip = "Context Information Properties")]
    public class WizardPageSequenceGenerator : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(SequenceGeneratorControl);
            }
        }
        /// <summary>
        /// The checks depend on the action's SequenceType. Process needs the start value and the
        /// step to parse as long. Persisted needs the batch size and the step to parse, and a
        /// connection to open. Any other type needs only the connection. Parsed values are thrown
        /// away, since this only checks. For example, "10" passes, while "1.5" or an empty box
        /// fails TryParse. The message puts the field's label in place of "{0}".
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if ((editorControl as SequenceGeneratorControl).Action.SequenceType == SequenceType.Process)
                {
                    long value = 0;
                    if (!long.TryParse((((editorControl as SequenceGeneratorControl).sequenceControl) as InMemorySequenceControl).textBoxStartValue.Text, out value))
                    {
                        InfoBox.Show(Selmerel.Localization.Localizable.Messages.FieldAcceptsOnlyNumericValue.Text.Replace("{0}", Selmerel.Localization.Localizable.Messages.StartValue.Text));
                        return false;
                    }

                    long incrementValue = 0;
                    if (!long.TryParse((((editorControl as SequenceGeneratorControl).sequenceControl) as InMemorySequenceControl).textBoxStep.Text, out incrementValue))
                    {
                        InfoBox.Show(Selmerel.Localization.Localizable.Messages.FieldAcceptsOnlyNumericValue.Text.Replace("{0}", Selmerel.Localization.Localizable.Strings.Step));
                        return false;
                    }
                }
                else if ((editorControl as SequenceGeneratorControl).Action.SequenceType == SequenceType.Persisted)
                {
                    long batchSize = 0;
                    if (!long.TryParse(((editorControl as SequenceGeneratorControl).sequenceControl as PersistedSequenceControl).textBoxBatchSize.Text, out batchSize))
                    {
                        InfoBox.Show(Selmerel.Localization.Localizable.Messages.FieldAcceptsOnlyNumericValue.Text.Replace("{0}", Selmerel.Localization.Localizable.Messages.BatchSize.Text));
                        return false;
                    }
                    long incrementValue = 0;
                    if (!long.TryParse(((editorControl as SequenceGeneratorControl).sequenceControl as PersistedSequenceControl).textBoxStep.Text, out incrementValue))
                    {
                        InfoBox.Show(Selmerel.Localization.Localizable.Messages.FieldAcceptsOnlyNumericValue.Text.Replace("{0}", Selmerel.Localization.Localizable.Strings.Step));
                        return false;
                    }
                    try
                    {
                        // The connection is opened and disposed at once, purely as a reachability
                        // test. Any exception is shown with the "connection detail not provided"
                        // text, and the page stays put.
                        using (var connection = ((editorControl as SequenceGeneratorControl).sequenceControl as PersistedSequenceControl).SequenceGenerator.DbInfo.CreateAndOpenConnection())
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoBox.ShowError(ex, Selmerel.Localization.Localizable.Messages.DatabaseConnectionDetailIsNotProvided.Text);
                        return false;
                    }
                }
                else
                {
                    // This branch covers every SequenceType other than Process and Persisted, and
                    // reads sequenceControl as a DbSequenceControl.
                    try
                    {
                        using (var connection = ((editorControl as SequenceGeneratorControl).sequenceControl as DbSequenceControl).SequenceGenerator.DbInfo.CreateAndOpenConnection())
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoBox.ShowError(ex, Selmerel.Localization.Localizable.Messages.DatabaseConnectionDetailIsNotProvided.Text);
                        return false;
                    }
                }

                return true;
            }
        }
    }


    [PageProperties(ImageName = "MapPage", Title = "File System Action Properties", Tooltip = "File System Action Properties")]
    public class WizardPageFileSystemAction : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(FileSystemActionControl);
            }
        }
    }
    
    [PageProperties(ImageName = "MapPage", Title = "Decision Properties", Tooltip = "Decision Properties")]
    public class WizardPageDecision : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(DecisionControl);
            }
        }
    }
        
    [PageProperties(ImageName = "MapPage", Title = "File Transfer Action Properties", Tooltip = "Ftp Action Properties")]
    public class WizardPageFtpAction : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(FtpActionControl);
            }
        }
    }
    
    [PageProperties(ImageName = "MapPage", Title = "As2 Action Properties", Tooltip = "As2 Action Properties")]
    public class WizardPageAs2Action : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(As2ActionControl);
            }
        }
    }
    
    [PageProperties(ImageName = "MapPage", Title = "EDI Acknowledgement Properties", Tooltip = "EDI Acknowledgement Properties")]
    public class WizardPageEdiAck : WizardPageFlowBase
    {
        protected override Type EditorControlType
        {
            get
            {
                return typeof(EdiAckControl);
            }
        }
    }

    [PageProperties(ImageName = "DatabaseConnectionPage", Title = "Cloud Connection", Tooltip = "")]
    public class WizardPageCloudConnectionFile : WizardPageBase
    {
        /// <summary>
        /// Holds a copy of the FTP connection info, made through the FtpConnectInfo copy
        /// constructor when the action is assigned.
        /// </summary>
        private FtpConnectInfo _OriginalInfo;

        private System.ComponentModel.IContainer components = null;

        private CloudConnectionFileControl cloudConnectionFileControl1;

        /// <summary>
        /// A typed view of ItemData; it is null when the item is not a WorkflowItemDataCloudFile.
        /// </summary>
        private WorkflowItemDataCloudFile _ItemData
        {
            get
            {
                return ItemData as WorkflowItemDataCloudFile;
            }
        }

        public WizardPageCloudConnectionFile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When item data exists, the control's Connection is copied into the item's
        /// CloudConnection.WebInfo and moving on is allowed. Without item data the page blocks.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (ItemData != null)
                {
                    _ItemData.CloudConnection.WebInfo = cloudConnectionFileControl1.Connection;
                    return true;
                }
                return false;
            }
        }

        protected override void OnActionChanged()
        {
            if (_ItemData == null)
                return;
            AssignWebInfoToControl(_ItemData.CloudConnection.WebInfo);
        }

        /// <summary>
        /// Only an FtpConnectInfo has any effect; other connection kinds leave the control
        /// unchanged. The control receives the designer context and the whole item data rather than
        /// the connection info itself.
        /// </summary>
        protected void AssignWebInfoToControl(WebConnectInfo webInfo)
        {
            if (webInfo is FtpConnectInfo)
            {
                FtpConnectInfo info = (FtpConnectInfo)webInfo;
                _OriginalInfo = new FtpConnectInfo(info);
                this.cloudConnectionFileControl1.DesignerContext = DesignerContext;
                this.cloudConnectionFileControl1.CloudItemData = _ItemData;
            }
        }

        /// <summary>
        /// The components container is disposed only when it is non-null, before the base disposal.
        /// </summary>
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
            this.cloudConnectionFileControl1 = new CloudConnectionFileControl();
            this.SuspendLayout();
            // 
            // cloudConnectionFileControl1
            // 
            this.cloudConnectionFileControl1.AllowSkinning = true;
            this.cloudConnectionFileControl1.BackColor = System.Drawing.SystemColors.Window;
            this.cloudConnectionFileControl1.CloudItemData = null;
            this.cloudConnectionFileControl1.DesignerContext = null;
            this.cloudConnectionFileControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cloudConnectionFileControl1.Location = new System.Drawing.Point(0, 0);
            this.cloudConnectionFileControl1.Name = "cloudConnectionFileControl1";
            this.cloudConnectionFileControl1.Padding = new System.Windows.Forms.Padding(4);
            this.cloudConnectionFileControl1.Size = new System.Drawing.Size(529, 440);
            this.cloudConnectionFileControl1.TabIndex = 0;
            // 
            // WizardPageCloudConnectionFile
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cloudConnectionFileControl1);
            this.Name = "WizardPageCloudConnectionFile";
            this.Size = new System.Drawing.Size(529, 440);
            this.ResumeLayout(false);

        }
    }
}
