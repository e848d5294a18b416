/*
 * A document window for editing a deployment configuration. Whenever the current instance changes,
 * it builds an editor control for the configuration type, docks it inside the group box and passes
 * it the configuration. Only the REST API type has an editor; PostgreSql and any other type throw.
 * The persister is always created for the REST API type. Verification through ISupportsVerify is
 * not supported.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
    public class DocumentWindowDeploymentConfig : DocumentWindowPersistableBase,ISupportsVerify
    {
        private IContainer components;
        private GroupBox groupBox1;
        /// <summary>
        /// The `as` cast gives null when the current instance is some other type.
        /// </summary>
        private DeploymentConfigPersistable DeploymentConfig => CurrentInstance as DeploymentConfigPersistable;
        private DeploymentConfigControlBase EditorControl { get; set; }

        public DocumentWindowDeploymentConfig()
        {
            InitializeComponent();
            // The handler is attached after InitializeComponent, so groupBox1 already exists when
            // a control is added to it.
            CurrentInstanceChanged += DocumentWindowDeploymentConfig_CurrentInstanceChanged;
        }

        /// <summary>
        /// This explicit interface member throws whenever it is read.
        /// </summary>
        object ISupportsVerify.VerifyObject { get => throw new NotSupportedException(); }

        private void DocumentWindowDeploymentConfig_CurrentInstanceChanged(object sender, EventArgs e)
        {
            CreateAndPopulateControl();
        }

        private void CreateAndPopulateControl()
        {
            // The control must be created first, because RefreshView assigns the configuration to
            // EditorControl.
            CreateEditorControl();
            RefreshView();
        }

        private void CreateEditorControl()
        {
            // The old control is disposed only after a new one is built. If the switch throws, the
            // current editor stays in place.
            var previousControl = EditorControl;
            switch (DeploymentConfig.Instance.ConfigType)
            {
                case DeploymentConfigType.RestAPI:
                    EditorControl = new RestApiDeploymentConfigControl();
                    break;
                case DeploymentConfigType.PostgreSql:
                    throw new Exception("Control not built yet.");
                default:
                    throw new Exception();
            }
            // Disposing a WinForms control also removes it from its parent's Controls, so
            // groupBox1 holds only the new editor.
            previousControl?.Dispose();
            EditorControl.Dock = DockStyle.Fill;
            groupBox1.Controls.Add(EditorControl);
        }

        private void RefreshView()
        {
            EditorControl.DeploymentConfig = DeploymentConfig.Instance;
        }

        protected override IObjectPersister CreatePersister()
        {
            // The persister's type is fixed to RestAPI, whatever type the current instance has.
            return new DeploymentConfigDocumentPersister(DeploymentConfigType.RestAPI);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1122, 743);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // DocumentWindowDeploymentConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "DocumentWindowDeploymentConfig";
            this.Size = new System.Drawing.Size(1122, 743);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
