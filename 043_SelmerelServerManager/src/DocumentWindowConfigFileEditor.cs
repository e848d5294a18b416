/*
 * Edits a configuration file in a parameters grid inside a file document window. Open checks that
 * the path exists and loads the file into the grid. It then uses the path as the window title and
 * file name, adds it to the recently used list and registers it with the file monitor. A missing
 * file or a CPException shows an error, removes the path from that list and returns false.
 * NewObject gives the grid an empty configuration, and WriteToFile has the grid write the
 * configuration to the chosen path.
 */
using System;
using System.ComponentModel;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
    public class DocumentWindowConfigFileEditor : DocumentWindowFile, ISupportsSaveAs, ISupportsSave
    {
        private IContainer components = null;
        private Selmerel.TransferControls.ParametersGridControl parametersGridControl1;

        public DocumentWindowConfigFileEditor()
        {
            InitializeComponent();

            this.FileType = Localizable.DocDesc.Profile.DocWinStr;
            this.FileTypes = new FileType[] { Selmerel.Core.FileType.Cfg };
            // Ampersands are stripped from the localized menu label before it becomes the tag for
            // recently used entries.
            this.MruTag = Localizable.Mru.ConfigFile.Replace("&", "");
        }

        public override bool Open(string filePath, IFileContext fileContext = null)
        {
            try
            {
                if (!Selmerel.Core.FilePath.FileExists(filePath))
                {
                    InfoBox.ShowError(this, string.Format(Localizable.Messages.FileP0DoesNotExist.Text, filePath));
                    RemoveFromMruList(filePath);
                    return false;
                }

                // FilePath is assigned before loading. If ConfigFile.Load throws, FilePath keeps
                // the new path even though Open returns false.
                FilePath = filePath;
                var config = ConfigFile.Load(FilePath);
                parametersGridControl1.SetConfig(config);

                Text = FilePath;
                AddToMruList(filePath);
                FileName = FilePath;
                IdeManager.FileMonitor.AddMonitor(filePath);
                return true;
            }
            catch (CPException ex)
            {
                RemoveFromMruList(filePath);
                InfoBox.ShowError(this, ex);
                return false;
            }
        }

        protected override bool WriteToFile(string filePath, IFileContext context)
        {
            // WriteToFile always returns true, so a failure inside SaveConfig can only show up as
            // an exception.
            this.parametersGridControl1.SaveConfig(filePath);
            return true;
        }


        public override void NewObject()
        {
            base.NewObject();
            var config = new ConfigFile();
            parametersGridControl1.SetConfig(config);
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
            this.parametersGridControl1 = new Selmerel.TransferControls.ParametersGridControl();
            this.SuspendLayout();
            // 
            // parametersGridControl1
            // 
            this.parametersGridControl1.AllowSkinning = true;
            this.parametersGridControl1.BackColor = System.Drawing.SystemColors.Window;
            this.parametersGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parametersGridControl1.Location = new System.Drawing.Point(0, 0);
            this.parametersGridControl1.Name = "parametersGridControl1";
            this.parametersGridControl1.Size = new System.Drawing.Size(635, 470);
            this.parametersGridControl1.TabIndex = 0;
            // 
            // DocumentWindowConfigFileEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.parametersGridControl1);
            this.Name = "DocumentWindowConfigFileEditor";
            this.Size = new System.Drawing.Size(635, 470);
            this.ResumeLayout(false);

        }
    }
}
