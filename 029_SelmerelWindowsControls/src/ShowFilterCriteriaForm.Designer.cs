using Selmerel.BaseControls;
using System.Windows.Forms;

namespace Selmerel.WindowsControls 
{
    public  class ShowFilterCriteriaForm : OKCancelDialogForm
    {
        System.ComponentModel.IContainer components = null;

        public string FilterText
        {
            get { return textBoxOQL.Text; }
            set { textBoxOQL.Text = value; }
        }


 

        public ShowFilterCriteriaForm()
        {
            InitializeComponent();

           
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        void InitializeComponent()
        {
            this.textBoxOQL = new System.Windows.Forms.TextBox();
            this.panelBody.SuspendLayout();
            this.panelBotom.SuspendLayout();
            this.SuspendLayout();
            // 
            // bitmapButtonOK
            // 
            this.bitmapButtonOK.Location = new System.Drawing.Point(350, 0);
            // 
            // bitmapButtonCancel
            // 
            this.bitmapButtonCancel.Location = new System.Drawing.Point(425, 0);
            // 
            // panelBody
            // 
            this.panelBody.Controls.Add(this.textBoxOQL);
            this.panelBody.Size = new System.Drawing.Size(500, 227);
            // 
            // panelBotom
            // 
            this.panelBotom.Location = new System.Drawing.Point(0, 227);
            this.panelBotom.Size = new System.Drawing.Size(500, 23);
            // 
            // textBoxOQL
            // 
            this.textBoxOQL.Location = new System.Drawing.Point(12, 11);
            this.textBoxOQL.Multiline = true;
            this.textBoxOQL.Name = "textBoxOQL";
            this.textBoxOQL.ReadOnly = true;
            this.textBoxOQL.Size = new System.Drawing.Size(450, 200);
            this.textBoxOQL.TabIndex = 3;
            this.textBoxOQL.TabStop = false;
            
            // 
            // ShowFilterCriteriaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 250);
            this.Name = "ShowFilterCriteriaForm";
            this.panelBody.ResumeLayout(false);
            this.panelBody.PerformLayout();
            this.panelBotom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.TextBox textBoxOQL;

        #endregion
        
    }
}
