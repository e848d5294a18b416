/*
 * Lets the user pick the SQL script file of a run-SQL action, on top of the shared RunSqlControl
 * base. One file picker carries data both ways. Each FilePathChanged writes a new
 * SharedResourceFilePath into Action, and RefreshView copies the action's UNC path back into the
 * picker unless _Suspended is set. LocalizeStrings then replaces the designer's placeholder
 * captions with localized ones.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    public class RunSqlFileControl : RunSqlControl
    {
        /// <summary>
        /// Container passed to each SplitButton constructor; Dispose releases it only when
        /// disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxFileInfo;
        protected FileTextBoxAndButton fileTextBoxAndButtonSource;
        private SplitButton splitButton;
        private SplitButton splitButton1;
        private SplitButton splitButton2;

        public RunSqlFileControl()
        {
            InitializeComponent();

            this.fileTextBoxAndButtonSource.FilePathChanged += fileTextBoxAndButtonSource_FilePathChanged;
            // InitializeComponent sets FileTypes to Txt, so this assignment must come after it for
            // Sql to stay in effect.
            this.fileTextBoxAndButtonSource.FileTypes = FileTypes.Sql;
        }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        /// <value>The action.</value>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFlowItemDataRunSqlFile Action
        {
            // Returns null when the base action is not an IFlowItemDataRunSqlFile, because the
            // cast uses as.
            get { return base.Action as IFlowItemDataRunSqlFile; }
            set { base.Action = value; }
        }

        /// <summary>
        /// Handles the FilePathChanged event of the fileTextBoxAndButtonSource control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void fileTextBoxAndButtonSource_FilePathChanged(object sender, EventArgs e)
        {
            // Wraps the picker's path in a new SharedResourceFilePath on every change, so the
            // action holds its own object rather than the picker's.
            Action.FilePath = new SharedResourceFilePath(fileTextBoxAndButtonSource.FilePath);
        }

        /// <summary>
        /// Refreshes the view.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();

            // Skips reloading the picker while the view is marked suspended; the base refresh
            // above has still run.
            if (_Suspended) return;

            try
            {
                // Builds a fresh path from the action's UNC form instead of handing the action's
                // FilePath object to the picker.
                var path = new SharedResourceFilePath();
                path.SetPath(Action.FilePath.UncPath, true);

                fileTextBoxAndButtonSource.FilePath = path;
            }
            finally
            {
                // Runs even when SetPath or the assignment throws, leaving _Suspended false either
                // way.
                _Suspended = false;
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Base strings are set first; these three lines replace the designer defaults "SQL
            // File Path", "GeneralDirectory" and "Path".
            this.groupBoxFileInfo.Text = Localizable.Controls.RunSqlFileControl_groupBoxFileInfo_Text;
            this.fileTextBoxAndButtonSource.DirectoryDefaultTag = Localizable.Controls.RunSqlFileControl_fileTextBoxAndButtonSource_DirectoryDefaultTag;
            this.fileTextBoxAndButtonSource.FilePathLabelText = Localizable.Controls.RunSqlFileControl_fileTextBoxAndButtonSource_FilePathLabelText;
        
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control" /> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; <b>false</b> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
                /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            this.groupBoxFileInfo = new System.Windows.Forms.GroupBox();
            this.fileTextBoxAndButtonSource = new Selmerel.WindowsControls.FileTextBoxAndButton();
            this.splitButton = new Selmerel.WindowsControls.SplitButton(this.components);
            this.splitButton1 = new Selmerel.WindowsControls.SplitButton(this.components);
            this.splitButton2 = new Selmerel.WindowsControls.SplitButton(this.components);
            this.panel1.SuspendLayout();
            this.groupBoxFileInfo.SuspendLayout();
            this.fileTextBoxAndButtonSource.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBoxFileInfo);
            this.panel1.Size = new System.Drawing.Size(514, 155);
            this.panel1.Controls.SetChildIndex(this.groupBoxFileInfo, 0);
            // 
            // groupBoxFileInfo
            // 
            this.groupBoxFileInfo.BackColor = System.Drawing.SystemColors.Window;
            this.groupBoxFileInfo.Controls.Add(this.fileTextBoxAndButtonSource);
            this.groupBoxFileInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBoxFileInfo.Location = new System.Drawing.Point(0, 0);
            this.groupBoxFileInfo.Name = "groupBoxFileInfo";
            this.groupBoxFileInfo.Size = new System.Drawing.Size(514, 71);
            this.groupBoxFileInfo.TabIndex = 18;
            this.groupBoxFileInfo.TabStop = false;
            this.groupBoxFileInfo.Text = "SQL File Path";
            // 
            // fileTextBoxAndButtonSource
            // 
            this.fileTextBoxAndButtonSource.AllowFileEdit = true;
            this.fileTextBoxAndButtonSource.AllowSkinning = true;
            this.fileTextBoxAndButtonSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileTextBoxAndButtonSource.ApplyControlFormatting = false;
            this.fileTextBoxAndButtonSource.BackColor = System.Drawing.SystemColors.Window;
            this.fileTextBoxAndButtonSource.Controls.Add(this.splitButton);
            this.fileTextBoxAndButtonSource.Controls.Add(this.splitButton1);
            this.fileTextBoxAndButtonSource.Controls.Add(this.splitButton2);
            this.fileTextBoxAndButtonSource.DesignerContext = null;
            this.fileTextBoxAndButtonSource.DirectoryDefaultTag = "GeneralDirectory";
            this.fileTextBoxAndButtonSource.FileContext = null;
            this.fileTextBoxAndButtonSource.FilePathLabelText = "Path";
            this.fileTextBoxAndButtonSource.FileTypes = Selmerel.Core.FileTypes.Txt;
            this.fileTextBoxAndButtonSource.FileUsage = Selmerel.Core.FileUsage.Undefined;
            this.fileTextBoxAndButtonSource.IsDirectory = false;
            this.fileTextBoxAndButtonSource.Location = new System.Drawing.Point(6, 19);
            this.fileTextBoxAndButtonSource.Name = "fileTextBoxAndButtonSource";
            this.fileTextBoxAndButtonSource.RemoveLeftMargin = false;
            this.fileTextBoxAndButtonSource.Size = new System.Drawing.Size(502, 46);
            this.fileTextBoxAndButtonSource.TabIndex = 20;
            // 
            // splitButton
            // 
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            appearance7.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            this.splitButton.AllowSkinning = true;
            this.splitButton.ApplyControlFormatting = false;
            this.splitButton.AutoScroll = true;
            this.splitButton.BackColor = System.Drawing.SystemColors.Window;
            appearance8.BorderColor = System.Drawing.Color.RoyalBlue;
            this.splitButton.Location = new System.Drawing.Point(454, 0);
            this.splitButton.Name = "splitButton";
            this.splitButton.Size = new System.Drawing.Size(36, 20);
            this.splitButton.TabIndex = 22;
            // 
            // splitButton1
            // 
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            this.splitButton1.BackColor = System.Drawing.SystemColors.Window;
            appearance12.BorderColor = System.Drawing.Color.RoyalBlue;
            this.splitButton1.AllowSkinning = true;
            this.splitButton1.ApplyControlFormatting = false;
            this.splitButton1.AutoScroll = true;
            this.splitButton1.Location = new System.Drawing.Point(445, 0);
            this.splitButton1.Name = "splitButton1";
            this.splitButton1.Size = new System.Drawing.Size(36, 20);
            this.splitButton1.TabIndex = 22;
            // 
            // splitButton2
            // 
            this.splitButton2.AllowSkinning = true;
            this.splitButton2.ApplyControlFormatting = false;
            this.splitButton2.AutoScroll = true;
            this.splitButton2.BackColor = System.Drawing.SystemColors.Window;
            appearance14.BackColor = System.Drawing.SystemColors.Window;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
            appearance15.BorderColor = System.Drawing.Color.RoyalBlue;
            this.splitButton2.Location = new System.Drawing.Point(445, 0);
            this.splitButton2.Name = "splitButton2";
            this.splitButton2.Size = new System.Drawing.Size(36, 20);
            this.splitButton2.TabIndex = 22;
            // 
            // RunSqlFileControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RunSqlFileControl";
            this.Size = new System.Drawing.Size(514, 155);
            this.panel1.ResumeLayout(false);
            this.groupBoxFileInfo.ResumeLayout(false);
            this.fileTextBoxAndButtonSource.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
