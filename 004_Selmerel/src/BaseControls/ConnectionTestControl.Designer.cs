using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.BaseControls;

partial class ConnectionTestControl
{
    private IContainer components;

    private Button button1;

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
        button1 = new Button();
        SuspendLayout();
        // 
        // button1
        // 
        button1.Anchor = AnchorStyles.Top;
        button1.Name = "button1";
        button1.Size = new Size(112, 24);
        button1.Margin = new Padding(3, 3, 12, 3);
        button1.TabIndex = 0;
        button1.Text = "Test Connection";
        button1.UseVisualStyleBackColor = true;
        button1.Click += testButton_Click;
        // 
        // ConnectionTestControl
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(button1);
        Name = "ConnectionTestControl";
        Size = new Size(160, 66);
        ResumeLayout(false);
    }
}
