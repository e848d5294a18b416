/*
 * A dialog built on the OK/Cancel base form that lets the user view and edit a block of OQL text
 * in a scrolling multiline box. Callers set AdditionalOQL before showing it and read it back
 * afterwards.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class AdditionalOQLForm : OKCancelDialogForm
    {
        private IContainer components;
        
        private Label labelOQL;
        
        private TextBox textBoxOQL;
        
        public string AdditionalOQL
        {
            // No separate field backs this property, so the value is whatever the text box holds
            // at the time of the call.
            get { return textBoxOQL.Text; }
            set { textBoxOQL.Text = value; }
        }

        public AdditionalOQLForm()
        {
            InitializeComponent();
        }

        protected override void LocalizeStrings()
        {
			// The base strings are applied first, so the label and title set here are the ones
			// that remain.
			base.LocalizeStrings();
			labelOQL.Text = Localizable.Controls.AdditionalOQLForm_labelOQL_Text;
			Text = Localizable.Controls.AdditionalOQLForm_Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components !=  null)
                components.Dispose();
            
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelOQL = new System.Windows.Forms.Label();
            this.textBoxOQL = new System.Windows.Forms.TextBox();

            this.panelBody.SuspendLayout();
            this.panelBotom.SuspendLayout();
            this.SuspendLayout(); 
            this.bitmapButtonOK.Location = new System.Drawing.Point(350, 0); 
            this.bitmapButtonCancel.Location = new System.Drawing.Point(425, 0); 
            this.panelBody.Controls.Add(this.textBoxOQL);
            this.panelBody.Controls.Add(this.labelOQL);
            this.panelBody.Size = new System.Drawing.Size(500, 227);
            this.panelBotom.Location = new System.Drawing.Point(0, 227);
            this.panelBotom.Size = new System.Drawing.Size(500, 23);
            this.labelOQL.AutoSize = true;
            this.labelOQL.Location = new System.Drawing.Point(5, 34);
            this.labelOQL.Name = "labelOQL";
            this.labelOQL.Size = new System.Drawing.Size(32, 13);
            this.labelOQL.TabIndex = 0;
            this.labelOQL.Text = "OQL:";
            this.textBoxOQL.Location = new System.Drawing.Point(42, 8);
            this.textBoxOQL.Multiline = true;
            this.textBoxOQL.Name = "textBoxOQL";
            this.textBoxOQL.Size = new System.Drawing.Size(450, 200);
            this.textBoxOQL.ScrollBars = ScrollBars.Both;
            this.textBoxOQL.TabIndex = 1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 250);
            this.Name = "AdditionalOQLForm";
            this.Text = "Additional OQL";
            this.panelBody.ResumeLayout(false);
            this.panelBody.PerformLayout();
            this.panelBotom.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
