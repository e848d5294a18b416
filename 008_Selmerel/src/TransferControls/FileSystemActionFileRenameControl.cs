/*
 * Lets the user rename a file by typing only the new name. The source comes from the inherited
 * picker, and each change to the name rebuilds the item's DestinationPath as the source's
 * directory combined with that name.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System;
using System.Windows.Forms;

namespace Selmerel.TransferControls
{
    public class FileSystemActionFileRenameControl : FileSystemActionFileActionControl
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        private TextBox textBoxNewName;
        private Panel panel1;

        public FileSystemActionFileRenameControl()
        {
            InitializeComponent();
            groupBoxSource.Text = Localizable.Strings.FileToBeRenamed;
            textBoxNewName.TextChanged += textBoxNewName_TextChanged;
        }

        /// <summary>
        /// Does nothing until a non-blank source exists, so a name typed before a source is chosen
        /// is not stored. The destination object is created on first use.
        /// </summary>
        private void textBoxNewName_TextChanged(object sender, EventArgs e)
        {
            var sourcePath = Action.SourcePath;
            if (sourcePath == null || string.IsNullOrWhiteSpace(sourcePath.Path))
                return;
            var directoryName = FilePath.GetDirectoryName(Action.SourcePath.Path, true);
            if (Action.DestinationPath == null)
                Action.DestinationPath = new FilePath();
            Action.DestinationPath.SetPath(FilePath.Combine(directoryName, textBoxNewName.Text), true);
        }

        /// <summary>
        /// Shows only the file-name part of the destination. Setting the text raises TextChanged
        /// when the text differs, which rebuilds the destination from the current source directory.
        /// </summary>
        protected override void RefreshView()
        {
            base.RefreshView();
            if (Action.DestinationPath != null)
                textBoxNewName.Text = FilePath.GetFileName(Action.DestinationPath.Path);
            else
                textBoxNewName.Text = "";
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            label1.Text = Localizable.Controls.FileSystemActionFileRenameControl_label1_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            textBoxNewName = new TextBox();
            panel1 = new Panel();
            groupBoxSource.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoEllipsis = true;
            label1.Location = new System.Drawing.Point(10, 107);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(81, 17);
            label1.TabIndex = 1;
            label1.Text = "New Name:";
            // 
            // textBoxNewName
            // 
            textBoxNewName.Location = new System.Drawing.Point(92, 103);
            textBoxNewName.Name = "textBoxNewName";
            textBoxNewName.Size = new System.Drawing.Size(132, 20);
            textBoxNewName.TabIndex = 3;
            // 
            // panel1
            // 
            panel1.Controls.Add(textBoxNewName);
            panel1.Controls.Add(label1);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(357, 267);
            panel1.TabIndex = 4;
            // 
            // FileSystemActionFileRenameControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel1);
            Margin = new Padding(4);
            Name = "FileSystemActionFileRenameControl";
            Controls.SetChildIndex(panel1, 0);
            Controls.SetChildIndex(groupBoxSource, 0);
            groupBoxSource.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
