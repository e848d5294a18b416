/*
 * A dockable Windows Forms panel with a banner, white and 182 by 503 by default. At run time it
 * starts hidden and subscribes to the IDE's selected-document changes through the IdeManager
 * singleton, which the IdeManager property also exposes.
 */
using System;
using System.Windows.Forms;
using Selmerel.DataModel;
using Selmerel.WindowsControls;
using Selmerel.IDE;
using System.ComponentModel;
using System.Drawing;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    public class DataModelExplorer : Selmerel.WindowsControls.BaseDockableControlWithBanner
    {
        private System.ComponentModel.IContainer components;

        public DataModelExplorer()
        {
            InitializeComponent();

            // In the designer the constructor stops here, so the control stays visible and
            // subscribes to nothing.
            if (base.DesignMode)
                return;

            base.Visible = false;
            // The handler is attached to a static singleton, so it stays attached for as long as
            // that singleton keeps the event.
            Selmerel.IDE.IdeManager.Instance.SelectedDocumentChanged += new EventHandler<DocumentWindowsEventArgs>(IdeManager_SelectedDocumentChanged);

        }

        public IIdeManager IdeManager
        {
            get { return Selmerel.IDE.IdeManager.Instance; }
        }

        void IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
        {
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's components container is disposed here; the base class then
            // releases the control.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DataModelExplorer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "DataModelExplorer";
            this.Size = new System.Drawing.Size(182, 503);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
