using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Selmerel.BaseControls;

partial class ComboboxMetaElement
{
    private IContainer components;

    private ComboBox comboBox;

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
        comboBox = new ComboBox();
        SuspendLayout();
        // 
        // comboBox
        // 
        comboBox.Dock = DockStyle.Fill;
        comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        comboBox.FormattingEnabled = true;
        comboBox.Location = new Point(0, 0);
        comboBox.Margin = new Padding(5);
        comboBox.Name = "comboBox";
        comboBox.Size = new Size(543, 24);
        comboBox.TabIndex = 0;
        // 
        // ComboboxMetaElement
        // 
        AutoScaleDimensions = new SizeF(8F, 16F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(comboBox);
        Margin = new Padding(5);
        Name = "ComboboxMetaElement";
        Size = new Size(543, 30);
        ResumeLayout(false);
    }
}
