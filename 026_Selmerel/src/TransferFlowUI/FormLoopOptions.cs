/*
 * Wraps a loop-options editing control in an OK/Cancel dialog and exposes the edited
 * WorkflowLoopOptions by passing reads and writes straight to that control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI
{
    public class FormLoopOptions : OKCancelDialogForm
    {
        private IContainer components;
        private LoopOptionsControl loopOptionsControl1;

        public WorkflowLoopOptions LoopOptions
        {
            get => loopOptionsControl1.LoopOptions;
            set => loopOptionsControl1.LoopOptions = value;
        }
        
        public FormLoopOptions()
        {
            InitializeComponent();
            // This must run after InitializeComponent, which turns ShowCustomButton on, so that
            // the custom button ends up hidden.
            ShowCustomButton = false;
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
            loopOptionsControl1 = new LoopOptionsControl();
            panelBody.SuspendLayout();
            SuspendLayout();
            // 
            // panelBody
            // 
            panelBody.Controls.Add(loopOptionsControl1);
            panelBody.Size = new Size(294, 80);
            // 
            // loopOptionsControl1
            // 
            loopOptionsControl1.Dock = DockStyle.Fill;
            loopOptionsControl1.Location = new Point(0, 0);
            loopOptionsControl1.Name = "loopOptionsControl1";
            loopOptionsControl1.Size = new Size(294, 80);
            loopOptionsControl1.TabIndex = 1;
            // 
            // FormLoopOptions
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(294, 103);
            helpProvider.SetHelpNavigator(this, HelpNavigator.Topic);
            Name = "FormLoopOptions";
            ShowCancel = true;
            ShowCustomButton = true;
            helpProvider.SetShowHelp(this, true);
            Text = "Loop Options";
            panelBody.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
