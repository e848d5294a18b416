namespace Selmerel.TransferControls
{
    using System;
    using System.Windows.Forms;
    using Selmerel.Core;
    using Selmerel.Localization;
    using Selmerel.Transfer;
    using Selmerel.Transfer.Workflow;

    public class FileSystemActionControl : FlowActionControlBase

    {
        private bool _IsChangingProgramatically;
        private System.ComponentModel.IContainer components;
        private Selmerel.WindowsControls.EnumComboBox comboBoxActionType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelActionContainer;
        private System.Windows.Forms.Panel panel1;

        public FileSystemActionControl()
        {
            InitializeComponent();

            comboBoxActionType.SelectedIndexChanged += comboBoxActionType_SelectedIndexChanged;
            comboBoxActionType.EnumType = typeof (FileTaskType);
        }

        public IFlowItemDataFileSystem Action
        {
            get { return base.Action as IFlowItemDataFileSystem; }
            set { base.Action = value; }
        }

        private void comboBoxActionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_IsChangingProgramatically)
                return;
            Action.FileTaskType = (FileTaskType) comboBoxActionType.CurrentEnumValue;
            RefreshView();
        }

        private void textBoxFilePathDestination_TextChanged(object sender, EventArgs e)
        {
        }

        private void textBoxFilePathSource_TextChanged(object sender, EventArgs e)
        {
        }


        protected override void RefreshView()
        {
            try
            {
                _IsChangingProgramatically = true;
                comboBoxActionType.CurrentEnumValue = Action.FileTaskType;


                SetOptionsControl();
            }
            finally
            {
                _IsChangingProgramatically = false;
            }
        }

        private void SetOptionsControl()
        {
            panelActionContainer.Controls.Clear();
            var control = GetOptionsControls(Action.FileTaskType);
            control.DesignerContext = DesignerContext;
            control.Dock = DockStyle.Fill;
            control.Action = Action;
            panelActionContainer.Controls.Add(control);

        }

        private FileSystemActionFileActionControl GetOptionsControls(FileTaskType fileTaskType)
        {

            switch (fileTaskType)
            {
                case FileTaskType.FileCopy:
                    return new FileSystemActionCopyFileControl();
                case FileTaskType.FileDelete:
                    return new FileSystemActionDeleteFileControl();
                case FileTaskType.FileMove:
                    return new FileSystemActionMoveFileControl();
                case FileTaskType.FileRename:
                    return new FileSystemActionFileRenameControl();
                case FileTaskType.DirectoryDelete:
                    return new FileSystemActionDirectoryDeleteControl();
                case FileTaskType.DirectoryMove:
                    return new FileSystemActionDirectoryMoveControl();
                default:
                    return null;

            }

        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Text = Localizable.Controls.FileSystemActionControl_label1_Text;

           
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
            this.comboBoxActionType = new Selmerel.WindowsControls.EnumComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panelActionContainer = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // comboBoxActionType
            // 
            this.comboBoxActionType.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.comboBoxActionType.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBoxActionType.BackColor = System.Drawing.SystemColors.Window;
            this.comboBoxActionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxActionType.FormattingEnabled = true;
            this.comboBoxActionType.Location = new System.Drawing.Point(72, 9);
            this.comboBoxActionType.Name = "comboBoxActionType";
            this.comboBoxActionType.Size = new System.Drawing.Size(167, 21);
            this.comboBoxActionType.TabIndex = 14;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(3, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 17);
            this.label1.TabIndex = 13;
            this.label1.Text = "Action";
            // 
            // panelActionContainer
            // 
            this.panelActionContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelActionContainer.BackColor = System.Drawing.SystemColors.Window;
            this.panelActionContainer.Location = new System.Drawing.Point(6, 41);
            this.panelActionContainer.Name = "panelActionContainer";
            this.panelActionContainer.Size = new System.Drawing.Size(391, 134);
            this.panelActionContainer.TabIndex = 16;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(400, 178);
            this.panel1.TabIndex = 17;
            // 
            // FileSystemActionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.panel1.Controls.Add(this.panelActionContainer);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.comboBoxActionType);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "FileSystemActionControl";
            this.Size = new System.Drawing.Size(400, 178);
            this.ResumeLayout(false);
        }
    }
}
