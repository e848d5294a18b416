/*
 * OK/Cancel dialog that hosts the CRUD generation control and builds it from the given database
 * and tables. On OK it exposes the chosen endpoints through Endpoints, and it stays open when none
 * were picked.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Selmerel.ServerManager
{
    public class FormCrudGeneration : OKCancelDialogForm
    {
        private readonly DatabaseInfo DbInfo;
        private IContainer components;
        private CrudGenerationControl CrudGenerationControl;

        public CrudEndpointsDictionary Endpoints { get; private set; }

        public FormCrudGeneration(DatabaseInfo dbInfo, TableInfoList tableInfos)
        {
            DbInfo = dbInfo;

            InitializeComponent();

            // Set after InitializeComponent, which turns the custom button on.
            ShowCustomButton = false;
            // Must run after InitializeComponent, because that is where the control is created.
            CrudGenerationControl.Build(DbInfo, tableInfos);
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            OKButtonText = Localizable.Controls.Generate;

            Text = Localizable.Controls.CRUD;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            // Endpoints is stored even when it is empty, so the property always reflects the last
            // collection gathered.
            Endpoints = CrudGenerationControl.GetCrudEndpoints();

            if (Endpoints.Count > 0)
            {
                return;
            }

            InfoBox.ShowMessage(Localizable.Strings.NoEndpointsSelectedForCrud);

            // Resetting DialogResult to None keeps the dialog open so the user can still select
            // endpoints.
            DialogResult = DialogResult.None;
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
            this.CrudGenerationControl = new CrudGenerationControl();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.CrudGenerationControl);
            this.panelBody.Size = new System.Drawing.Size(744, 478);
            // 
            // CrudGenerationControl
            // 
            this.CrudGenerationControl.AllowSkinning = true;
            this.CrudGenerationControl.ApplyControlFormatting = false;
            this.CrudGenerationControl.AutoScroll = true;
            this.CrudGenerationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CrudGenerationControl.Location = new System.Drawing.Point(0, 0);
            this.CrudGenerationControl.Name = "CrudGenerationControl";
            this.CrudGenerationControl.Size = new System.Drawing.Size(744, 478);
            this.CrudGenerationControl.TabIndex = 0;
            // 
            // FormCrudGeneration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(744, 501);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.MinimumSize = new System.Drawing.Size(760, 540);
            this.Name = "FormCrudGeneration";
            this.ShowCancel = true;
            this.ShowCustomButton = true;
            this.helpProvider.SetShowHelp(this, true);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CRUD";
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
