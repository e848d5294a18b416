/*
 * Dialog that edits dynamic map properties through a DynamicMapPropertiesControl filled into its
 * body panel. The DynamicMapProperties property passes the instance to and from that editor. The
 * designer code sets up the layout, the title and the help and button flags.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
    /// <summary>
    /// This class enables management of dynamic map properties.
    /// </summary>
    public class FormDynamicMapProperties : OKCancelDialogForm
    {
        private System.ComponentModel.IContainer components;
        private DynamicMapPropertiesControl dynamicMapPropertiesEditor;

        public FormDynamicMapProperties()
        {
            InitializeComponent();
            // InitializeComponent sets ShowCustomButton to true; this line runs after it, so the
            // custom button ends up hidden.
            this.ShowCustomButton = false;
        }

        public DynamicMapProperties DynamicMapProperties
        {
            // The as-cast returns null when the editor's CurrentInstance is not a
            // DynamicMapProperties.
            get { return dynamicMapPropertiesEditor.CurrentInstance as DynamicMapProperties; }
            set { dynamicMapPropertiesEditor.CurrentInstance = value; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support -- do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dynamicMapPropertiesEditor = new DynamicMapPropertiesControl();
            this.panelBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.dynamicMapPropertiesEditor);
            this.panelBody.Size = new System.Drawing.Size(800, 427);
            // 
            // dynamicMapPropertiesEditor
            // 
            this.dynamicMapPropertiesEditor.AllowSkinning = true;
            this.dynamicMapPropertiesEditor.ApplyControlFormatting = false;
            this.dynamicMapPropertiesEditor.AutoScroll = true;
            this.dynamicMapPropertiesEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dynamicMapPropertiesEditor.Location = new System.Drawing.Point(0, 0);
            this.dynamicMapPropertiesEditor.Name = "dynamicMapPropertiesEditor";
            this.dynamicMapPropertiesEditor.Size = new System.Drawing.Size(800, 427);
            this.dynamicMapPropertiesEditor.TabIndex = 0;
            // 
            // FormDynamicMapProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "FormDynamicMapProperties";
            this.ShowCancel = true;
            this.ShowCustomButton = true;
            this.helpProvider.SetShowHelp(this, true);
            this.Text = "Template Map Properties (Beta)";
            this.panelBody.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }//end class FormDynamicMapProperties
}//end namespace Selmerel.TransferControls
