/*
 * Edits the start value and step of an in-memory sequence generator through two text boxes.
 * RefreshDetails copies the generator's numbers into the boxes while Suspended is raised. Each
 * box's TextChanged handler hands its text to SyncValueOrRevertInput together with the current
 * generator value by ref, and stores whatever value comes back. Unlike the database control, this
 * one has no connection state to enable or disable.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using static Selmerel.Localization.Localizable;

namespace Selmerel.TransferControls
{
    public class InMemorySequenceControl : SequenceControlBase
    {
        #region Ctors and Dtors

        public InMemorySequenceControl()
        {
            InitializeComponent();

            textBoxStartValue.TextChanged += textBoxStartValue_TextChanged;
            textBoxStep.TextChanged += textBoxStep_TextChanged;
        }

        #endregion


        /// <summary>
        /// Doesn't call base.RefreshDetails. The raised flag keeps both assignments from
        /// re-entering the TextChanged handlers.
        /// </summary>
        protected override void RefreshDetails()
        {
            Suspended = true;
            textBoxStartValue.Text = SequenceGenerator.StartNumber.ToString();
            textBoxStep.Text = SequenceGenerator.Step.ToString();
            Suspended = false;
        }

        private void textBoxStartValue_TextChanged(object sender, EventArgs e)
        {
            if (Suspended) return;
            // Raised before syncing so that if the helper writes the text box back, this handler
            // doesn't run again for that write.
            Suspended = true;
            // val starts as the current StartNumber, so the generator keeps its old value unless
            // the helper replaces it.
            var val = SequenceGenerator.StartNumber;
            SyncValueOrRevertInput(textBoxStartValue, ref val);
            SequenceGenerator.StartNumber = val;
            Suspended = false;
        }

        private void textBoxStep_TextChanged(object sender, EventArgs e)
        {
            if (Suspended) return;
            Suspended = true;

            // Same pattern as the start value: the current Step is the starting point, and the
            // helper's result is written back.
            var val = SequenceGenerator.Step;
            SyncValueOrRevertInput(textBoxStep, ref val);
            SequenceGenerator.Step = val;
            Suspended = false;
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            label1.Text = Localization.Localizable.Controls.InMemorySequenceControl_label1_Text;
            label2.Text = Localization.Localizable.Controls.InMemorySequenceControl_label2_Text;
        }
        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        private Label label1;
        private Label label2;
        /// <summary>
        /// Public, so code outside the class can reach these boxes directly.
        /// </summary>
        public TextBox textBoxStep;
        public TextBox textBoxStartValue;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if <see cref="WindowsControl.Dispose()"/> was called; false if the class is being finalized by the garbage collector.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose call.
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxStartValue = new System.Windows.Forms.TextBox();
            this.textBoxStep = new System.Windows.Forms.TextBox();
            this.groupBoxDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxDetails
            // 
            this.groupBoxDetails.Controls.Add(this.textBoxStep);
            this.groupBoxDetails.Controls.Add(this.textBoxStartValue);
            this.groupBoxDetails.Controls.Add(this.label2);
            this.groupBoxDetails.Controls.Add(this.label1);
            this.groupBoxDetails.Margin = new System.Windows.Forms.Padding(4);
            this.groupBoxDetails.Padding = new System.Windows.Forms.Padding(4);
            this.groupBoxDetails.Size = new System.Drawing.Size(326, 83);
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.Location = new System.Drawing.Point(6, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 17);
            this.label1.TabIndex = 0;
            this.label1.Text = "Start Value:";
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(6, 49);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(95, 17);
            this.label2.TabIndex = 1;
            this.label2.Text = "Step:";
            // 
            // textBoxStartValue
            // 
            this.textBoxStartValue.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxStartValue.Location = new System.Drawing.Point(107, 24);
            this.textBoxStartValue.Name = "textBoxStartValue";
            this.textBoxStartValue.Size = new System.Drawing.Size(144, 20);
            this.textBoxStartValue.TabIndex = 2;
            // 
            // textBoxStep
            // 
            this.textBoxStep.BackColor = System.Drawing.SystemColors.Window;
            this.textBoxStep.Location = new System.Drawing.Point(107, 46);
            this.textBoxStep.Name = "textBoxStep";
            this.textBoxStep.Size = new System.Drawing.Size(144, 20);
            this.textBoxStep.TabIndex = 3;
            // 
            // InMemorySequenceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "InMemorySequenceControl";
            this.Size = new System.Drawing.Size(333, 89);
            this.groupBoxDetails.ResumeLayout(false);
            this.groupBoxDetails.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
