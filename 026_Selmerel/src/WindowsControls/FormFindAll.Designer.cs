using Selmerel.WindowsControls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    partial class FormFindAll
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed, false if not.</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFindAll));
            this.label1 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnFindAll = new System.Windows.Forms.Button();
            this.findOptionGroupBox = new Selmerel.WindowsControls.CollapsibleGroupBox();
            this.checkBoxMatchword = new System.Windows.Forms.CheckBox();
            this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
            this.comboFindMode = new System.Windows.Forms.ComboBox();
            this.txtFindWhat = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.findOptionGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.findOptionGroupBox);
            this.panel1.Controls.Add(this.comboFindMode);
            this.panel1.Controls.Add(this.txtFindWhat);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label1);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnFindAll);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            helpProvider.SetShowHelp(this.panel2, ((bool)(resources.GetObject("panel2.ShowHelp"))));
            // 
            // btnFindAll
            // 
            resources.ApplyResources(this.btnFindAll, "btnFindAll");
            this.btnFindAll.Name = "btnFindAll";
            this.btnFindAll.UseVisualStyleBackColor = true;
            this.btnFindAll.Click += new System.EventHandler(this.btnFindAll_Click);
            // 
            // findOptionGroupBox
            // 
            this.findOptionGroupBox.Controls.Add(this.checkBoxMatchword);
            this.findOptionGroupBox.Controls.Add(this.checkBoxMatchCase);
            this.findOptionGroupBox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            resources.ApplyResources(this.findOptionGroupBox, "findOptionGroupBox");
            this.findOptionGroupBox.Name = "findOptionGroupBox";
            this.findOptionGroupBox.RestoreSizeForCollapse = new System.Drawing.Size(0, 0);
            this.findOptionGroupBox.TabStop = false;
            // 
            // checkBoxMatchword
            // 
            resources.ApplyResources(this.checkBoxMatchword, "checkBoxMatchword");
            this.checkBoxMatchword.Name = "checkBoxMatchword";
            this.checkBoxMatchword.UseVisualStyleBackColor = true;
            this.checkBoxMatchword.CheckedChanged += new System.EventHandler(this.checkBoxMatchWord_CheckedChanged);
            // 
            // checkBoxMatchCase
            // 
            resources.ApplyResources(this.checkBoxMatchCase, "checkBoxMatchCase");
            this.checkBoxMatchCase.Name = "checkBoxMatchCase";
            this.checkBoxMatchCase.UseVisualStyleBackColor = true;
            this.checkBoxMatchCase.CheckedChanged += new System.EventHandler(this.checkBoxMatchCase_CheckedChanged);
            // 
            // comboFindMode
            // 
            this.comboFindMode.FormattingEnabled = true;
            resources.ApplyResources(this.comboFindMode, "comboFindMode");
            this.comboFindMode.Name = "comboFindMode";
            this.comboFindMode.SelectedIndexChanged += new System.EventHandler(this.comboFindMode_SelectedIndexChanged);
            // 
            // txtFindWhat
            // 
            resources.ApplyResources(this.txtFindWhat, "txtFindWhat");
            this.txtFindWhat.Name = "txtFindWhat";
            this.txtFindWhat.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            this.txtFindWhat.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFindWhat_KeyDown);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // FormFindAll
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CausesValidation = false;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            helpProvider.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.Name = "FormFindAll";
            helpProvider.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.ShowIcon = false;
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormFindItem_FormClosing);
            this.Load += new System.EventHandler(this.FormFindAll_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.findOptionGroupBox.ResumeLayout(false);
            this.findOptionGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox txtFindWhat;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboFindMode;
        private System.Windows.Forms.Button btnFindAll;
        private CollapsibleGroupBox findOptionGroupBox;
        private System.Windows.Forms.CheckBox checkBoxMatchword;
        private System.Windows.Forms.CheckBox checkBoxMatchCase;
        private Panel panel2;
    }
}
