/*
 * Top-level form holding a single WizardContainer that fills its client area; its CommandFlow
 * property passes straight through to the container, so setting it on the form builds and shows
 * the wizard's current page.
 */
using System.Windows.Forms;

namespace Selmerel.TransferFlowUI
{
    public class WizardForm : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private WizardContainer container;

        public CommandFlow CommandFlow
        {
            // Both accessors rely on container, which InitializeComponent creates in the
            // constructor.
            get { return container.CommandFlow; }
            set { container.CommandFlow = value; }
        }

        public WizardForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container itself is a child control, so base.Dispose releases it along with the
            // form.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.container = new Selmerel.TransferFlowUI.WizardContainer();
            this.SuspendLayout();
            // 
            // container
            // 
            this.container.AllowSkinning = true;
            this.container.BackColor = System.Drawing.SystemColors.Window;
            this.container.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.container.CommandFlow = null;
            this.container.Dock = System.Windows.Forms.DockStyle.Fill;
            this.container.Location = new System.Drawing.Point(0, 0);
            this.container.Name = "container";
            this.container.Size = new System.Drawing.Size(713, 418);
            this.container.TabIndex = 0;
            // 
            // WizardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(713, 418);
            this.Controls.Add(this.container);
            this.Name = "WizardForm";
            this.Text = "Wizard";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
